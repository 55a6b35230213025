/*
 * Drives one game session in a Unity scene. GameCore loads data, builds the stadium and teams,
 * creates a GameRuntime and wires its callbacks, then passes per-frame updates, input commands and
 * ball collisions to it while the stage is unlocked. Control moves as a chain: the runtime's
 * StartGame raises start-match, GameCore's StartMatch calls back into the runtime, which raises
 * start-round, and each round, match or game end returns as a callback that locks the stage and
 * schedules the next step. Pausing is shared through a stack of owner names, and the topmost owner
 * decides who gets input. GameRuntime holds the callback plumbing, per-frame caches and
 * statistics, and leaves game rules to subclass hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Util;

/// <summary>
/// Core component of the game play flow. This component is responsible
/// for instantiate a game session, while providing a number of control `hooks`
/// to manage the session state.
/// </summary>
public class GameCore : MonoBehaviour
{
	// CONSTANTS ===============================================================
	private const int AD_WIN_SHOW_COUNT  = 2;
	/// <summary>
	/// Interstitial thresholds used by ShowAd: an ad becomes eligible once wins reach 2 or losses
	/// reach 4, e.g. two wins in a row make the second game end eligible.
	/// </summary>
	private const int AD_LOSE_SHOW_COUNT = 4;

	/// <summary>
	/// Used by both ComputeRewardCoinCount overloads; the per-match increment below is used only by
	/// the one-argument overload.
	/// </summary>
	private const int BASE_COINS_PER_MATCH = 500;
	private const int ADDITIONAL_COINS_PER_MATCH = 500;
	private const int VIEW_VIDEO_REWARD_MULTIPLIER = 2;

	/// <summary>
	/// Base of the leaderboard post on a win; ComputeLeaderboardRankScore adds the non-negative win
	/// margin.
	/// </summary>
	private const int BASE_LEADERBOARD_SCORE = 25;
	// =========================================================================

	// INNER VARIABLES =========================================================
	private static int adWinCounter;
	/// <summary>
	/// Static, so both counters outlive this component and keep counting across scene reloads until
	/// ShowAd resets them after a shown interstitial.
	/// </summary>
	private static int adLoseCounter;
	// =========================================================================

	// SERIALIZED VARIABLES ====================================================
	[SerializeField]
	private CharacterManager characterManager;

	[SerializeField]
	private AnimationManager animationManager;

	[SerializeField]
	private BallController ballController;

	[SerializeField]
	private GameCommandTranslator gameCommandTranslator;

	[SerializeField]
	private Grid grid;

	[SerializeField]
	private Indicator indicator;

	[SerializeField]
	private GameCameraManager gameCameraManager;

	[SerializeField]
	private InGameUIManager inGameUIManager;

	[SerializeField]
	private EffectManager effectManager;

	[SerializeField]
	private TeamOpponentAI teampOpponentAI;

	[SerializeField]
	private MatchRewardManager matchRewardManager;
	// =========================================================================

	private GameRuntime runtime;

	/// <summary>
	/// Starts locked so Update, commands and collisions are ignored until StartRoundSequence
	/// unlocks the first round.
	/// </summary>
	private bool isStageLocked = true;
	private bool isFirstRound = true;
	private bool isNewMatch = true;

	/// <summary>
	/// Pause owners in push order; the last entry is the current owner. Created in Awake, so it
	/// exists before Start and before any callback can push to it.
	/// </summary>
	private List<string> pauseStack;

	private readonly bool isVerbose = false;

	/*************
	 * FUNCTIONS *
	 *************/
	#region CORE

	private void Log(string message)
	{
		// Messages are written only when isVerbose is true; with the readonly value set to false
		// here, Log returns at once.
		if (!isVerbose)
			return;

		Debug.Log("[GameCore] " + message);
	}

	/// <summary>
	/// Owner string that PauseInternal, ResumeInternal and the tap handlers use for pauses GameCore
	/// opens itself.
	/// </summary>
	private static string name = "GameCore";
	private void Awake()
	{
		pauseStack = new List<string>();
	}

	private void Start()
	{
		GridDebugger.IsDebugEnabled        = false;
		TrajectoryDebugger.IsDebugEnabled  = false;
		AudioManager.IsDebugEnabled        = false;

		CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);
		InitGame();
		ExecuteMethodAfterNextFrame(StartGame);
	}

	private void Update()
	{
		// While paused, the owner on top at mouse-down is remembered; on mouse-up the runtime gets
		// OnAnyInput only if it owned the top both at press and at release, so a press begun under
		// another owner, such as the pause menu, is not forwarded.
		if (IsGamePaused)
		{
			if (Input.GetMouseButtonDown(0))
			{
				lastInputPauseOwner = PauseOwner;
			}
			if (Input.GetMouseButtonUp(0))
			{
				var name = runtime.name;
				if (IsPauseOwner(name) && lastInputPauseOwner == name)
					runtime.OnAnyInput();
			}
		}

		// Runtime processing needs both an unlocked stage and an empty pause stack.
		if (isStageLocked || IsGamePaused)
			return;

		runtime.Process();
	}
	
	private void OnDestroy()
	{
		// Time.timeScale is global and Pause sets it to 0, so it is restored here; quitting from
		// the pause menu would otherwise leave the next scene frozen.
		Time.timeScale = 1.0f;
	}
	
	private void InitGame()
	{
		hasGameEnded = false;
		LockStage();
		// A temporary DatabaseManager provides the data used by the setup below and is removed at
		// the end of InitGame.
		var dbManager          = gameObject.AddComponent<DatabaseManager>();

		// Load Reference
		dbManager.LoadDatabase(DatabaseType.CharacterActionDatabase);
		dbManager.LoadDatabase(DatabaseType.TeamDatabase);
		dbManager.LoadDatabase(DatabaseType.StadiumDatabase);
		dbManager.LoadDatabase(DatabaseType.EffectDatabase);

		// Tutorial mode replaces the selected teams, stadium, effect packages and round mode with
		// fixed database entries; Team2 is assigned first because its EffectID picks the second
		// effect package.
		if (GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.TUTORIAL)
		{
			var gameData = GameDataManager.Instance.GameData;

			StatisticsManager.Instance.LogTutorialEvent(true);

			gameData.Team1 = dbManager.TeamDatabase.GetTeamData("T1");
			gameData.Team2 = dbManager.TeamDatabase.GetTeamData("T2");
			gameData.Stadium = dbManager.StadiumDatabase.GetStadiumData("S1");
			gameData.EffectPackage1 = dbManager.EffectDatabase.GetPackage("E1");
			gameData.EffectPackage2 = dbManager.EffectDatabase.GetPackage(gameData.Team2.EffectID);
			gameData.GameRoundMode = gameData.DefaultGameRoundMode;
		}

		inGameUIManager.GetQuickTutorialButton().SetActive(GameDataManager.Instance.GameConfig.FirstPlayPrompt || GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.TUTORIAL);

		// The stadium prefab is instantiated and combined for static batching before teams and
		// effects are placed.
		StaticBatchingUtility.Combine(Instantiate(GameDataManager.Instance.GameData.Stadium.StadiumPrefab));
		characterManager.CreateGame(grid, ballController.Ball, GameDataManager.Instance.GameData.Team1, GameDataManager.Instance.GameData.Team2);
		effectManager.LoadEffectPackages(GameDataManager.Instance.GameData.EffectPackage1, ballController.Ball.transform, PlayerSlot.PLAYER_1);
		effectManager.LoadEffectPackages(GameDataManager.Instance.GameData.EffectPackage2, ballController.Ball.transform, PlayerSlot.PLAYER_2);

		GameAudio.Instance.LoadResources();
		// Callbacks must be registered before StartGame runs after the next frame, because the
		// whole start chain travels through them.
		runtime = GameRuntime.CreateStandardRuntime(); // Standard Runtime
		runtime.Init(characterManager, animationManager, ballController, grid, indicator, gameCameraManager, inGameUIManager, effectManager, teampOpponentAI, dbManager.CharacterActionDatabase);
		runtime.RegisterOnStartMatchCallback(StartMatch);
		runtime.RegisterOnStartRoundCallback(StartRound);
		runtime.RegisterOnEndRoundCallback(EndRound);
		runtime.RegisterOnEndMatchCallback(EndMatch);
		runtime.RegisterOnEndGameCallback(EndGame);
		runtime.RegisterOnPauseCallback(Pause);
		runtime.RegisterOnResumeCallback(Resume);

		gameCommandTranslator.Init();
		gameCommandTranslator.OnGameCommand += HandleGameCommand;

		ballController.OnCollision += OnCollision;

		// Clearing follows every lookup above; moving it earlier would leave those lookups without
		// loaded data.
		dbManager.ClearDatabase(DatabaseType.CharacterActionDatabase);
		dbManager.ClearDatabase(DatabaseType.EffectDatabase);
		dbManager.ClearDatabase(DatabaseType.TeamDatabase);
		dbManager.ClearDatabase(DatabaseType.StadiumDatabase);
		Destroy(dbManager);

		// The back button opens the pause menu during play; OnTapPause and OnTapResume swap this
		// handler back and forth.
		BackNavigation.Instance.RegisterEvent(OnTapPause);
	}
	
	private void StartGame()
	{
		Log("GAME STARTED!");
		// Triggers the callback chain that ends in StartMatch and then StartRound on this
		// component.
		runtime.StartGame();
	}

	private void StartMatch()
	{
		Log("MATCH STARTED!");
		// Makes the next round sequence play the logo animation and its 1.5 s wait.
		isNewMatch = true;
		runtime.StartMatch();
	}

	private void StartRound()
	{
		StartCoroutine(StartRoundSequence());
	}

	private IEnumerator StartRoundSequence()
	{
		float fadeDuration = 0.5f;

		// The first round skips the black-screen fade and the GC.Collect; later rounds fade to
		// black for 0.5 s, collect, rebuild the round under cover, then fade back in.
		if (!isFirstRound)
		{
			gameCameraManager.BlackScreenFadeIn(fadeDuration);
			yield return new WaitForSeconds(fadeDuration);

			System.GC.Collect(); // clean up at max
		}

		// Runs the runtime's round setup as a nested coroutine, so the fade-out waits until it
		// finishes.
		yield return StartCoroutine(runtime.StartRound());

		if (!isFirstRound)
		{
			gameCameraManager.BlackScreenFadeOut(fadeDuration);
			yield return new WaitForSeconds(fadeDuration);
		}

		if (isNewMatch)
		{
			gameCameraManager.PlayLogoAnimation();
			runtime.LateStartRound();
			yield return new WaitForSeconds(1.5f);
		}
		else
		{
			runtime.LateStartRound();
		}
		
		GameAudio.Instance.Play(SFX.WhistleOnce, 0f);
		Log("ROUND STARTED!");

		// Unlocking comes after all fades and waits, so commands and collisions are ignored during
		// the transition; the flags are cleared afterwards so only the first sequence counts as
		// first round or new match.
		UnlockStage();
		isNewMatch = false;
		isFirstRound = false;
		runtime.PostStartRound();
	}

	private void HandleGameCommand(GameCommand command)
	{
		// Commands are dropped while locked; while paused, they reach the runtime only when its
		// name exactly equals the top owner, so a GameCore pause blocks them.
		if (isStageLocked)
			return;

		if (IsGamePaused)
		{
			var index = pauseStack.Count - 1;
			var owner = pauseStack[index];
			if (owner.Equals(runtime.name))
				runtime.HandleGameCommand(command);
		}
		else
		{
			runtime.HandleGameCommand(command);
		}
	}

	private void EndRound(PlayerSlot winner)
	{
		Log("ROUND ENDED! Winner: " + winner);
		// Locks the stage and starts the next round after 2 seconds; the delay counts scaled
		// Time.time, so it does not advance while paused.
		LockStage();
		ExecuteMethodAfterDelay(StartRound, 2f);
	}
	
	private void EndMatch(PlayerSlot winner)
	{
		Log("MATCH ENDED! Winner: " + winner);
		LockStage();
		// Same as EndRound, but the restart goes through StartMatch, which sets isNewMatch so the
		// logo plays.
		ExecuteMethodAfterDelay(StartMatch, 2f);
	}

	private bool hasGameEnded;
	private void EndGame(PlayerSlot winner, int winMargin, int wonMatches, int perfectMatches)
	{
		Log("GAME ENDED! Winner: " + winner + ", winMargin: " + winMargin + ", wonMatches: " + wonMatches + ", perfectMatches: " + perfectMatches);
		LockStage();
		// The end-game handling runs after 2.5 s of scaled time, with the arguments captured by
		// the delegate.
		ExecuteMethodAfterDelay(delegate { PostEndGame(winner, winMargin, wonMatches, perfectMatches); }, 2.5f);
	}

	private void PostEndGame(PlayerSlot winner, int winMargin, int wonMatches, int perfectMatches)
	{
		// Set before anything else so OnApplicationPause no longer reopens the pause menu once
		// results are showing.
		hasGameEnded = true;
		BackNavigation.Instance.RemoveEvent();

		var isWin = winner == PlayerSlot.PLAYER_1;
		if (isWin)
		{
			adWinCounter++;
			// Only a Player 1 win posts a score, e.g. winMargin 3 posts 28 and a negative margin
			// posts 25.
			LeaderboardSystem.Instance.PostAccumulativeScore(ComputeLeaderboardRankScore(winMargin));
		}
		else
		{
			adLoseCounter++;
		}
		var resultBoard = inGameUIManager.GetResultBoard();
		// The board stays non-interactable until the last queued event below enables it, after ads
		// and rewards.
		resultBoard.SetInteractable(false);
		resultBoard.Show(isWin);

		//Test Only : adWinCounter and adLoseCounter
		Log("adWinCounter: " + adWinCounter);
		Log("adLoseCounter: " + adLoseCounter);

		//if there is no interstitial ad, directly skip this block of code
		if (AdManager.Instance.HasCachedAd(AdType.Interstitial))
		{
			// The interstitial waits in the event queue; ShowAd passes
			// EventQueueSystem.Instance.End as its dismiss callback, or calls it at once when no
			// ad is shown, so the queue can move on.
			EventQueueSystem.Instance.Enqueue(delegate
			{
				ShowAd(AdType.Interstitial, EventQueueSystem.Instance.End);
			}, false);
		}

		// Rewards

		if (GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.INGAME )
		{
			// Coins computation.
			if (isWin)
			{
				GameDataManager.Instance.GameData.GameWinCounts++;
			}
			// GameRoundMode is cast to int and used as the match count; e.g. 3 gives 1000 coins on
			// a win and 150 on a loss.
			int rewardQuantity = ComputeRewardCoinCount(isWin, (int)GameDataManager.Instance.GameData.GameRoundMode);
			
			matchRewardManager.ProvisionMatchReward(rewardQuantity);
			EventQueueSystem.Instance.Enqueue(delegate
			{
				// Reward steps enqueued with false get EventQueueSystem.Instance.End as their
				// finish callback; the true entries, such as the coin bar refresh, do not get it.
				// A doubling video is offered only on a win with a cached rewarded ad.
				matchRewardManager.Show(rewardQuantity, isWin && AdManager.Instance.HasCachedAd(AdType.RewardedVideo), EventQueueSystem.Instance.End);
			}, false);
			EventQueueSystem.Instance.Enqueue(delegate
			{
				CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);
			}, true);
		}

		else if (GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.STORYMODE)
		{
			List<int> currentProgress = GameDataManager.Instance.GameProgress.StoryProgress;
			int currentStoryModeLevel = GameDataManager.Instance.GameData.StoryModeID;
			// Rating from 0 to 3, computed by ComputeStoryModeRating from the match counts.
			int storyModeRating = ComputeStoryModeRating(isWin, wonMatches, perfectMatches);

			StatisticsManager.Instance.LogPerformanceStoryEvent(storyModeRating, currentStoryModeLevel);

			// Progress is written only when the list already has an entry for this story level;
			// otherwise the rating is logged but not stored.
			if (currentProgress.Count > currentStoryModeLevel)
			{
				var currentProgressBitArray = PlayerProgressModel.RatingToBitArray(currentProgress[currentStoryModeLevel]);
				var updatedProgressBitArray = PlayerProgressModel.RatingToBitArray(true, storyModeRating);
				// Combines old and new rating bits with Or, so bits already set are never cleared
				// by a weaker replay, and then saves the progress.
				currentProgress[currentStoryModeLevel] = PlayerProgressModel.RatingToRaw(currentProgressBitArray.Or(updatedProgressBitArray));

				Debug.Log("currentProgress[id]: " + currentProgress[currentStoryModeLevel]);
				GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
			}

			if (isWin)
			{
				// Story mode grants a fixed 1000 coins on a win and nothing on a loss.
				int rewardQuantity = 1000;
				matchRewardManager.ProvisionMatchReward(rewardQuantity);
				EventQueueSystem.Instance.Enqueue(delegate
				{
					matchRewardManager.Show(rewardQuantity, isWin && AdManager.Instance.HasCachedAd(AdType.RewardedVideo), EventQueueSystem.Instance.End);
				}, false);
				EventQueueSystem.Instance.Enqueue(delegate
				{
					CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);
				}, true);
			}
		}

		// Share button and interactivity come last, after any ad and reward steps queued above.
		EventQueueSystem.Instance.Enqueue(resultBoard.ShowShareButton, true);
		
		EventQueueSystem.Instance.Enqueue(delegate
		{
			resultBoard.SetInteractable(true);
		}, true);
	}

	private void LockStage()
	{
		isStageLocked = true;
		// Locking also switches off the command translator, so input stops at the source as well
		// as in HandleGameCommand.
		gameCommandTranslator.InputEnabled = false;
	}

	private void UnlockStage()
	{
		isStageLocked = false;
		gameCommandTranslator.InputEnabled = true;
	}

	private bool IsPauseOwner(string name)
	{
		// Substring test on the top entry, unlike the exact Equals in HandleGameCommand and
		// Resume; false when nothing is paused.
		return pauseStack.Count > 0 ? pauseStack[pauseStack.Count - 1].Contains(name) : false;
	}

	private string PauseOwner
	{
		get
		{
			// Empty string when no pause is active; Update stores it as lastInputPauseOwner.
			return pauseStack.Count > 0 ? pauseStack[pauseStack.Count - 1] : string.Empty;
		}
	}

	private void Pause(string callerName)
	{
		// An owner is pushed only once; if it is already somewhere in the stack it is not moved to
		// the top.
		if (!pauseStack.Contains(callerName))
		{
			pauseStack.Add(callerName);
		}

		if (pauseStack.Count > 0)
		{
			Time.timeScale = 0.0f;
			gameCameraManager.IsTimeStop = true;

			// Time and camera stop for every pause, but input stays enabled for the runtime's own
			// pauses so it can still receive commands.
			if (callerName != runtime.name)
				gameCommandTranslator.InputEnabled = false;
		}
	}

	private void Resume(string callerName)
	{
		if (pauseStack.Count == 0)
			return;
        
		var index = pauseStack.Count - 1;
		var owner = pauseStack[index];

		// Only the top owner can pop; a resume from an owner lower in the stack changes nothing.
		if (owner.Equals(callerName))
		{
			pauseStack.RemoveAt(index);
		}

		// Time, camera and input come back only when the last owner has resumed.
		if (pauseStack.Count == 0)
		{
			Time.timeScale = 1.0f;
			gameCameraManager.IsTimeStop = false;
			gameCommandTranslator.InputEnabled = true;
		}
	}

	private void PauseInternal()
	{
		Pause(name);
	}
	
	private void ResumeInternal()
	{
		Resume(name);
	}

	private bool IsGamePaused
	{
		get
		{
			if (pauseStack.Count > 0)
				return true;
			else
				return false;
		}
	}
	
	private void OnCollision(object sender, BallCollisionEventArgs e)
	{
		if (isStageLocked || IsGamePaused)
			return;
		
		runtime.OnCollision(e);
	}

	private void ExecuteMethodAfterDelay(System.Action method, float delay)
	{
		StartCoroutine(DoExecuteMethodAfterDelay(method, delay));
	}

	private void ExecuteMethodAfterNextFrame(System.Action method)
	{
		StartCoroutine(DoExecuteMethodAfterNextFrame(method));
	}

	private IEnumerator DoExecuteMethodAfterDelay(System.Action method, float delay)
	{
		float startTime = Time.time;
		// Polls each frame against scaled Time.time, so with timeScale 0 the delay never elapses
		// until the game resumes.
		while (Time.time - startTime < delay)
		{
			// Wait for delay
			yield return null;
		}

		method();
	}

	private IEnumerator DoExecuteMethodAfterNextFrame(System.Action method)
	{
		// Used by Start so StartGame runs at the end of a frame, after InitGame.
		yield return new WaitForEndOfFrame();

		method();
	}

	private void ShowAd(AdType type, System.Action onDismissCallback, float delay = 0f)
	{
		// If the interstitial is shown, both counters reset to 0; in every other case the dismiss
		// callback runs at once when it is not null.
		if (adWinCounter >= AD_WIN_SHOW_COUNT || adLoseCounter >= AD_LOSE_SHOW_COUNT)
		{
			if(AdManager.Instance.ShowInterstitial(onDismissCallback, delay))
			{
				adWinCounter = 0;
				adLoseCounter = 0;
			}
			else if (onDismissCallback != null)
			{
				onDismissCallback();
			}
		}
		else if (onDismissCallback != null)
		{
			onDismissCallback();
		}
	}

	private int ComputeRewardCoinCount(int matchCount)
	{
		// With matchCount 3 this gives 500 + 2 × 500 = 1500; PostEndGame calls the two-argument
		// overload, not this one.
		return (BASE_COINS_PER_MATCH + ((matchCount - 1) * ADDITIONAL_COINS_PER_MATCH));
	}
	#endregion

	#region INGAME

	public void OnTapPause()
	{
		// Pushes this component's owner name; the menu opens only if that entry is now on top, so
		// an earlier owner still on the stack blocks it.
		PauseInternal();
		if (IsPauseOwner(name))
		{
			BackNavigation.Instance.RemoveEvent();
			// The back button now resumes instead of pausing.
			BackNavigation.Instance.RegisterEvent(OnTapResume);
			inGameUIManager.GetPauseMenu().TransitionIn(OnTapResume, OnTapGoToMainMenu, null);
			inGameUIManager.GetResumeCountdownHandler().Hide();
		}
	}

	public void OnTapResume()
	{
		if (!IsGamePaused)
			return;

		BackNavigation.Instance.RemoveEvent();
		BackNavigation.Instance.RegisterEvent(OnTapPause);
		inGameUIManager.GetPauseMenu().TransitionOut();
		// Resume is delayed: the countdown calls ResumeInternal when it ends, which pops this
		// component's pause.
		inGameUIManager.GetResumeCountdownHandler().Show(ResumeInternal);
	}

	public void OnTapTutorial()
	{
		PauseInternal();
		// Same ownership check as OnTapPause; the tutorial page then resumes through the same
		// countdown.
		if (IsPauseOwner(name))
		{
			inGameUIManager.GetStaticTutorialPage().Show(OnTapDismissTutorial);
			inGameUIManager.GetResumeCountdownHandler().Hide();
		}
	}

	public void OnTapDismissTutorial()
	{
		if (!IsGamePaused)
			return;

		inGameUIManager.GetStaticTutorialPage().Hide();
		inGameUIManager.GetResumeCountdownHandler().Show(ResumeInternal);
	}
	

	public void OnTapGoToMainMenu()
	{
		var msgEvent = MessageBox.ShowMessageYesNo(inGameUIManager.Canvas, "Confirm Quit", "Are you sure you want to quit the game?", OnTapConfirmAbort, OnTapCancelAbort);
		// Back while the box is open cancels the quit; OnTapCancelAbort calls RemoveEvent to pair
		// with this registration.
		BackNavigation.Instance.RegisterEvent(delegate { OnTapCancelAbort(msgEvent); });
	}

	private void OnTapConfirmAbort(MessageEvent e)
	{
		// Ends session statistics without a winner, then loads the StoryMode scene for story games
		// and MainMenu otherwise.
		runtime.AbortGame();
		BackNavigation.Instance.RemoveEvent();
		GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TOUCH_TO_PLAY;

		string levelName = "MainMenu";
		if (GameDataManager.Instance.GameData.GamePlayMode == GamePlayMode.STORYMODE)
		{
			levelName = "StoryMode";
		}

		LoadingManager.Instance.LoadLevel(levelName);
	}

	private void OnTapCancelAbort(MessageEvent e)
	{
		MessageBox.Close(e);
		BackNavigation.Instance.RemoveEvent();
	}

	private int ComputeRewardCoinCount(bool isWin, int matchCount)
	{
		// Win: 500 + (n − 1) × 250; loss: 100 + (n − 1) × 25. E.g. n = 1 gives 500 or 100.
		return isWin ? BASE_COINS_PER_MATCH + (matchCount - 1) * 250 : 100 + (matchCount - 1) * 25;
	}

	private bool isInSuspension;
	private string lastInputPauseOwner;

	private int ComputeLeaderboardRankScore(int winMargin)
	{
		return BASE_LEADERBOARD_SCORE + Mathf.Max(0, winMargin);
	}

	/// <summary>
	/// Loss 0; win 1; win with at least one perfect match 2; every won match perfect 3. E.g. won 3,
	/// perfect 1 gives 2; won 2, perfect 2 gives 3.
	/// </summary>
	private int ComputeStoryModeRating(bool isWin, int wonMatches, int perfectMatches)
	{
		int ret = 0;

		if (isWin)
		{
			ret += 1;
			if (perfectMatches > 0)
			{
				ret += 1;
				if (perfectMatches == wonMatches)
				{
					ret += 1;
				}
			}
		}

		return ret;
	}

	private void OnApplicationPause(bool state)
	{
		// Unity passes true on suspend and false on return; coming back from suspension before the
		// game ends opens the pause menu.
		if (!state && isInSuspension && !hasGameEnded)
		{
			OnTapPause();
		}
		isInSuspension = state;
	}
	#endregion
}

