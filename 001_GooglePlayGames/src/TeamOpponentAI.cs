/*
 * Picks the opponent team's play on each touch of a ball game laid out on a numbered cell grid,
 * where each cell has sub-cells 0 to 8. Init must run first: it stores the grid, team data and
 * touch limit, loads the probability table for the current mode and region, and builds the
 * sub-cell lookup used for out-of-court shots. ComputeBallDecision copies the team transforms,
 * active indices and touch count into fields, and the aiming helpers read them from there. Each
 * random outcome compares a roll in [0, 1] with a table probability chosen by the active opponent
 * character's intelligence level.
 */
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;

public class TeamOpponentAI : MonoBehaviour
{
	/// <summary>
	/// Set only by LoadAIDatabase. Story region 1 and unknown regions get REGION1 even though they
	/// load the exhibition table.
	/// </summary>
	enum AIMode
	{
		EXHIBITION,
		REGION1,
		REGION2,
		REGION3,
		REGION4,
		REGION5
	}

	private Grid grid;
	private TeamData team1Data;
	private TeamData team2Data;

	/// <summary>
	/// Touch limit per side. On the touch where touchCount equals maxTouch - 1, GetIsStrongAttack
	/// forces a strong attack.
	/// </summary>
	private int maxTouch;
	private int touchCount;

	private AIMode aiMode;
	private Transform[] team1;
	private Transform[] team2;
	/// <summary>
	/// Index into both team2 and team2Data.CharactersData. Both public methods set it before
	/// GetProbability reads it.
	/// </summary>
	private int activeAI;
	/// <summary>
	/// Index into team1 of the player that the serve and the direct counter attack aim at.
	/// </summary>
	private int activePlayer;

	/// <summary>
	/// Paired by index with serveOutSubArea, because one random index reads both arrays. Cell 30
	/// uses sub-cell 5, cell 34 uses 3, and cells 36 and 38 use 1. The two arrays must keep the
	/// same length.
	/// </summary>
	private int[] serveOutArea = new int[] { 30, 34, 36, 38 };
	private int[] serveOutSubArea = new int[] { 5, 3, 1, 1 };

	/// <summary>
	/// Every lookup uses the indexer, so a decision missing from the loaded table throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<AIDecision, AIData> aiDatabase;

	/// <summary>
	/// Maps the AI's standing cell (0 to 19) to a stand group that keys caOutArea. Each group is a
	/// column band of cell % 5: columns 0 and 1 give group 0, column 2 gives group 1, and columns 3
	/// and 4 give group 2. For example, cell 7 gives group 1. Any other cell throws when
	/// CounterAttackAimingArea looks it up.
	/// </summary>
	private Dictionary<int, int> caOutAiStand = new Dictionary<int, int>
	{
		//STAND POS: 0
		{0, 0},
		{1, 0},
		{5, 0},
		{6, 0},
		{10, 0},
		{11, 0},
		{15, 0},
		{16, 0},
		//STAND POS: 1
		{2, 1},
		{7 ,1},
		{12, 1},
		{17, 1},
		//STAND POS: 2
		{3, 2},
		{4, 2},
		{8, 2},
		{9, 2},
		{13, 2},
		{14, 2},
		{18, 2},
		{19, 2},
	};

	/// <summary>
	/// Candidate out-of-court target cells for each stand group. One is drawn uniformly and always
	/// uses sub-cell 4.
	/// </summary>
	private Dictionary<int, int[]> caOutArea = new Dictionary<int, int[]>
	{
		//STAND POS: 0
		{0, new int[] { 25, 30, 35, 36 }},
		//STAND POS: 1
		{1, new int[] { 30, 34, 35, 36, 37, 38, 39 }},
		//STAND POS: 2
		{2, new int[] { 29, 34, 38, 39 }},
	};
	
	/// <summary>
	/// Only the keys are checked. When an indirect target lies in cells 20 to 24, the sub-cell is
	/// drawn from 3 to 8 instead of 0 to 5.
	/// </summary>
	private Dictionary<int, int> caInDirectFront = new Dictionary<int, int>
	{
		{20, 20},
		{21, 21},
		{22, 22},
		{23, 23},
		{24, 24},
	};

	/// <summary>
	/// Maps a sub-cell to its index mod 3, which is its position in the top row. The direct counter
	/// attack uses it after it moves the target five cells forward.
	/// </summary>
	private Dictionary<int, int> caDirectSubGrid = new Dictionary<int, int>
	{
		{0, 0},
		{3, 0},
		{6, 0},
		{1, 1},
		{4, 1},
		{7, 1},
		{2, 2},
		{5, 2},
		{8, 2},
	};

	/// <summary>
	/// Only the keys are checked. A stand cell from 15 to 19 counts as the front for CheckAtFront.
	/// </summary>
	private Dictionary<int, int> frontStandGrid = new Dictionary<int, int>
	{
		{15, 15},
		{16, 16},
		{17, 17},
		{18, 18},
		{19, 19},
	};

