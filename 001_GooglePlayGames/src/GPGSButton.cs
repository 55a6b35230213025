/*
 * Drives a Google Play Games sign-in toggle. It shows an active or inactive icon based on
 * GoogleLoginManager's authentication state. On tap it either asks to sign out or starts a
 * cloud-save sign-in through CloudSaveManager: a login without cloud save when
 * GameData.NoCloudSave is set, a remote pull otherwise. Every message box it opens also registers
 * a BackNavigation handler, and each way of closing the box removes that handler again. The icons
 * are refreshed on enable, on disable, on app focus and after each sign-in or sign-out result.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class GPGSButton : MonoBehaviour
{
    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private GameObject activeIcon_google;

    [SerializeField]
    private GameObject inActiveIcon_google;

    [SerializeField]
    private GameObject activeIcon_other;

    [SerializeField]
    private GameObject inActiveIcon_other;

	void OnEnable ()
	{
        Invalidate();
	}

    void OnDisable()
    {
        Invalidate();
    }

    /// <summary>
    /// Only the _other icon pair is toggled. IsAuthenticated also requires network reachability, so
    /// losing the connection shows the inactive icon even while the platform user is still signed
    /// in.
    /// </summary>
    private void Invalidate()
    {
        var activeIcon = activeIcon_other;
        var inActiveIcon = inActiveIcon_other;

        activeIcon.SetActive(GoogleLoginManager.Instance.IsAuthenticated);
        inActiveIcon.SetActive(!GoogleLoginManager.Instance.IsAuthenticated);
    }

    public void OnTapGPGSButton()
    {
        if (GoogleLoginManager.Instance.IsAuthenticated)
        {
            // Sign-out from here is marked voluntary with SignOut(true). GoogleLoginManager
            // persists that flag, and IAPManager reads it to stop pushing purchases to the cloud.
            MessageEvent messageEvent = MessageBox.ShowMessageYesNo(
            canvas, "Sign Out", "Are you sure you want to disconnect Google Play Games?\n Cloud saving will be disabled!",
            y_event =>
            {
                GoogleLoginManager.Instance.SignOut(true);
                Invalidate();
                MessageBox.Close(y_event);
                BackNavigation.Instance.RemoveEvent();
            },
            n_event =>
            {
                MessageBox.Close(n_event);
                BackNavigation.Instance.RemoveEvent();
            });

            // Back closes the dialog like No, without signing out. Each close path calls
            // RemoveEvent to undo this registration.
            BackNavigation.Instance.RegisterEvent(() =>
            {
                MessageBox.Close(messageEvent);
                BackNavigation.Instance.RemoveEvent();
            });
        }
        else
        {
            if (GameDataManager.Instance.GameData.NoCloudSave)
            {
                CloudSaveManager.Instance.LoginWithouCloudSave((result) =>
                {
                    Invalidate();
                    if (!result)
                    {
                        MessageEvent messageEvent = MessageBox.ShowMessageOk(
                        canvas, "Connection Error", "Failed to establish cloud saving connection!\n\nPlease try again later",
                        ok_event =>
                        {
                            MessageBox.Close(ok_event);
                            BackNavigation.Instance.RemoveEvent();
                        });

                        BackNavigation.Instance.RegisterEvent(() =>
                        {
                            MessageBox.Close(messageEvent);
                            BackNavigation.Instance.RemoveEvent();
                        });
                    }
                    else
                    {
                        AchievementSystem.Instance.Refresh();
                    }

                });

            }
            else
            {
                // On failure an OK box opens with its own back handler; on success achievements
                // are refreshed. Both branches refresh the icon first, because the pull may have
                // changed the sign-in state.
                CloudSaveManager.Instance.PullFromRemote(true, false, (result, requireReboot) =>
                {
                    Invalidate();
                    if (!result)
                    {
                        MessageEvent messageEvent = MessageBox.ShowMessageOk(
                        canvas, "Connection Error", "Failed to establish cloud saving connection!\n\nPlease try again later",
                        ok_event =>
                        {
                            MessageBox.Close(ok_event);
                            BackNavigation.Instance.RemoveEvent();
                        });

                        BackNavigation.Instance.RegisterEvent(() =>
                        {
                            MessageBox.Close(messageEvent);
                            BackNavigation.Instance.RemoveEvent();
                        });
                    }
                    else
                    {
                        AchievementSystem.Instance.Refresh();
                    }

                    // Checked whether or not the pull succeeded: it sets the menu page to MAIN and
                    // reloads the MainMenu scene.
                    if (requireReboot)
                    {
                        GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
                        LoadingManager.Instance.LoadLevel("MainMenu");
                    }

                });
            }
        }
    }

    /// <summary>
    /// Regaining focus re-reads a sign-in state that may have changed while the app was in the
    /// background.
    /// </summary>
    void OnApplicationFocus(bool state)
    {
        if(state)
        {
            Invalidate();
        }
    }
}