/// <summary>
/// Parent class for the game runtime, which is responsible for the core game
/// logic of a single game session. As in the base class, this class does a bunch
/// of calls to methods that should be implemented in child classes.
/// </summary>
/// <seealso cref="StandardRuntime"/>
public abstract class GameRuntime
{
	// CALLBACKS ===============================================================
	private PlayerCallback onEndRound;
	/// <summary>
	/// Multicast delegates: Register adds with += and Deregister removes with -=.
	/// </summary>
	private PlayerCallback onEndMatch;
	private EndGameCallback onEndGame;
	private VoidCallback onStartRound;
	private VoidCallback onStartMatch;
	private StringCallback onPause;
	private StringCallback onResume;
	// =========================================================================

	private bool init;

	// UI GROUPS
	protected GameObject UIContainer;

	// CACHE
	protected List<GameCommand> gameCommandQueue;
	protected BallCollisionEventArgs ballCollisionData;

	// INGAME REFERENCES
	protected CharacterManager		characterManager;
	protected AnimationManager		animationManager;
	protected BallController		ballController;
	protected Grid					grid;
	protected Indicator				indicator;
	protected GameCameraManager		gameCameraManager;
	protected InGameUIManager		inGameUIManager;
	protected EffectManager			effectManager;
	protected TeamOpponentAI		teamOpponentAI;
	protected CharacterActionDataCollection characterActionDataCollection;