	/// <summary>
	/// Offset added to an out-of-court target cell. The same offset then selects the sub-cell
	/// table. For example, cell 25 goes to 26 with the left table, and cell 36 goes to 31 with the
	/// bottom table. Cells not listed throw in LimitBallOutOfGrid.
	/// </summary>
	private Dictionary<int, int> caShootDirectOutCellArea = new Dictionary<int, int>
	{
		{20, 1},
		{25, 1},
		{30, 1},
		{24, -1},
		{29, -1},
		{34, -1},
		{36, -5},
		{37, -5},
		{38, -5},
		{35, -4},
		{39, -6},
	};

	/// <summary>
	/// Sends each sub-cell to the first sub-cell of its row (0, 3 or 6).
	/// </summary>
	private Dictionary<int, int> caShootDirectOutLeftSubCellArea = new Dictionary<int, int>
	{
		{0, 0},
		{1, 0},
		{2, 0},
		{3, 3},
		{4, 3},
		{5, 3},
		{6, 6},
		{7, 6},
		{8, 6},
	};

	/// <summary>
	/// Sends each sub-cell to the last sub-cell of its row (2, 5 or 8).
	/// </summary>
	private Dictionary<int, int> caShootDirectOutRightSubCellArea = new Dictionary<int, int>
	{
		{0, 2},
		{1, 2},
		{2, 2},
		{3, 5},
		{4, 5},
		{5, 5},
		{6, 8},
		{7, 8},
		{8, 8},
	};

	/// <summary>
	/// Keeps the sub-cell's index mod 3 and moves it to the bottom row (6, 7 or 8).
	/// </summary>
	private Dictionary<int, int> caShootDirectOutBottomSubCellArea = new Dictionary<int, int>
	{
		{0, 6},
		{3, 6},
		{6, 6},
		{1, 7},
		{4, 7},
		{7, 7},
		{2, 8},
		{5, 8},
		{8, 8},
	};
	
	/// <summary>
	/// Sends every sub-cell to 6.
	/// </summary>
	private Dictionary<int, int> caShootDirectOutLeftCornerSubCellArea = new Dictionary<int, int>
	{
		{0, 6},
		{3, 6},
		{6, 6},
		{1, 6},
		{4, 6},
		{7, 6},
		{2, 6},
		{5, 6},
		{8, 6},
	};
	
	/// <summary>
	/// Sends every sub-cell to 8.
	/// </summary>
	private Dictionary<int, int> caShootDirectOutRightCornerSubCellArea = new Dictionary<int, int>
	{
		{0, 8},
		{3, 8},
		{6, 8},
		{1, 8},
		{4, 8},
		{7, 8},
		{2, 8},
		{5, 8},
		{8, 8},
	};

	/// <summary>
	/// Keyed by the offset values of caShootDirectOutCellArea. It stays null until Init fills it.
	/// </summary>
	private Dictionary<int, Dictionary<int, int>> caShootDirectOutSubCellArea;

	public void Init(Grid grid, TeamData team1, TeamData team2, int maxTouch)
	{
		this.grid = grid;
		this.team1Data = team1;
		this.team2Data = team2;
		this.maxTouch = maxTouch;

		LoadAIDatabase();

		// The keys here must cover every offset value in caShootDirectOutCellArea, or
		// LimitBallOutOfGrid throws.
		caShootDirectOutSubCellArea = new Dictionary<int, Dictionary<int, int>>
		{
			{1, caShootDirectOutLeftSubCellArea},
			{-1, caShootDirectOutRightSubCellArea},
			{-5, caShootDirectOutBottomSubCellArea},
			{-4, caShootDirectOutLeftCornerSubCellArea},
			{-6, caShootDirectOutRightCornerSubCellArea},
		};

		if(Debug.isDebugBuild)
		{
			Debug.Log("AI initialize");
		}
	}

	/// <summary>
	/// Serve with touchCount &gt; 0 is always strong. In the other four listed states, the first
	/// touch (0) is never strong. A later touch is strong when the roll falls below PASS_SHOT, or
	/// when it is the touch before the limit. For example, with maxTouch 3, touchCount 2 is strong
	/// whatever the roll, while the exhibition level-1 PASS_SHOT of 0 makes earlier touches weak.
	/// Any other state returns false.
	/// </summary>
	public bool GetIsStrongAttack(GameState gameState, int touchCount, int activeAI)
	{
		bool isStrongAttack = false;

		// Stored before any roll because GetProbability reads the field rather than a parameter.
		this.activeAI = activeAI;

		float chances = GenerateChances();

		switch (gameState)
		{
			case GameState.Serve:
				if (touchCount > 0)
				{
					isStrongAttack = true;
				}
				break;
			case GameState.DefendServe:
			case GameState.CounterAttack:
			case GameState.DefendCounterAttack:
			case GameState.Normal:
				if (touchCount > 0)
				{
					if (chances < GetProbability(AIDecision.PASS_SHOT) || touchCount == maxTouch -1)
					{
						isStrongAttack = true;
					}
				}
				break;
		}

		if(Debug.isDebugBuild)
		{
			Debug.Log("TeamOpponent AI: Strong Attack: " + isStrongAttack +
				", chances: " + chances + ", Count: " + touchCount);
		}

		return isStrongAttack;
	}

