/*
 * Loads a scene by way of an intermediate LoadingScene. LoadLevel ignores calls while a load is
 * running, logs the screen and starts DoLoadLevel. DoLoadLevel clears back navigation, waits out
 * the delay, switches to LoadingScene, then loads the target asynchronously with activation held
 * back. Once the load is ready, any cloud push has started and at least MIN_WAITING_TIME has
 * passed, the curtain fades out. The scene activates after the fade plus one second, and
 * isLoadingLevel is cleared at that point.
 */
using System.Collections;
using Galretix.Framework.Util;
using UnityEngine;

public class LoadingManager : Singleton<LoadingManager>
{
	private const float MIN_WAITING_TIME = 1.0f;
	
	private const bool SHOULD_WAIT_FOR_SAVE_RESULT = false;

	private AsyncOperation async;
	
	private bool isLoadingLevel;
	
	private string previousLevel = string.Empty;
	
	public string PreviousLevel
	{
		get
		{
			return previousLevel;
		}
	}
	
	public void LoadLevel (string name, float delay = 0.0f)
	{
		if (isLoadingLevel)
		{
			Debug.Log("[LoadingManager] Already loading another level!");
		}
		else
		{
			if (name == "GameScene" || name == "MainMenu") {
				if (Application.loadedLevelName != "LocalAnalyticsScene") {
					StatisticsManager.Instance.SaveCurrentSessionToLocal(fromDisk : true);
				}
			}
			
			previousLevel = Application.loadedLevelName;
			
			StatisticsManager.Instance.LogScreen(name);
			this.StartCoroutine(DoLoadLevel(name, delay));
		}
	}

	private IEnumerator DoLoadLevel (string name, float delay)
	{
		isLoadingLevel = true;
		
		BackNavigation.Instance.Clear();
		BackNavigation.Instance.ClearDelegate();
		
		CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);

		yield return new WaitForSeconds(delay);

		Application.LoadLevel("LoadingScene");
		
		// Application.LoadLevel takes effect on a later frame, so the code waits until
		// LoadingScene is active before starting the async load.
		while (Application.loadedLevelName != "LoadingScene")
		{
			yield return null;
		}
		
		float timeLimit = Time.realtimeSinceStartup + MIN_WAITING_TIME;
		
		async = Application.LoadLevelAsync(name);
		async.allowSceneActivation = false;
		
		// Both flags start true when cloud save is off, which skips the push. Otherwise the push
		// starts once, and isDone is set without waiting for its result.
		bool isSaving = GameDataManager.Instance.GameData.NoGPGS || GameDataManager.Instance.GameData.NoCloudSave;
		bool isDone = GameDataManager.Instance.GameData.NoGPGS || GameDataManager.Instance.GameData.NoCloudSave;
		do
		{
			yield return null;
			
			if (!isSaving)
			{
				isSaving = true;
				CloudSaveManager.Instance.PushToRemote(true, null);
				isDone = true;
			}
		}
		while (async.progress < 0.9f || !isDone);
		
		// With allowSceneActivation false, progress stops at 0.9, so that value marks the
		// ready-to-activate point.
		if (Time.realtimeSinceStartup < timeLimit)
		{
			yield return new WaitForSeconds(timeLimit - Time.realtimeSinceStartup);
		}
		
		DelayedActivateScene(MagicCurtain.Instance.FadeOut() + 1.0f);
	}

	private void DelayedActivateScene (float delay)
	{
		this.StartCoroutine(DoDelayedActivateScene(delay));
	}
	
	private IEnumerator DoDelayedActivateScene (float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if (async != null)
		{
			async.allowSceneActivation = true;
		}
		
		MagicCurtain.Instance.FadeIn();
		
		isLoadingLevel = false;
	}
}