	// SESSION WIDE VARIABLE
	protected readonly GameSessionStatistics gameStatistics;

	// INTERNAL REQUIREMENTS ===================================================
	protected abstract void InitGUI();
	/// <summary>
	/// Abstract hooks that each public entry point below calls after its own bookkeeping; Init
	/// calls InitInternal before InitGUI.
	/// </summary>
	protected abstract void InitInternal();
	protected abstract void ProcessInternal();
	protected abstract void HandleGameCommandInternal(GameCommand gameCommand);
	protected abstract void StartGameInternal();
	protected abstract void StartMatchInternal();
	protected abstract IEnumerable StartRoundInternal();
	protected abstract void EndRoundInternal(PlayerSlot winner);
	protected abstract void EndMatchInternal(PlayerSlot winner);
	protected abstract void EndGameInternal(PlayerSlot winner);
	protected abstract void OnCollisionInternal(BallCollisionEventArgs e);
	// =========================================================================
	public string name = "GameRuntime";
	protected string ID = string.Empty;
	protected GameRuntime(string ID = "")
	{
		this.ID = ID;
		// Queue and statistics are created here, so they exist before Init and before the first
		// Process.
		this.gameCommandQueue = new List<GameCommand>();
		this.gameStatistics = new GameSessionStatistics();
	}