	/// <summary>
	/// Returns an empty list when actions is empty. Otherwise it returns two commands: the ball
	/// target, then the chosen action, both tagged with the same success flag.
	/// </summary>
	public List<GameCommand> ComputeBallDecision(GameState gameState,
		Transform[] team1, Transform[] team2,
		Vector3 ballDestination, int activeAI, int activePlayer, int touchCount,
		List<ActionData> actions)
	{
		this.team1 = team1;
		this.team2 = team2;
		this.activeAI = activeAI;
		this.activePlayer = activePlayer;
		this.touchCount = touchCount;

		List<GameCommand> gameCommands = new List<GameCommand>();

		if (Debug.isDebugBuild)
		{
			Debug.Log("Current game state: " + gameState);
			for (int i=0; i<actions.Count; i++)
			{
				Debug.Log("=========TeamOpponentAI " + i + " : " + actions[i].isReachable +
					" " + actions[i].impactTime + ", " + actions[i].impactPoint + ", " +
					team2[activeAI].position + ", Travel Time: " + actions[i].travelTime
					+ ", " + activeAI + ", ActionType: " + actions[i].actionType + ", CurveType: "
					+ actions[i].curveType);
			}
		}
	
		int pickAction = 0;
		float chances = 0.0f;

		bool isSuccess = false;

		if(actions.Count > 0)
		{
			switch (gameState)
			{
				case GameState.Serve:
					if (Debug.isDebugBuild)
					{
						Debug.Log("Serving: " + touchCount);
					}
					// Only a touch after the first can miss. The serve succeeds when the roll
					// exceeds SERVE_MISSED. With a probability of 0, only a roll of exactly 0
					// fails.
					if (touchCount > 0)
					{
						chances = GenerateChances();

						if (chances > GetProbability(AIDecision.SERVE_MISSED))
						{
							isSuccess = true;
						}
					}
					else
					{
						isSuccess = true;
					}

					// Serve ignores reachability and takes any action uniformly. The int overload
					// of Random.Range excludes actions.Count.
					pickAction = Random.Range(0, actions.Count);
					break;
				case GameState.DefendServe:
				case GameState.CounterAttack:
				case GameState.DefendCounterAttack:
				case GameState.Normal:
					// A ball landing outside the inner court uses the player-out-of-court failure
					// rate. A ball landing inside uses the failed-retrieve rate.
					if (!grid.IsWithinInnerCourt(ballDestination))
					{
						chances = GenerateChances();

						if (chances > GetProbability(AIDecision.FIRSTTOUCH_PLAYER_OUT_COURT))
						{
							isSuccess = true;
						}
					}
					else
					{
						chances = GenerateChances();

						if (chances > GetProbability(AIDecision.FIRSTTOUCH_FAILED_RETRIVE_BALL))
						{
							isSuccess = true;
						}
					}

					// Stays true only when no action is reachable, which sends control to the
					// fallback loop below.
					var defaultSetting = true;
					var yImpactPoint = 0.0f;

					for ( int i=0; i<actions.Count; i++)
					{
						if (actions[i].isReachable)
						{
							if (isSuccess)
							{
								// Among accepted reachable actions, the highest impact point wins.
								// Because the start value is 0 and the comparison is strict,
								// impact heights at or below 0 and later ties are never picked.
								// When nothing is accepted, pickAction stays 0.
								if (yImpactPoint < actions[i].impactPoint.y) 
								{
									var ballReceivedSuccess = false;

									// A fresh roll is drawn for each candidate. It is used only by
									// the head-block rule.
									var randomChances = GenerateChances();
									var aiStandGridPos = grid.GetCell(team2[activeAI].position);

									// At the front only StrikeFast is accepted. Away from the
									// front, StrikeFast is never accepted, head blocks pass 30% of
									// the time, and every other action always passes.
									if(CheckAtFront(aiStandGridPos) && actions[i].curveType == CurveType.StrikeFast)
									{
										ballReceivedSuccess = true;
										if(Debug.isDebugBuild)
										{
											Debug.Log("Pick Strike Fast when stand at front, " + i + ", " + aiStandGridPos);
										}
									}
									else if(!CheckAtFront(aiStandGridPos) && randomChances < 0.3f &&
										(actions[i].actionType == ActionType.BlockHead || actions[i].actionType == ActionType.BlockHeadJump))
									{
										ballReceivedSuccess = true;
										if(Debug.isDebugBuild)
										{
											Debug.Log("Pick head shoot when not stand at front, " + i);
										}
									}
									else if(!CheckAtFront(aiStandGridPos) && actions[i].curveType != CurveType.StrikeFast &&
										actions[i].actionType != ActionType.BlockHead && actions[i].actionType != ActionType.BlockHeadJump)
									{
										ballReceivedSuccess = true;
										if(Debug.isDebugBuild)
										{
											Debug.Log("Pick other shoot when not stand at front, " + i);
										}
									}
									if(ballReceivedSuccess)
									{
										pickAction = i;
										yImpactPoint = actions[i].impactPoint.y;
									}
								}
							}
							else
							{
								// On a failed touch every reachable action overwrites the pick, so
								// the last reachable one is used.
								pickAction = i;

								if (Debug.isDebugBuild)
								{
									Debug.Log("Pick failed action: " + i);
								}
							}

							defaultSetting = false;
						}
					}

					if(defaultSetting)
					{
						// When nothing is reachable, the first unreachable action is taken and the
						// touch is marked failed.
						for (int i=0; i<actions.Count; i++)
						{
							if (!actions[i].isReachable)
							{
								isSuccess = false;
								pickAction = i;

								if (Debug.isDebugBuild)
								{
									Debug.Log("Is unreachable: " + i);
								}

								break;
							}
						}
					}

					break;
			}

			if (Debug.isDebugBuild)
			{
				Debug.Log("Picked action: " + pickAction + ", Success rate: " + chances
					+ ", " + isSuccess);
			}

			// Strong or weak comes from the chosen action's own flag, not from GetIsStrongAttack.
			GameCommandEvent cmdType = actions[pickAction].isStrongAttack ? GameCommandEvent.STRONG : GameCommandEvent.WEAK;

			var ballPos = ShootAiming(gameState, isSuccess, actions[pickAction].isStrongAttack);
			gameCommands.Add(new GameCommand(GameCommandEvent.BALL, PlayerType.AI, PlayerSlot.PLAYER_2, ballPos, isSuccess));
			gameCommands.Add(new GameCommand(cmdType, PlayerType.AI, PlayerSlot.PLAYER_2, actions[pickAction], isSuccess));
		}

		if (Debug.isDebugBuild)
		{
			Debug.Log("AI command list: " + gameCommands.Count);
			for (int i = 0; i<gameCommands.Count; i++)
			{
				Debug.Log("AI Command Data: " + gameCommands[i].GameCommandEvent);
			}
		}

		return gameCommands;
	}

