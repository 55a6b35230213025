/*
 * Runs the story-mode map scene. Start loads the databases and initializes the progress
 * controller. If the controller says a team is needed, team creation opens before the intro
 * sequence, and cancelling it returns to the main menu. OnRewardComputed adds the intro's rewards
 * to coins and skill points, and button taps are ignored until OnIntroSequenceComplete clears
 * isPendingInitializationCompletion. Choosing a level writes the match setup into the shared
 * GameData and loads GameScene; the back and reset buttons ask for confirmation through yes/no
 * message boxes tied to the back-navigation stack. Update counts down the trial time of the
 * selected ball effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;
using Lion;
using System;

public class StoryModeManager : MonoBehaviour {
	[SerializeField] PlayerProgressController playerProgressController;
	[SerializeField] StoryMenu customizationMenu;
	[SerializeField] UISystemController mapUIController;
	[SerializeField] GameObject skillButtonNotification;
	[SerializeField] Image ballEffectButtonSprite;
	[SerializeField] FormattedTimer ballEffectTimer;
	[SerializeField] MapResetButton resetButton;
	
	[SerializeField] TeamCustomizeManager teamCustomizeManager;
	[SerializeField] DatabaseManager databaseManager;
	
	/// <summary>
	/// Blocks every tap handler until the intro sequence reports that it has finished.
	/// </summary>
	bool isPendingInitializationCompletion = true;

	GameProgress progress;
	/// <summary>
	/// Cleared at the start of each intro sequence.
	/// </summary>
	Queue<int> coinsHistory;
	DateTime ballEffectEndTime;
	/// <summary>
	/// Makes the sprite refresh happen only once each time the timer is started, when the trial
	/// time runs out.
	/// </summary>
	bool isPendingBallEffectEnd;

	/// <summary>
	/// Only a true result from team creation continues. That path logs the chosen flag and the
	/// first three character ids, so the team must hold at least three characters.
	/// </summary>
	private void Start() {
		Init();
		if(IsCustomizationNeeded) {
			ShowTeamCustomizationMenu(result => {
				if(result) {
					TeamData team = teamCustomizeManager.Team;
					StatisticsManager.Instance.LogCharacterCustomizationStoryEvent(team.TeamFlagID, team.CharactersID[0], team.CharactersID[1], team.CharactersID[2]);

					DoIntroSequence(OnRewardComputed, OnRewardClaimed, OnIntroSequenceComplete);
				}else {
					ExitToMainMenu();
				}
			});
		}else {
			DoIntroSequence(OnRewardComputed, OnRewardClaimed, OnIntroSequenceComplete);
		}
	}

	private void Update() {
		// Time left on the ball effect trial. At or below zero the timer is hidden; otherwise it
		// shows the remaining time every frame.
		TimeSpan timeSpan = ballEffectEndTime - DateTime.Now;
		if(timeSpan <= TimeSpan.Zero) {
			ballEffectTimer.SetActive(false);
			if(isPendingBallEffectEnd) {
				InvalidateBallEffectSprite();
				isPendingBallEffectEnd = false;
			}
		}else {
			ballEffectTimer.SetActive(true);
			ballEffectTimer.Invalidate(timeSpan);
		}
	}

	/// <summary>
	/// The databases are loaded before the progress controller receives the team and stadium
	/// databases. OnPlay is passed to the controller as the callback that starts a level.
	/// </summary>
	private void Init() {
		Singleton<GameFramework>.Instance.ApplyGameConfig();
		progress = Singleton<GameDataManager>.Instance.GameProgress;
		coinsHistory = new Queue<int>();
		// A temporary end time; InvalidateBallEffectTimer below replaces it with now plus the
		// item's remaining trial time.
		ballEffectEndTime = DateTime.Now;

		databaseManager.LoadDatabase(DatabaseType.TeamDatabase);
		databaseManager.LoadDatabase(DatabaseType.StadiumDatabase);
		databaseManager.LoadDatabase(DatabaseType.EffectDatabase);

		playerProgressController.Init(
			databaseManager.TeamDatabase,
			databaseManager.StadiumDatabase,
	 		OnPlay
		);

		InvalidateSkillNotification();
		InvalidateBallEffectSprite();
		InvalidateBallEffectTimer();
		InvalidateResetButton();

		Singleton<AchievementSystem>.Instance.StoryModeUnlock(progress.ClearStoryModeCount);

		GameAudio.Instance.LoadResources();
        GameAudio.Instance.Play(BGM.StoryMode, index: "InGame");

	}

	/// <summary>
	/// Registers the back button before the controller's intro runs, but OnTapBackButton ignores
	/// presses until the sequence completes.
	/// </summary>
	private void DoIntroSequence(Action<List<StoryRewardData>, StoryRewardData> onRewardComputedCallback, Action onRewardClaimedCallback, Action onCompleteCallback) {
		coinsHistory.Clear();

		RegisterBackButton();

		playerProgressController.DoIntroSequence(onRewardComputedCallback, onRewardClaimedCallback, onCompleteCallback);
	}

	/// <summary>
	/// Refreshes the coin count, then applies each reward. Skill points are added to the remaining
	/// points and clear SeenSkillPoint so the notification reappears; coins are added to the coin
	/// total; other reward types are ignored. The optional extra reward follows the same rules.
	/// </summary>
	private void OnRewardComputed(List<StoryRewardData> rewardData, StoryRewardData extraRewardData) {
		Singleton<RewardSystem>.Instance.InvalidateCoinsCount();

		foreach (StoryRewardData item in rewardData) {
			switch (item.type) {
				case StoryRewardType.SkillPoint: {
					progress.SeenSkillPoint = false;
					teamCustomizeManager.SetRemainingSkillPoints(teamCustomizeManager.RemainingSkillPoints + item.amount);
					InvalidateSkillNotification();
					break;
				}
				case StoryRewardType.Coin: {
					Singleton<RewardSystem>.Instance.AddCoins(item.amount);
					break;
				}
			}
		}
		
		if (extraRewardData != null) { 
			if (extraRewardData.type == StoryRewardType.Coin) {
				Singleton<RewardSystem>.Instance.AddCoins(extraRewardData.amount);
			} else if (extraRewardData.type == StoryRewardType.SkillPoint) {
				progress.SeenSkillPoint = false;
				teamCustomizeManager.SetRemainingSkillPoints(teamCustomizeManager.RemainingSkillPoints + extraRewardData.amount);
				InvalidateSkillNotification();
			}
		}
	}

	private void OnRewardClaimed() {
		
	}

	private void OnIntroSequenceComplete() {
		isPendingInitializationCompletion = false;
	}

	/// <summary>
	/// Clears the back-navigation stack and its delegates, so handlers registered in this scene do
	/// not carry over into GameScene.
	/// </summary>
	private void OnPlay(LevelData levelData) {
		Singleton<GameDataManager>.Instance.GameData.StoryModeID                    = levelData.id;
		Singleton<GameDataManager>.Instance.GameData.Team1                          = teamCustomizeManager.Team;
		Singleton<GameDataManager>.Instance.GameData.Team2                          = levelData.teamData;
		Singleton<GameDataManager>.Instance.GameData.EffectPackage1                 = teamCustomizeManager.BallEffect;
		Singleton<GameDataManager>.Instance.GameData.EffectPackage2                 = databaseManager.EffectDatabase.GetPackage(levelData.teamData.EffectID);
		Singleton<GameDataManager>.Instance.GameData.Stadium                        = levelData.stadiumData;
		Singleton<GameDataManager>.Instance.GameData.GameRoundMode                  = Singleton<GameDataManager>.Instance.GameData.DefaultGameRoundMode;
		Singleton<GameDataManager>.Instance.GameData.GamePlayMode                   = GamePlayMode.STORYMODE;
		Singleton<BackNavigation>.Instance.Clear();
		Singleton<BackNavigation>.Instance.ClearDelegate();
		Singleton<LoadingManager>.Instance.LoadLevel("GameScene");
	}

	private void ExitToMainMenu() {
		Singleton<LoadingManager>.Instance.LoadLevel("MainMenu");
	}

	private void RegisterBackButton() {
		Singleton<BackNavigation>.Instance.RegisterEvent(OnTapBackButton);
	}

	private void OnReturnFromBallEffectMenu() {
		InvalidateBallEffectSprite();
		InvalidateBallEffectTimer();
	}

	private void InvalidateSkillNotification() {
		// The notification shows only while there are skill points and they have not yet been
		// seen.
		skillButtonNotification.SetActive(!progress.SeenSkillPoint && progress.SkillPoints > 0);
	}

	private void InvalidateBallEffectSprite() {
		ballEffectButtonSprite.sprite = teamCustomizeManager.BallEffectItem.ItemPreview;
	}

	/// <summary>
	/// If the remaining time is zero, the next Update hides the timer and refreshes the sprite
	/// once.
	/// </summary>
	private void InvalidateBallEffectTimer() {
		TimeSpan timeSpan = teamCustomizeManager.BallEffectItem.TryOutRemaining;
		ballEffectEndTime = DateTime.Now.Add(timeSpan);
		isPendingBallEffectEnd = true;
	}

	private void InvalidateResetButton() {
		resetButton.Invalidate(progress.ClearStoryMode);
	}

	// from here is team customization related script
	private bool IsCustomizationNeeded {
		get {
			return playerProgressController.IsCustomizationNeeded;
		}
	}

	/// <summary>
	/// isNewGame stays true until story mode has been cleared once. On success, the cleared flag is
	/// reset, progress is saved and the controller is told customization is no longer needed. The
	/// callback gets the result either way.
	/// </summary>
	private void ShowTeamCustomizationMenu(Action<bool> callback) {
		bool isNewGame = !progress.ClearStoryMode;
		customizationMenu.OpenCreateCharacter(isNewGame, (bool result) => {
			if (result) {
				progress.ClearStoryMode = false;
				InvalidateResetButton();
				Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
				playerProgressController.DisableCustomizationNeed();
			}

			if (callback != null) {
				callback(result);
			}
		});
	}

	/// <summary>
	/// A first playthrough resets customization fully. After a clear, NextGameResetCustomization is
	/// used instead, and the skill notification is switched back on if points remain. Either way,
	/// story progress, region, event and last unlocked event go back to zero and are saved.
	/// </summary>
	private void ResetProgress() {
		bool isNewGame = !progress.ClearStoryMode;
		if (isNewGame) {
			Debug.Log("new game");
			teamCustomizeManager.ResetCustomization();
		} else {
			Debug.Log("new game plus");
			teamCustomizeManager.NextGameResetCustomization();
			if (progress.SkillPoints > 0) {
				progress.SeenSkillPoint = false;
			}
		}

		StatisticsManager.Instance.LogResetStoryEvent(isNewGame);

		progress.StoryProgress = new List<int>();
		progress.CurrentStayRegion = 0;
		progress.CurrentStayEvent = 0;
		progress.LastUnlockedEvent = 0;
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
		Singleton<BackNavigation>.Instance.Clear();
	}

	/// <summary>
	/// True unless some member id is null or empty; an empty member array counts as a customized
	/// team.
	/// </summary>
	private bool HasCustomisedTeam {
		get {
			bool hasCustomisedTeam = true;
			string[] teamMembersProgress = progress.CustomizeTeamMembers;
			foreach (string characterId in teamMembersProgress) {
				if (string.IsNullOrEmpty(characterId)) {
					hasCustomisedTeam = false;
					break;
				}
			}

			return hasCustomisedTeam;
		}
	}

	#region Callbacks
	/// <summary>
	/// While the dialog is open, removes its own back registration and registers a back handler
	/// that dismisses the dialog. No or back registers OnTapBackButton again; Yes removes the
	/// dialog's handler and leaves for the main menu.
	/// </summary>
	public void OnTapBackButton() {
		if (isPendingInitializationCompletion) {
			return;
		}

		Singleton<BackNavigation>.Instance.RemoveEvent();
		MessageEvent messageBox = MessageBox.ShowMessageYesNo(ballEffectButtonSprite.canvas, "Confirm Exit", "Are you sure want to exit to the main menu?",
															  (MessageEvent e_yes) => {
																MessageBox.Close(e_yes);
				Singleton<BackNavigation>.Instance.RemoveEvent();
				ExitToMainMenu();
			}, (MessageEvent e_no) => {
				MessageBox.Close(e_no);
				Singleton<BackNavigation>.Instance.RemoveEvent();
				RegisterBackButton();
			});

		Singleton<BackNavigation>.Instance.RegisterEvent(() => {
			MessageBox.Close(messageBox);
			Singleton<BackNavigation>.Instance.RemoveEvent();
			RegisterBackButton();
		});
	}

	/// <summary>
	/// Requires a fully customized team. Skill points are marked as seen and saved, which hides the
	/// notification, before the stats menu opens.
	/// </summary>
	public void OnTapSkillsButton() {
		if (isPendingInitializationCompletion) {
			return;
		}
		if (!HasCustomisedTeam) {
			return;
		}

		progress.SeenSkillPoint = true;
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
		InvalidateSkillNotification();
		customizationMenu.OpenStats();
	}

	public void OnTapBallEffectButton() {
		if (isPendingInitializationCompletion) {
			return;
		}

		customizationMenu.OpenEffect(OnReturnFromBallEffectMenu);
	}

	/// <summary>
	/// Players who have cleared story mode see a message saying their skill points are kept. Yes
	/// resets progress and reloads the StoryMode scene; No or back only closes the box and removes
	/// its back handler.
	/// </summary>
	public void OnTapResetButton() {
		if (isPendingInitializationCompletion) {
			return;
		}

		string message = "Are you sure want to reset the game?";
		if (progress.ClearStoryMode) {
			message = "Your Skill Points will remain if you wish to restart the Story Mode again. Are you sure you want to restart Story Mode?";
		}
		MessageEvent messageBox = MessageBox.ShowMessageYesNo(ballEffectButtonSprite.canvas, "Warning", message,
															  (MessageEvent e_yes) => {
																Singleton<BackNavigation>.Instance.RemoveEvent();
				ResetProgress();
				Singleton<LoadingManager>.Instance.LoadLevel("StoryMode");
			}, (MessageEvent e_no) => {
				MessageBox.Close(e_no);
				Singleton<BackNavigation>.Instance.RemoveEvent();
			});

		Singleton<BackNavigation>.Instance.RegisterEvent(() => {
			MessageBox.Close(messageBox);
			Singleton<BackNavigation>.Instance.RemoveEvent();
		});
	}
	#endregion
}