	public virtual void OnAnyInput()
	{

	}

	public virtual void LateStartRound()
	{

	}

	public virtual void PostStartRound()
	{

	}

	public void OnCollision(BallCollisionEventArgs e)
	{
		// Only stored here; the next Process handles it and then clears it.
		this.ballCollisionData = e;
	}

	/**
	 * Counts an action occurence.
	 */
	protected void LogAction(string actionName)
	{
		this.gameStatistics.IncrementActionCount(actionName);
	}
	
	bool isPaused;
	protected bool IsPaused
	{
		get { return isPaused; }
	}

	#region CALLBACK INVOCATION
	protected void InvokeStartRound()
	{
		if (onStartRound != null)
			onStartRound();
    }

	protected void InvokeEndRound(PlayerSlot winner)
	{
        this.gameStatistics.EndRound(winner);

        if (onEndRound != null)
        {
            onEndRound(winner);
        }
    }

	protected void InvokeStartMatch()
	{
		if (onStartMatch != null)
			onStartMatch();
    }

	protected void InvokeEndMatch(PlayerSlot winner)
	{
        this.gameStatistics.EndMatch(winner);

        if (onEndMatch != null)
        {
            onEndMatch(winner);
        }
    }

	protected void InvokeEndGame(PlayerSlot winner, int winMargin, int wonMatches, int perfectMatches)
	{
        this.gameStatistics.EndSession(winner);
        // The PostEndGame hook runs after statistics close the session and before listeners get
        // the result.
        PostEndGame();

        if (onEndGame != null)
        {
            onEndGame(winner, winMargin, wonMatches, perfectMatches);
        }
	}