	/// <summary>
	/// The float overload includes both 0 and 1.
	/// </summary>
	private float GenerateChances()
	{
		return Random.Range(0.0f, 1.0f);
	}

	/// <summary>
	/// Buckets an intelligence stat into table columns 1 to 5. Any value up to 60, negatives
	/// included, gives 1. For example, 75 gives 3 and 88 gives 5. Values above 100 fall through and
	/// return 0.
	/// </summary>
	private int ConvertIntelligentLevel(int intelligent)
	{
		int level = 0;
		if (intelligent <= 60)
		{
			level = 1;
		}
		else if (intelligent >= 61 && intelligent <= 70)
		{
			level = 2;
		}
		else if (intelligent >= 71 && intelligent <= 79)
		{
			level = 3;
		}
		else if (intelligent >= 80 && intelligent <= 87)
		{
			level = 4;
		}
		else if (intelligent >= 88 && intelligent <= 100)
		{
			level = 5;
		}

		return level;
	}

	/// <summary>
	/// For example, a character with intelligence 75 gets level 3, which reads 0.1 for PASS_SHOT in
	/// the exhibition table.
	/// </summary>
	private float GetProbability(AIDecision decision)
	{
		var level = ConvertIntelligentLevel(team2Data.CharactersData[activeAI].Intelligent);
		var probability = aiDatabase[decision].GetProbability(level);

		if(Debug.isDebugBuild)
		{
			Debug.Log("TeamOpponent AI: Decision: " + decision + 
				", Level: " + level + ", Probability: " + probability);
		}

		return probability;
	}

	/// <summary>
	/// True only for cells 15 to 19.
	/// </summary>
	private bool CheckAtFront(int standPos)
	{
		return frontStandGrid.ContainsKey(standPos);
	}

	/// <summary>
	/// A strong attack on a serve aims with the serve split. The other four listed states use the
	/// counter-attack split. Any other state leaves Vector3.zero. A weak touch passes to a teammate
	/// instead.
	/// </summary>
	private Vector3 ShootAiming(GameState gameState, bool isSuccess, bool isStrongAttack)
	{
		Vector3 ballTargetPos = Vector3.zero;

		if (isStrongAttack)
		{
			switch (gameState)
			{
				case GameState.Serve:
					ballTargetPos = ServeAimingArea();
					break;
				case GameState.DefendServe:
				case GameState.CounterAttack:
				case GameState.DefendCounterAttack:
				case GameState.Normal:
					ballTargetPos = CounterAttackAimingArea();
					break;
			}
		}
		else
		{
			ballTargetPos = GetTeamMemberPosistion();
		}

		return ballTargetPos;
	}

