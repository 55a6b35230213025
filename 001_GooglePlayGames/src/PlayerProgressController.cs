/*
 * Drives the story-mode map between PlayerProgressModel, which holds level data and ratings, and
 * PlayerProgressView, which animates nodes, paths and dialogs. Init must run first, and it wires
 * the view's node-selection and region callbacks back into this class. DoIntroSequence pays out
 * coins and skill points for ratings gained since the last commit. It then commits them and
 * unlocks the farthest game level reached. A node tap sets a target, and a cursor (currentId) then
 * walks one level at a time toward it, stopping at each unrated level so that level's details can
 * be shown, paid for or played.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Galretix.Framework.Util;

public class PlayerProgressController : MonoBehaviour {
	// class variables

	const bool isVerbose = false;

	// class properties

	public PlayerProgressModel model;
	public PlayerProgressView view;

	// instance variables

	private int targetId;
	/// <summary>
	/// currentId is the walking cursor and targetId is the node the player last picked; Init starts
	/// both at the play head.
	/// </summary>
	private int currentId;
	private bool isInit;
    private GameProgress progress;
	private Action<LevelData> onPlayCallback;

    // instance properties

    public bool IsCustomizationNeeded {
        get {
            // Level 0's rating doubles as a customization flag: while it is zero, customization is
            // still needed, and DisableCustomizationNeed raises it.
            return model.GetCurrentLevelRating (0) <= 0;
        }
    }

    // public instance methods

    public void Init(TeamDatabase teamDatabase, StadiumDatabase stadiumDatabase, Action<LevelData> onPlayCallback) {
		// Repeated calls are ignored, so the callback and databases from the first call stay in
		// use.
		if (isInit) {
			return;
		}

		isInit = true;
		this.onPlayCallback = onPlayCallback;
		progress = Singleton<GameDataManager>.Instance.GameProgress;

        model.Init (teamDatabase, stadiumDatabase);
		view.Init (model.CurrentPlayHeadId, model.GetLevelData, model.GetCurrentLevelRating, 
			OnNodeSelected, OnRegionChanged);

		currentId = model.CurrentPlayHeadId;
		targetId = currentId;

		view.MarkAsActive (model.LastUnlockedLevelId);
	}

    public void DisableCustomizationNeed() {
        model.IncrementRating (0);
        // Committing right away keeps the level 0 bump out of GetProgressDifference, so the intro
        // sequence grants no reward for it.
        model.InvalidateCurrentProgress ();
    }

	public void DoIntroSequence (Action<List<StoryRewardData>, StoryRewardData> onRewardComputedCallback, Action onRewardClaimedCallback, 
		Action onCompleteCallback = null) {
		view.MarkAsActive (-1);

		// These are levels whose current rating is above the last committed rating; only game
		// levels among them yield rewards.
		var progress_dif = model.GetProgressDifference ();
		bool isFocusOnArea = false;

		for (var i = 0; i < progress_dif.Count; i++) {
			var id = progress_dif [i];
			var ld = model.GetLevelData (id);
			
			if (ld.type == LevelType.Story) {
				continue;
			}

			var rewards = new List<StoryRewardData> ();
			StoryRewardData extra_reward_data = null;

			var old = model.GetPreviousLevelRating (id);
			var current = model.GetCurrentLevelRating (id);

            // A previous rating of zero means the level was cleared for the first time, so the
            // one-time skill point and coin bonuses apply.
            if (old <= 0) {
                if (ld.skill_reward > 0) {
                    rewards.Add (new StoryRewardData {
				        type = StoryRewardType.SkillPoint,
				        amount = ld.skill_reward,
			        });
                }

                if(ld.extra_reward > 0) {
                    extra_reward_data = new StoryRewardData {
                        type = StoryRewardType.Coin,
                        amount = ld.extra_reward,
                    };
                }
            }

			// Each newly earned rating step adds one coin reward. Example: base_reward 10, old 1,
			// current 3 gives j=2 → 20 and j=3 → 40.
			for (var j = old + 1; j <= current; j++) { 
				var reward = ComputeReward (ld.base_reward, j);
				if (reward > 0) {
					rewards.Add (new StoryRewardData {
						type = StoryRewardType.Coin,
						amount = reward,
					});
				}
			}

			if (rewards.Count > 0) {
				if (onRewardComputedCallback != null) {
					onRewardComputedCallback (rewards, extra_reward_data);
				}

				// Only the first rewarded level gets the camera focus; later ones only show their
				// reward.
				if (!isFocusOnArea) {
					isFocusOnArea = true;

					view.MoveFocusTo (id, true);
				}

				// Delegate addition runs HideActiveDetails first and then the caller's claim
				// callback; a null claim callback leaves just HideActiveDetails.
				view.ShowReward (ld, current, old, rewards, view.HideActiveDetails + onRewardClaimedCallback);
			}

			if (extra_reward_data != null) {
				var title = "Region Completed";
				var description = string.Format ("Good job! Here's {0} Coins for you to enjoy.", extra_reward_data.amount);

				if (ld.isLast) {
					StatisticsManager.Instance.LogClearGameStoryEvent ();

					title = "Story Mode Completed";
					description = string.Format ("Congratulations! You have completed the Story Mode. Here's {0} Coins for you to enjoy. Your Skill Points will remain if you wish to play the Story Mode again. Thank you for playing!", extra_reward_data.amount);
				}

				view.ShowClearRegionMessageBox (title, description, InvalidateCoinBar);
			}
		}

		// This must follow the reward loop, because committing copies current ratings into
		// previous ones and empties the progress difference.
		model.InvalidateCurrentProgress ();

		var farthestUnlockedLevel = model.FarthestUnlockedLevel (LevelType.Game);
		Log ("farthestUnlockedLevel: " + farthestUnlockedLevel);
		var lastUnlockedLevel = model.LastUnlockedLevelId;

		// If the farthest game level differs from the saved one, a new level was reached: it is
		// unlocked with animation, and its id is saved only once the transition ends. Otherwise it
		// is unlocked instantly.
		if (farthestUnlockedLevel != lastUnlockedLevel) {
			Action OnTransitionCompleted = null;
			Action unlocked = () => {
				InvalidateLastUnlockedLevel (farthestUnlockedLevel);
			};

			view.MarkAsActive (-1);

			view.MoveFocusTo (farthestUnlockedLevel);
			view.Unlock (farthestUnlockedLevel, false, OnTransitionCompleted + unlocked);
		} else {
			view.Unlock (farthestUnlockedLevel, true);

			if (!isFocusOnArea) {
				// Returning from the game scene restores the region the player was viewing; any
				// other previous scene focuses the farthest unlocked level.
				if (Singleton<LoadingManager>.Instance.PreviousLevel != "GameScene") {
					view.MoveFocusTo (farthestUnlockedLevel, true);
				} else {
					view.MoveFocusToRegion (progress.CurrentStayRegion, true);
				}
			}
		}

		view.MarkAsActive (farthestUnlockedLevel);

		view.QueuedInvocation (onCompleteCallback);
	}

    // private instance methods

    int ComputeReward(int base_reward, int rating) {
        // Rating r pays base_reward × 2^(r−1), so with base 10, ratings 1, 2 and 3 give 10, 20 and
        // 40.
        return (int)Mathf.Pow(2f, rating - 1) * base_reward;
    }

    void InvalidateCoinBar() {
        int totalCoins = Singleton<RewardSystem>.Instance.RealCoinsCount;

        CoinUISystem.Instance.SetCoinValue (totalCoins);

        Debug.Log ("InvalidateCoinBar: " + totalCoins);
    }

    void InvalidateLastUnlockedLevel(int id) {
        model.LastUnlockedLevelId = id;

        Log ("InvalidateLastUnlockedLevel: " + id);
    }

	void OnNodeSelected(int id) {
		Log ("node selected: " + id);

		var target = model.GetLevelData (id);
		var current = model.GetLevelData (currentId);

		// Story nodes cannot be targets, so picking one does nothing.
		if (target.type == LevelType.Story) {
            return;
        }

        targetId = id;

		var targetRating = model.GetCurrentLevelRating (id);
		var currentRating = model.GetCurrentLevelRating (currentId);

		if (currentId != targetId) {
			view.MoveFocusTo (targetId);
		}

        // An unrated current level blocks moving forward, so the cursor stays put. A story level
        // is refocused and its details reopen through OnViewTransitionComplete. A game level goes
        // through MoveTowardsId with its own id, which takes no step and ends on the same
        // focus-or-reveal branch.
        if (currentRating == 0 && id > currentId) {
			if (current.type == LevelType.Story) {
				view.MoveFocusTo (currentId, false, OnViewTransitionComplete);
			}else {
				MoveTowardsId (currentId);
			}
		} else {
            MoveTowardsId (targetId);
        }
	}

    void MoveTowardsId(int id) {
        Log ("MoveTowardsId: " + id);

		// Steps one level at a time and recurses past rated levels, stopping at the target or at
		// the first unrated level. Example: going from 2 to 5 with level 3 rated and level 4
		// unrated, the cursor stops at 4.
		if (currentId < id) {
			currentId++;
		} else if (currentId > id) {
			currentId--;
		}

		var currentRating = model.GetCurrentLevelRating (currentId);

		if (currentId != id && currentRating > 0) {
			MoveTowardsId (id);
		} else {
			Log ("MoveFocusTo: " + currentId);

			Action OnTransitionCompleted = OnViewTransitionComplete;

			// Stopping beyond the play head reveals the new path segment. The delegates run in the
			// order added, so OnViewTransitionComplete runs before the play head is advanced and
			// saved.
			if (currentId > model.CurrentPlayHeadId) {
				OnTransitionCompleted += model.IncrementPlayHead;
				view.RevealPathTo (currentId, OnTransitionCompleted);
			}else {
				view.MoveFocusTo (currentId, false, OnTransitionCompleted);
			}
		}
    }

    void OnViewTransitionComplete() {
		Log ("OnViewTransitionComplete, Time.time: " + Time.time);

		var data = model.GetLevelData (currentId);
		var rating = model.GetCurrentLevelRating (currentId);

		// Decides what to show where the cursor stopped: unrated levels open their details, rated
		// levels on the way are walked past, and the target always shows its details.
		if (data.type == LevelType.Story) {
			if (rating == 0) {
				view.ShowEventDetails (data, OnTapNext);
			} else {
				MoveTowardsId (targetId);
			}
		} else {
			if (currentId != targetId) {
				if (rating == 0) {
					view.ShowLevelDetails (data, rating, OnTapNext);
				} else {
					MoveTowardsId (targetId);
				}
			} else {
				view.ShowLevelDetails (data, rating, OnTapNext);
			}
		}
	}

	void OnTapNext() {
		Log ("on tap next: " + currentId);

		var levelData = model.GetLevelData (currentId);

		if (levelData.type == LevelType.Story) {
			// Free stories pass straight through, and paid ones proceed only when DeductCoins
			// succeeds; the coin bar is refreshed only when coins were spent.
			if (levelData.cost <= 0 || Singleton<RewardSystem>.Instance.DeductCoins (levelData.cost)) {
				if (levelData.cost > 0) {
					CoinUISystem.Instance.SetCoinValue (Singleton<RewardSystem>.Instance.RealCoinsCount);
				}

				view.HideActiveDetails ();
				// Raising the rating marks the story as done, so later walks pass over it.
				model.IncrementRating (currentId);
				view.Unlock (currentId);

				MoveTowardsId (targetId);
			} else {
				var e = MessageBox.ShowMessageYesNo (view.Canvas, "Insufficient Coins", "Not enough coins. Get more coins?", 
					(e_yes) => ShowTokenShop (e_yes),
					(e_no) => CloseMessageBox (e_no));

				// Back navigation also closes the dialog; both dialog buttons remove this
				// registered event.
				Singleton<BackNavigation>.Instance.RegisterEvent (() => CloseMessageBox (e));
			}
		} else {
			view.HideActiveDetails ();

			if (onPlayCallback != null) {
				onPlayCallback (levelData);
			}
		}
	}

	void OnRegionChanged(int region) {
		// Saving only on a real change avoids a write for every repeated report of the same
		// region.
		if (progress.CurrentStayRegion != region) {
			Log ("region changed to: " + region);

			progress.CurrentStayRegion = region;
			Singleton<GameDataManager>.Instance.Save (GameDataType.GAME_PROGRESS);
		}
	}

    void ShowTokenShop(MessageEvent e) {
        Singleton<BackNavigation>.Instance.RemoveEvent ();
        GameAudio.Instance.Play (UISoundEffect.STADIUM_SCELECT, 0, "UISFX");

		CoinUISystem.Instance.ShowShop ();
		MessageBox.Close (e);
	}

	void CloseMessageBox(MessageEvent e) {
		Singleton<BackNavigation>.Instance.RemoveEvent ();
		GameAudio.Instance.Play (UISoundEffect.BACK_BUTTON, 0, "UISFX");

		MessageBox.Close (e);
	}
    
    void Log(object obj) {
        // isVerbose is a constant false, so these calls print nothing.
        if (isVerbose) {
            Debug.Log (obj);
        }
    }
}