	protected void InvokePause()
	{
		if (onPause != null)
		{
			// isPaused changes only when a listener is registered, keeping it in step with the
			// pause stack held by the listener.
			isPaused = true;
			onPause(name);
		}
	}

	protected void InvokeResume()
	{
		if (onResume != null)
		{
			isPaused = false;
			onResume(name);
		}
	}
	#endregion

	#region CACHE MANAGEMENT
	protected void DisposeGameCommands()
	{
		this.gameCommandQueue.Clear();
    }

	protected void DisposeCollisionData()
	{
		this.ballCollisionData = null;
    }
	#endregion

	// EVENTS ==================================================================
	protected virtual void PostEndGame()
	{

	}
	// =========================================================================

	#region CALLBACK REGISTRATION
	public void RegisterOnEndRoundCallback(PlayerCallback callback)
	{
		onEndRound += callback;
	}

	public void DeregisterOnEndRoundCallback(PlayerCallback callback)
	{
		onEndRound -= callback;
	}

	public void RegisterOnEndMatchCallback(PlayerCallback callback)
	{
		onEndMatch += callback;
	}

	public void DeregisterOnEndMatchCallback(PlayerCallback callback)
	{
		onEndMatch -= callback;
	}

	public void RegisterOnEndGameCallback(EndGameCallback callback)
	{
		onEndGame += callback;
	}