	/// <summary>
	/// A single roll is compared against the running sum of the shares. For example, in the
	/// exhibition table at level 1, a roll below 0.04 serves out, one below 0.29 serves indirect,
	/// and the rest serve direct. SERVE_DIRECT is never read here.
	/// </summary>
	private Vector3 ServeAimingArea()
	{
		Vector3 ballTargetPos = Vector3.zero;

		int targetCell = 0;
		int targetSubCell = 0;

		float chances = GenerateChances();
		if (chances < GetProbability(AIDecision.SERVE_OUT))
		{
			// The chosen out cell is paired with its fixed sub-cell through the shared index.
			int randomIndex = Random.Range(0, serveOutArea.Length);
			targetCell = serveOutArea[randomIndex];
			targetSubCell = serveOutSubArea[randomIndex];

			if(Debug.isDebugBuild)
			{
				Debug.Log("Serve: Out");
			}
		}
		else if (chances < GetProbability(AIDecision.SERVE_OUT) + GetProbability(AIDecision.SERVE_INDIRECT))
		{
			// Aims at the receiving player's cell with a sub-cell drawn from 0 to 2.
			targetCell = grid.GetCell(team1[activePlayer].position);
			targetSubCell = Random.Range(0, 3);

			if(Debug.isDebugBuild)
			{
				Debug.Log("Serve: Indierct");
			}
		}
		else
		{
			// Aims at the exact cell and sub-cell where the receiving player stands.
			targetCell = grid.GetCell(team1[activePlayer].position);
			targetSubCell = grid.GetSubCell(team1[activePlayer].position);

			if(Debug.isDebugBuild)
			{
				Debug.Log("Serve: Direct");
			}
		}
		ballTargetPos = grid.GetPosition(targetCell, targetSubCell);

		if (Debug.isDebugBuild)
		{
			Debug.Log("Ball Pos: " + targetCell + ", " + targetSubCell + ", " + chances);
		}
		return ballTargetPos;
	}

	/// <summary>
	/// The shares are summed along a single roll. In the exhibition table at level 2, rolls below
	/// 0.2 go out, those below 0.3 go indirect, and every other roll is direct.
	/// </summary>
	private Vector3 CounterAttackAimingArea()
	{
		Vector3 ballTargetPos = Vector3.zero;

		int targetCell = 0;
		int targetSubCell = 0;

		float chances = GenerateChances();
		if (chances < GetProbability(AIDecision.COUNTERATTACK_SHOOT_OUT))
		{
			// Uses the AI's own standing cell, which must be 0 to 19 to have a stand group.
			int standCell = grid.GetCell(team2[activeAI].position);
			int aiStandPos = caOutAiStand[standCell];

			int[] outArea = caOutArea[aiStandPos];
			targetCell = outArea[Random.Range(0, outArea.Length)];
			targetSubCell = 4;

			if (Debug.isDebugBuild)
			{
				Debug.Log("Counter Attack: Out of court");
			}
		}
		else if (chances < GetProbability(AIDecision.COUNTERATTACK_SHOOT_OUT) + GetProbability(AIDecision.COUNTERATTACK_SHOOT_INDIRECT))
		{
			// Picks one of the first three team1 members, so team1 needs at least three entries.
			int randomIndex = Random.Range(0, 3);
			targetCell = grid.GetCell(team1[randomIndex].position);
			targetSubCell = grid.GetSubCell(team1[randomIndex].position);

			if (Debug.isDebugBuild)
			{
				Debug.Log("Counter Attack: Indirect");
			}

			// Extra strategies
			if (grid.IsWithinInnerCourt(team1[randomIndex].position))
			{
				// From front
				targetSubCell = caInDirectFront.ContainsKey(targetCell) ? Random.Range(3,9) : Random.Range(0,6);
			}
			else
			{
				// Out court shoot direct
				float physicalRoll = GenerateChances();
				// A roll above COUNTERATTACK_SHOOT_DIRECT_OUT pulls the target in, so a higher
				// value leaves more shots aimed at the player's outside spot. At exhibition level
				// 1 (0.4), about 60% of rolls are pulled in.
				if( physicalRoll > GetProbability(AIDecision.COUNTERATTACK_SHOOT_DIRECT_OUT))
				{
					var ballTargetCellSubCell = LimitBallOutOfGrid(targetCell, targetSubCell);
					targetCell = ballTargetCellSubCell[0];
					targetSubCell = ballTargetCellSubCell[1];

					if (Debug.isDebugBuild)
					{
						Debug.Log("TeamOpponentAI: Limit ball out of grid, chances:" + physicalRoll);
					}
				}
			}
		}
		else
		{
			targetCell = grid.GetCell(team1[activePlayer].position);
			targetSubCell = grid.GetSubCell(team1[activePlayer].position);

			if (Debug.isDebugBuild)
			{
				Debug.Log("Counter Attack: Direct " );
			}

			if (grid.IsWithinInnerCourt(team1[activePlayer].position))
			{
				// Moves the target one row deeper in the same cell. For example, sub-cell 2
				// becomes 5.
				targetSubCell += 3;

				// On overflow, the target moves to cell + 5 when that cell is in the inner court,
				// keeping the column on the top row. For example, sub-cell 7 becomes 10, then
				// caDirectSubGrid[7] gives 1. If cell + 5 is not in the inner court, the original
				// sub-cell is restored.
				if (targetSubCell > 8)
				{
					if (grid.IsWithinInnerCourt(grid.GetPosition(targetCell+5)))
					{
						targetCell = targetCell+5;
						targetSubCell = caDirectSubGrid[targetSubCell - 3];
					}
					else
					{
						targetSubCell -= 3;
					}
				}
			}
			else
			{
				// Out court shoot direct
				float physicalRoll = GenerateChances();
				// Same pull-in rule as the indirect branch, applied to the active player's spot.
				if( physicalRoll > GetProbability(AIDecision.COUNTERATTACK_SHOOT_DIRECT_OUT))
				{
					var ballTargetCellSubCell = LimitBallOutOfGrid(targetCell, targetSubCell);
					targetCell = ballTargetCellSubCell[0];
					targetSubCell = ballTargetCellSubCell[1];
				}

				if (Debug.isDebugBuild)
				{
					Debug.Log("TeamOpponentAI: Limit ball out of grid, chances:" + physicalRoll);
				}
			}
		}
		ballTargetPos = grid.GetPosition(targetCell, targetSubCell);

		if (Debug.isDebugBuild)
		{
			Debug.Log("Ball Pos: " + targetCell + ", " + targetSubCell + ", " + 
				   chances + ", " + team1[activePlayer].position + ", " + activePlayer);
		}
		return ballTargetPos;
	}

