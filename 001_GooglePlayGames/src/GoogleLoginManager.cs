/*
 * Wraps Google Play Games sign-in for the game. Awake loads a persisted sign-out flag from
 * PlayerPrefs and, unless GameData.NoGPGS is set, configures and activates PlayGamesPlatform with
 * saved games enabled. Authenticate answers at once when sign-in is disabled, the device is
 * offline or the user is already signed in. Otherwise it runs the LoginFlow coroutine, which
 * reports the final IsAuthenticated value to the callback. The voluntary sign-out flag is written
 * on SignOut and cleared after a successful login, and other code reads it through
 * WasVoluntarySignOut.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Galretix.Framework.Util;

public class GoogleLoginManager : Singleton<GoogleLoginManager> {

    private bool isInit;

    private const string configPrefKey = "GoogleLoginSlot";

    /// <summary>
    /// Silent login is tried at most once per manager instance; later Authenticate calls go
    /// straight to the interactive prompt.
    /// </summary>
    private bool hasAttemptedSilentLogin;

    [System.Serializable]
    private class LoginBehaviourData
    {
        public bool isVoluntarySignOut;
    }

    /// <summary>
    /// Stored as a serialized string under configPrefKey; Save writes it after each change.
    /// </summary>
    private LoginBehaviourData behaviourData;

    public void Authenticate(System.Action<bool> callback)
    {
        Debug.Log("Application.internetReachability: " + Application.internetReachability);
        if (GameDataManager.Instance.GameData.NoGPGS || Application.internetReachability == NetworkReachability.NotReachable)
        {
            if(callback != null)
            {
                callback(false);
            }
            return;
        }

        if(IsAuthenticated)
        {
            if (callback != null)
            {
                callback(true);
            }
            return;
        }

        StartCoroutine(LoginFlow(callback));
	}

    #region Public Properties
    public ILocalUser ActiveLocalUser { get { return Social.Active.localUser; } }

    public bool IsAuthenticated
    {
        get { return Social.localUser.authenticated && Application.internetReachability != NetworkReachability.NotReachable; }
    }

    /// <summary>
    /// Passing true marks the sign-out as the player's choice; the flag stays set until the next
    /// successful login clears it.
    /// </summary>
    public void SignOut(bool isVoluntary = false)
    {
        behaviourData.isVoluntarySignOut = isVoluntary;
        Save();
        PlayGamesPlatform.Instance.SignOut();
    }

    public bool WasVoluntarySignOut { get { return behaviourData.isVoluntarySignOut; } }
    #endregion Public Properties

    #region Core Logics

    #region Login flow
    //authorization attempt one, try silent login if fail, prompt manual login second time if failed, there will be max 3 steps
    private IEnumerator LoginFlow(System.Action<bool> callback)
    {
        // The loop polls once per frame and only advances after an Authenticate callback sets
        // doStep. Trace: step 1 tries silent login, or is skipped if one was already tried. If
        // that fails, step 2 shows the prompt. If that also fails, step 3 matches no branch and
        // the loop exits because step has reached max_steps. Success at any step clears isRunning
        // instead.
        int step = 0;
        bool isRunning = true;
        bool doStep = true;
        int max_steps = 3;
        while (isRunning && step < max_steps)
        {
            // Yielding first means the callback never runs in the same frame as the Authenticate
            // call.
            yield return null;

            if (!doStep)
                continue;

            ++step;

            doStep = false;

            if (step == 1)
            {
                if (hasAttemptedSilentLogin)
                {
                    doStep = true;
                    isRunning = true;
                }
                else
                {
                    hasAttemptedSilentLogin = true;
                    PlayGamesPlatform.Instance.Authenticate((loginSuccess) =>
                    {
                        Debug.Log("silent authentication status: " + loginSuccess);
                        doStep = true;
                        if (loginSuccess)
                        {
                            isRunning = false;
                        }
                    }, true /* silent */);
                }
            }
            else if (step == 2)
            {
                PlayGamesPlatform.Instance.Authenticate((loginSuccess) =>
                {
                    Debug.Log("manual authentication status: " + loginSuccess);
                    doStep = true;
                    if (loginSuccess)
                    {
                        isRunning = false;
                    }
                }, false /* silent */);
            }
        }

        // The outcome is re-read from IsAuthenticated rather than taken from the callback values,
        // so a login that succeeded but lost the network afterwards reports false.
        if (IsAuthenticated)
        {
            behaviourData.isVoluntarySignOut = false;
            Save();
        }

        if (callback != null)
            callback(IsAuthenticated);
    }
    #endregion Login flow

    #region Runtime flow
    private void Awake()
    {
        base.Awake();
        Init();
    }

    private void Init()
    {
        if (isInit)
            return;

        // A stored entry takes priority; otherwise a fresh record is created and saved so the key
        // exists on the next launch.
        if (PlayerPrefs.HasKey(configPrefKey))
        {
            behaviourData = Galretix.Framework.Data.Serializer.DeserializeFromString<LoginBehaviourData>(
                PlayerPrefs.GetString(configPrefKey));
        }
        else if(behaviourData == null)
        {
            behaviourData = new LoginBehaviourData();
            Save();
        }

        // Returning here skips platform setup and leaves isInit false; Authenticate also refuses
        // to run while NoGPGS is set.
        if (GameDataManager.Instance.GameData.NoGPGS)
        {
            return;
        }

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            // enables saving game progress.
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.Activate();

        isInit = true;
    }

    private void Save()
    {
        if (behaviourData == null) return;

        var serializedData = Galretix.Framework.Data.Serializer.SerializeToString<LoginBehaviourData>(behaviourData);
        PlayerPrefs.SetString(configPrefKey, serializedData);
        PlayerPrefs.Save();
    }
    #endregion Runtime flow

    #endregion Core Logics

}