	public void DeregisterOnEndGameCallback(EndGameCallback callback)
	{
		onEndGame -= callback;
	}

	public void RegisterOnStartRoundCallback(VoidCallback callback)
	{
		onStartRound += callback;
	}

	public void DeregisterOnStartRoundCallback(VoidCallback callback)
	{
		onStartRound -= callback;
	}

	public void RegisterOnStartMatchCallback(VoidCallback callback)
	{
		onStartMatch += callback;
	}

	public void DeregisterOnStartMatchCallback(VoidCallback callback)
	{
		onStartMatch -= callback;
	}

	public void RegisterOnPauseCallback(StringCallback callback)
	{
		onPause += callback;
	}

	public void DeregisterOnPauseCallback(StringCallback callback)
	{
		onPause -= callback;
	}

	public void RegisterOnResumeCallback(StringCallback callback)
	{
		onResume += callback;
	}

	public void DeregisterOnResumeCallback(StringCallback callback)
	{
		onResume -= callback;
	}
	#endregion CALLBACK REGISTRATION

	public void Init(CharacterManager characterManager, AnimationManager animationManager, BallController ballController, Grid grid, Indicator indicator, GameCameraManager gameCameraManager, InGameUIManager inGameUIManager, EffectManager effectManager, TeamOpponentAI teamOpponentAI, CharacterActionDataCollection characterActionDataCollection)
	{
		// Only the first call takes effect, so managers and the UI container are created once.
		if (init)
			return;

		this.UIContainer       = new GameObject("_UIContainer");
		this.characterManager  = characterManager;
		this.animationManager  = animationManager;
		this.ballController    = ballController;
		this.grid              = grid;
		this.indicator         = indicator;
		this.gameCameraManager = gameCameraManager;
		this.inGameUIManager   = inGameUIManager;
		this.effectManager     = effectManager;
		this.teamOpponentAI    = teamOpponentAI;
		this.characterActionDataCollection = characterActionDataCollection;

		InitInternal();
		InitGUI();

		init = true;
	}