	/// <summary>
	/// A single roll, taken before the loop, covers every member. Each non-active member overwrites
	/// the pick, so without a break the last one wins. The loop stops at the first non-active
	/// member standing at the front if the touch limit check holds and the roll is below 0.3. With
	/// no other member, index 0 is returned.
	/// </summary>
	private Vector3 GetTeamMemberPosistion()
	{
		int throwPostion = 0;

		float random = GenerateChances();
		for (int i = 0; i < team2.Length; i++)
		{
			if (i != activeAI)
			{
				throwPostion = i;

				if(Debug.isDebugBuild)
				{
					Debug.Log("Pass to other team member, " + i);	
				}

				if (CheckAtFront(grid.GetCell(team2[i].position)) &&
				    touchCount <= maxTouch - 1 && random < 0.3f)
				{
					throwPostion = i;

					if(Debug.isDebugBuild)
					{
						Debug.Log("Pass to team member stand at front, " + i);	
					}

					break;
				}
			}
		}
		return team2[throwPostion].position;
	}

	/// <summary>
	/// Returns {cell, subCell}. For example, cell 34 with sub-cell 4 takes offset -1 and the right
	/// table, giving {33, 5}. Cell 38 with sub-cell 1 takes offset -5 and the bottom table, giving
	/// {33, 7}.
	/// </summary>
	private int[] LimitBallOutOfGrid(int targetCell, int targetSubcell)
	{
		var cell = 0;
		var subCell = 0;

		var cellOffset = caShootDirectOutCellArea[targetCell];
		cell = targetCell + cellOffset;
		subCell = caShootDirectOutSubCellArea[cellOffset][targetSubcell];

		if (Debug.isDebugBuild)
		{
			Debug.Log("TeamOpponentAI: Limit direct shoot area: cellOffset:" + cellOffset + 
				", cell:" + cell + ", subcell:" + subCell);
		}
		return new int[2]{cell, subCell};
	}

	private void LoadAIDatabase()
	{
		// Story mode picks a table by the current region. Every other mode uses the exhibition
		// table.
		if(Singleton<GameDataManager>.Instance.GameData.GamePlayMode == GamePlayMode.STORYMODE)
		{
			switch(Singleton<GameDataManager>.Instance.GameProgress.CurrentStayRegion)
			{
				case 1:
					DatabaseExhibiton();
					aiMode = AIMode.REGION1;
					break;
				case 2:
					DatabaseRegion2();
					aiMode = AIMode.REGION2;
					break;
				case 3:
					DatabaseRegion3();
					aiMode = AIMode.REGION3;
					break;
				case 4:
					DatabaseRegion4();
					aiMode = AIMode.REGION4;
					break;
				case 5:
					DatabaseRegion5();
					aiMode = AIMode.REGION5;
					break;
				default:
					DatabaseExhibiton();
					aiMode = AIMode.REGION1;
					break;
			}
		}
		else
		{
			DatabaseExhibiton();
			aiMode = AIMode.EXHIBITION;
		}
	}

	/// <summary>
	/// Each Database method replaces the whole dictionary. Add throws on a repeated decision, so
	/// each decision appears once per table.
	/// </summary>
	private void DatabaseExhibiton()
	{
		aiDatabase = new Dictionary<AIDecision, AIData>();
		//									  	   Level:  1      2      3      4      5 
		aiDatabase.Add(AIDecision.SERVE_DIRECT, new AIData(0.7f,  0.6f , 0.55f , 0.52f , 0.5f));
		aiDatabase.Add(AIDecision.SERVE_INDIRECT, new AIData(0.25f , 0.35f , 0.4f , 0.45f , 0.48f));
		aiDatabase.Add(AIDecision.SERVE_MISSED, new AIData(0.01f , 0.01f , 0.01f , 0.01f , 0.0f));
		// Serve splits add SERVE_OUT to SERVE_INDIRECT. At level 5, 0.02 + 0.48 leaves half of the
		// rolls for the direct serve.
		aiDatabase.Add(AIDecision.SERVE_OUT, new AIData(0.04f , 0.04f , 0.04f , 0.02f , 0.02f));

		aiDatabase.Add(AIDecision.PASS_SHOT, new AIData(0.0f , 0.05f , 0.1f , 0.2f , 0.35f));
		aiDatabase.Add(AIDecision.PASS_PASS_SHOT, new AIData(1.0f , 0.95f , 0.9f , 0.8f , 0.65f)); 

		aiDatabase.Add(AIDecision.FIRSTTOUCH_SUCCESS, new AIData(0.86f,  0.89f , 0.92f , 0.95f , 0.98f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_FAILED_RETRIVE_BALL, new AIData(0.07f , 0.06f , 0.04f , 0.03f , 0.01f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_PLAYER_OUT_COURT, new AIData(0.07f , 0.05f , 0.04f , 0.02f , 0.01f));

		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT, new AIData(0.7f , 0.7f , 0.7f , 0.7f , 0.65f));
		// A higher value leaves more outside shots unadjusted. At level 5 (0.0), any roll above 0
		// is pulled back by LimitBallOutOfGrid.
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_OUT, new AIData(0.4f , 0.3f , 0.2f , 0.1f , 0.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_IN, new AIData(0.6f , 0.7f , 0.8f , 0.9f , 1.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_INDIRECT, new AIData(0.0f , 0.1f , 0.2f , 0.25f , 0.35f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_OUT, new AIData(0.3f , 0.2f , 0.1f , 0.05f , 0.0f));
	}

	/// <summary>
	/// Same as the exhibition table except for the counter-attack rows.
	/// </summary>
	private void DatabaseRegion2()
	{
		aiDatabase = new Dictionary<AIDecision, AIData>();
		//									  		    Level:  1      2      3      4      5 
		aiDatabase.Add(AIDecision.SERVE_DIRECT, new AIData(0.7f , 0.6f , 0.55f , 0.52f , 0.50f));
		aiDatabase.Add(AIDecision.SERVE_INDIRECT, new AIData(0.25f , 0.35f , 0.4f , 0.45f , 0.48f));
		aiDatabase.Add(AIDecision.SERVE_MISSED, new AIData(0.01f , 0.01f , 0.01f , 0.01f , 0.0f));
		aiDatabase.Add(AIDecision.SERVE_OUT, new AIData(0.04f , 0.04f , 0.04f , 0.02f , 0.02f));

		aiDatabase.Add(AIDecision.PASS_SHOT, new AIData(0.0f , 0.05f , 0.1f , 0.2f , 0.35f));
		aiDatabase.Add(AIDecision.PASS_PASS_SHOT, new AIData(1.0f , 0.95f , 0.9f , 0.8f , 0.65f));

		aiDatabase.Add(AIDecision.FIRSTTOUCH_SUCCESS, new AIData(0.86f , 0.89f , 0.92f , 0.95f , 0.98f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_FAILED_RETRIVE_BALL, new AIData(0.07f , 0.06f , 0.04f , 0.03f , 0.01f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_PLAYER_OUT_COURT, new AIData(0.07f , 0.05f , 0.04f , 0.02f , 0.01f));

		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT, new AIData(0.7f , 0.66f , 0.6f , 0.55f , 0.45f));
		// From level 3 onward, COUNTERATTACK_SHOOT_OUT is 0, so no counter attack aims out. For
		// example, at level 3 rolls below 0.4 go indirect and the rest go direct.
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_IN, new AIData(0.8f , 0.9f, 1.0f , 1.0f , 1.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_INDIRECT, new AIData(0.1f , 0.34f , 0.4f , 0.45f , 0.55f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
	}

	/// <summary>
	/// Same as the region 2 table except that PASS_SHOT and PASS_PASS_SHOT are higher and lower
	/// respectively.
	/// </summary>
	private void DatabaseRegion3()
	{
		aiDatabase = new Dictionary<AIDecision, AIData>();
		//									  		    Level:  1      2      3      4      5 
		aiDatabase.Add(AIDecision.SERVE_DIRECT, new AIData(0.7f , 0.6f , 0.55f , 0.52f , 0.50f));
		aiDatabase.Add(AIDecision.SERVE_INDIRECT, new AIData(0.25f , 0.35f , 0.4f , 0.45f , 0.48f));
		aiDatabase.Add(AIDecision.SERVE_MISSED, new AIData(0.01f , 0.01f , 0.01f , 0.01f , 0.0f));
		aiDatabase.Add(AIDecision.SERVE_OUT, new AIData(0.04f , 0.04f , 0.04f , 0.02f , 0.02f));

		aiDatabase.Add(AIDecision.PASS_SHOT, new AIData(0.25f , 0.3f , 0.4f , 0.5f , 0.6f));
		aiDatabase.Add(AIDecision.PASS_PASS_SHOT, new AIData(0.75f , 0.7f , 0.6f , 0.5f , 0.4f));

		aiDatabase.Add(AIDecision.FIRSTTOUCH_SUCCESS, new AIData(0.86f , 0.89f , 0.92f , 0.95f , 0.98f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_FAILED_RETRIVE_BALL, new AIData(0.07f , 0.06f , 0.04f , 0.03f , 0.01f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_PLAYER_OUT_COURT, new AIData(0.07f , 0.05f , 0.04f , 0.02f , 0.01f));

		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT, new AIData(0.7f , 0.66f , 0.6f , 0.55f , 0.45f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_IN, new AIData(0.8f , 0.9f, 1.0f , 1.0f , 1.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_INDIRECT, new AIData(0.1f , 0.34f , 0.4f , 0.45f , 0.55f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
	}

	/// <summary>
	/// Same as the region 3 table except for the serve rows.
	/// </summary>
	private void DatabaseRegion4()
	{
		aiDatabase = new Dictionary<AIDecision, AIData>();
		//									  		    Level:  1      2      3      4      5 
		aiDatabase.Add(AIDecision.SERVE_DIRECT, new AIData(0.65f , 0.6f , 0.55f , 0.55f , 0.50f));
		aiDatabase.Add(AIDecision.SERVE_INDIRECT, new AIData(0.32f , 0.39f , 0.44f , 0.45f , 0.50f));
		// At levels 2 to 5, SERVE_MISSED is 0, so only a roll of exactly 0 misses. SERVE_OUT of 0
		// at levels 4 and 5 rules out an out serve, since no roll falls below 0.
		aiDatabase.Add(AIDecision.SERVE_MISSED, new AIData(0.01f , 0.0f , 0.0f , 0.0f , 0.0f));
		aiDatabase.Add(AIDecision.SERVE_OUT, new AIData(0.02f , 0.01f , 0.01f , 0.0f , 0.0f));

		aiDatabase.Add(AIDecision.PASS_SHOT, new AIData(0.25f , 0.3f , 0.4f , 0.5f , 0.6f));
		aiDatabase.Add(AIDecision.PASS_PASS_SHOT, new AIData(0.75f , 0.7f , 0.6f , 0.5f , 0.4f));

		aiDatabase.Add(AIDecision.FIRSTTOUCH_SUCCESS, new AIData(0.86f , 0.89f , 0.92f , 0.95f , 0.98f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_FAILED_RETRIVE_BALL, new AIData(0.07f , 0.06f , 0.04f , 0.03f , 0.01f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_PLAYER_OUT_COURT, new AIData(0.07f , 0.05f , 0.04f , 0.02f , 0.01f));

		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT, new AIData(0.7f , 0.66f , 0.6f , 0.55f , 0.45f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_IN, new AIData(0.8f , 0.9f, 1.0f , 1.0f , 1.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_INDIRECT, new AIData(0.1f , 0.34f , 0.4f , 0.45f , 0.55f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
	}

	/// <summary>
	/// Same as the region 4 table except for the first-touch rows.
	/// </summary>
	private void DatabaseRegion5()
	{
		aiDatabase = new Dictionary<AIDecision, AIData>();
		//									  		    Level:  1      2      3      4      5 
		aiDatabase.Add(AIDecision.SERVE_DIRECT, new AIData(0.65f , 0.6f , 0.55f , 0.55f , 0.50f));
		aiDatabase.Add(AIDecision.SERVE_INDIRECT, new AIData(0.32f , 0.39f , 0.44f , 0.45f , 0.50f));
		aiDatabase.Add(AIDecision.SERVE_MISSED, new AIData(0.01f , 0.0f , 0.0f , 0.0f , 0.0f));
		aiDatabase.Add(AIDecision.SERVE_OUT, new AIData(0.02f , 0.01f , 0.01f , 0.0f , 0.0f));

		aiDatabase.Add(AIDecision.PASS_SHOT, new AIData(0.25f , 0.3f , 0.4f , 0.5f , 0.6f));
		aiDatabase.Add(AIDecision.PASS_PASS_SHOT, new AIData(0.75f , 0.7f , 0.6f , 0.5f , 0.4f));

		aiDatabase.Add(AIDecision.FIRSTTOUCH_SUCCESS, new AIData(0.95f , 0.96f , 0.97f , 0.98f , 0.99f));
		aiDatabase.Add(AIDecision.FIRSTTOUCH_FAILED_RETRIVE_BALL, new AIData(0.03f , 0.03f , 0.02f , 0.01f , 0.01f));
		// At level 5 the out-of-court first touch fails only on a roll of exactly 0.
		aiDatabase.Add(AIDecision.FIRSTTOUCH_PLAYER_OUT_COURT, new AIData(0.02f , 0.01f , 0.01f , 0.01f , 0.0f));

		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT, new AIData(0.7f , 0.66f , 0.6f , 0.55f , 0.45f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_DIRECT_IN, new AIData(0.8f , 0.9f, 1.0f , 1.0f , 1.0f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_INDIRECT, new AIData(0.1f , 0.34f , 0.4f , 0.45f , 0.55f));
		aiDatabase.Add(AIDecision.COUNTERATTACK_SHOOT_OUT, new AIData(0.2f , 0.1f , 0.0f , 0.0f , 0.0f));
	}
}