	public void HandleGameCommand(GameCommand gameCommand)
	{
		HandleGameCommandInternal(gameCommand);
    }

	public void Process()
	{
		gameStatistics.Update();

		// A pending collision replaces normal processing for that frame; either way, queued
		// commands and collision data are cleared afterwards.
		if (ballCollisionData != null)
		{
			OnCollisionInternal(ballCollisionData);
		}
		else
		{
			ProcessInternal();
		}

        ClearCache();
    }

	public void StartGame()
	{
		gameStatistics.StartSession();
		StartGameInternal();
		// Raising start-match here is what lets GameCore's callback continue the chain into
		// StartMatch and then StartRound.
		InvokeStartMatch();
	}

	public void StartMatch()
	{
		gameStatistics.StartMatch();
		StartMatchInternal();
		InvokeStartRound();
	}

	public IEnumerator StartRound()
	{
		this.gameStatistics.StartRound();
		// Clears data left from the previous round, then yields each step of StartRoundInternal so
		// the caller can run it as a coroutine.
		ClearCache();
		foreach (var mem in StartRoundInternal())
			yield return mem;
	}

	public void AbortGame()
	{
		// Closes the session without a winner, unlike InvokeEndGame.
		this.gameStatistics.EndSession();
	}

	private void ClearCache()
	{
		DisposeGameCommands();
        DisposeCollisionData();
	}

	public static GameRuntime CreateStandardRuntime()
	{
		// Created with an empty ID.
		return new StandardRuntime(string.Empty);
	}

	public void SwitchCamera(GameCameraManager gameCameraManager)
	{
		// Replaces the camera manager used by later runtime calls.
		this.gameCameraManager = gameCameraManager;
	}
}
