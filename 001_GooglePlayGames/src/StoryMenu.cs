/*
 * Drives the story-mode overlay pages for effects, stats and character creation, all shown over
 * one shared background. Each Open method activates its page, plays named UI animations through
 * UISystemController, staggers LeanTween scale tweens and registers a back-button handler with
 * BackNavigation. The matching Close method plays the reverse animations, deactivates objects
 * after a delay so those animations can finish, and removes the handler. The effect and
 * character-creation pages keep the caller's callback in a field and call it once closing is done.
 * Start must run before any Open call, since it fetches uiSystem and initializes the pages.
 */
using Galretix.Framework.Util;
using System;
using UnityEngine;

public class StoryMenu : MonoBehaviour
{
    public Canvas canvas;
    public DatabaseManager dataBaseManager;
    private UISystemController uiSystem;

    public GameObject BackGround;

    public EffectSelectionStoryMode EffectPage;
    public CharacterCreation CreationPage;
    public StatsCusomization StatsPage;

    public TeamCustomizeManager teamCustomizeManager;

    /// <summary>
    /// Callbacks stored by OpenCreateCharacter and OpenEffect. The bool is true when creation
    /// finishes through CloseUniformToStory and false when the page is left.
    /// </summary>
    private Action<bool> OnCharacterCreate;
    private Action OnEffect;

    void Start()
    {
        // Everything starts hidden. The creation and effect pages share the same
        // teamCustomizeManager, and the stats page receives it by field assignment rather than an
        // Initialization call.
        BackGround.gameObject.SetActive(false);
        uiSystem = gameObject.GetComponent<UISystemController>();
        CreationPage.Initialization(teamCustomizeManager);
        EffectPage.Initialization(dataBaseManager.EffectDatabase, dataBaseManager.ItemDatabase, teamCustomizeManager);
        
        CreationPage.gameObject.SetActive(false);
        EffectPage.gameObject.SetActive(false);
        StatsPage.gameObject.SetActive(false);
        // The showcase stays off and hidden until OpenEffect has finished its scale-in.
        EffectPage.showCaseEffect.isOn = false;
        EffectPage.showCaseEffect.gameObject.SetActive(false);
        StatsPage.teamCustomizeManager = teamCustomizeManager;
    }
    public void OpenEffect(Action callback)
    {
       
        OnEffect = callback;
        BackGround.gameObject.SetActive(true);
        EffectPage.gameObject.SetActive(true);
        EffectPage.showCaseEffect.gameObject.SetActive(true);
        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        uiSystem.ActivateUI(true, null, new string[] { "EffectScrollIn" });
        uiSystem.ActivateUI(true, null, new string[] { "EffectTitle" });
        uiSystem.ActivateUI(true, null, new string[] { "EffectButton" });
        uiSystem.ActivateUI(true, null, new string[] { "TryOutButton" });

        // The preview starts at zero scale and grows to full size over 0.5 s after a 1 s delay, so
        // it appears once the scroll-in has run. The showcase switches on only when that tween
        // completes, about 1.5 s after opening.
        EffectPage.Preview.gameObject.transform.localScale = Vector3.zero;
        EffectPage.showCaseEffect.ResetBall();
        EffectPage.Load();

        LeanTween.scale(EffectPage.Preview.gameObject.GetComponent<RectTransform>(), new Vector3(1f, 1f, 1f), 0.5f)
            .setEase(LeanTweenType.easeInOutCubic)
            .setDelay(1f)
            .onComplete += () =>
            {
                EffectPage.showCaseEffect.isOn = true;
            };
        // Back closes with isEquip false, so OnEffect is not called.
        BackNavigation.Instance.RegisterEvent(() => CloseEffectAndToStory(false));
        // The coin bar turns static 1.15 s after opening, shortly after the preview starts
        // growing.
        LeanTween.delayedCall(1.15f, (System.Action)delegate () { CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Static); });

    }
    public void CloseEffectAndToStory(bool isEquip)
    {
        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        uiSystem.ActivateUI(false, null, new string[] { "EffectScrollOut" });
        uiSystem.ActivateUI(false, null, new string[] { "EffectTitle" });
        uiSystem.ActivateUI(false, null, new string[] { "EffectButton" });
        uiSystem.ActivateUI(false, null, new string[] { "TryOutButton" });
        // The showcase stops once the 0.5 s shrink ends; the 1 s delayed call clears it again
        // before hiding the page.
        LeanTween.scale(EffectPage.Preview.gameObject.GetComponent<RectTransform>(), Vector3.zero, 0.5f)
            .setEase(LeanTweenType.easeInOutCubic)
            .onComplete += () =>
            {
                EffectPage.showCaseEffect.isOn = false;
            };
        // Hiding waits 1 s so the scroll-out animations and the shrink can play. The callback runs
        // only when isEquip is true and a callback was supplied.
        LeanTween.delayedCall(1f, () =>
        {
            EffectPage.showCaseEffect.isOn = false;
            EffectPage.gameObject.SetActive(false);
            EffectPage.showCaseEffect.gameObject.SetActive(false);
            BackGround.gameObject.SetActive(false);
            if (isEquip && OnEffect != null)
            {
                OnEffect();
            }
            
        });
        // Removes the handler OpenEffect registered. The coin bar goes back to dynamic at once,
        // without waiting for the delay.
        BackNavigation.Instance.RemoveEvent();
        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);
    }
    public void OpenStats()
    {
        BackGround.gameObject.SetActive(true);
        StatsPage.gameObject.SetActive(true);
        StatsPage.Initialization();
        uiSystem.ActivateUI(true, null, new string[] { "StatsPoint" });
        uiSystem.ActivateUI(true, null, new string[] { "StrStats" });
        uiSystem.ActivateUI(true, null, new string[] { "AgiStats" });
        uiSystem.ActivateUI(true, null, new string[] { "IntStats" });
        uiSystem.ActivateUI(true, null, new string[] { "StatsTitle" });
        uiSystem.ActivateUI(true, null, new string[] { "StatsButton" });
        BackNavigation.Instance.RegisterEvent(() => CloseStatsBackToStory());
    }
    public void CloseStatsBackToStory()
    {
        uiSystem.ActivateUI(false, null, new string[] { "StatsPoint" });
        uiSystem.ActivateUI(false, null, new string[] { "StrStats" });
        uiSystem.ActivateUI(false, null, new string[] { "AgiStats" });
        uiSystem.ActivateUI(false, null, new string[] { "IntStats" });
        uiSystem.ActivateUI(false, null, new string[] { "StatsTitle" });
        uiSystem.ActivateUI(false, null, new string[] { "StatsButton" });
        // The background and page stay active for 1 s so the stats panels can animate out.
        LeanTween.delayedCall(1f, () =>
        {
            BackGround.gameObject.SetActive(false);
            StatsPage.gameObject.SetActive(false);
        });
        BackNavigation.Instance.RemoveEvent();
    }
    public void OpenCreateCharacter(bool isNew, Action<bool> callback)
    {
        OnCharacterCreate = callback;
        // isNew picks a fresh setup; otherwise the page prepares the next character.
        if (isNew)
        {
            CreationPage.NewCharacterSetup();
        }else
        {
            CreationPage.NextCharacterSetup();
        }
        BackGround.gameObject.SetActive(true);
        CreationPage.gameObject.SetActive(true);
        CreationPage.TeamSelectionScrolling.SetActive(false);
        uiSystem.ActivateUI(true, null, new string[] { "CustomizationButton" });
        uiSystem.ActivateUI(true, null, new string[] { "CustomizationTitle" });

        // Tags start at zero scale and grow in turn: tag i starts at 0.75 + i × 0.125 s and lasts
        // 0.25 s, so the third tag (i = 2) grows from 1.0 s to 1.25 s. Both lists are indexed
        // together, so glowRoleTagList needs at least as many items as roleTagList.
        for (int i = 0; i < CreationPage.roleTagList.Count; i++)
        {
            CreationPage.roleTagList[i].transform.parent.localScale = Vector3.zero;
            CreationPage.glowRoleTagList[i].transform.parent.localScale = Vector3.zero;
            LeanTween.scale(CreationPage.roleTagList[i].transform.parent.gameObject, Vector3.one, 0.25f).setDelay(0.75f + i * 0.125f);
            LeanTween.scale(CreationPage.glowRoleTagList[i].transform.parent.gameObject, Vector3.one, 0.25f).setDelay(0.75f + i * 0.125f);
        }

        CreationPage.SpotLight.gameObject.SetActive(false);
        // Switching stays off here; this method does not turn it back on.
        CreationPage.CanSwitch = false;
        CreationPage.TapToChange.SetActive(false);
        CreationPage.Glow.gameObject.SetActive(false);
        // The spotlight comes on at 0.75 s, lit on the TEKONG role, and the tap hint appears 0.5 s
        // later, at 1.25 s.
        LeanTween.delayedCall(0.75f, () =>
        {
            CreationPage.SpotLight.gameObject.SetActive(true);
            CreationPage.SpotLightTurnOn(CharacterRole.TEKONG);
            LeanTween.delayedCall(0.5f, () => { CreationPage.TapToChange.SetActive(true); });
        });
        // The glow tags' parents scale in above, but the glow objects themselves stay inactive.
        foreach (GameObject glow in CreationPage.glowRoleTagList)
        {
            glow.SetActive(false);
        }
        BackNavigation.Instance.RegisterEvent(() =>
        {
            CloseCharacterBackToStory();
            BackNavigation.Instance.RemoveEvent();
            if (OnCharacterCreate != null)
            {
                // This handler calls OnCharacterCreate(false) right away and clears it, so the
                // call CloseCharacterBackToStory makes after 1 s finds nothing to run.
                OnCharacterCreate(false);
                OnCharacterCreate = null;
            }
        });
    }
    /// <summary>
    /// Runs on top of the creation page: the role tags shrink in turn (tag i after i × 0.125 s),
    /// and a second back handler is registered over the creation one. Backing out restores the tags
    /// and clears isOnUniformAssign.
    /// </summary>
    public void OpenUniformAssign()
    {
        uiSystem.ActivateUI(true, null, new string[] { "UniformScrollIn" });
        for (int i = 0; i < CreationPage.roleTagList.Count; i++)
        {
            LeanTween.scale(CreationPage.roleTagList[i].transform.parent.gameObject, Vector3.zero, 0.25f).setDelay(i * 0.125f);
            LeanTween.scale(CreationPage.glowRoleTagList[i].transform.parent.gameObject, Vector3.zero, 0.25f).setDelay(i * 0.125f);
        }
        BackNavigation.Instance.RegisterEvent(() =>
        {
            CloseUniformToCreation();
            CreationPage.isOnUniformAssign = false;
            BackNavigation.Instance.RemoveEvent();
        });
    }
    /// <summary>
    /// Plays the exit animations but leaves CreationPage and BackGround active and removes no back
    /// handler. After 1 s it reports false to OnCharacterCreate if a callback is still set.
    /// </summary>
    public void CloseCharacterBackToStory()
    {
        uiSystem.ActivateUI(false, null, new string[] { "CustomizationButton" });
        uiSystem.ActivateUI(false, null, new string[] { "CustomizationTitle" });
        for (int i = 0; i < CreationPage.roleTagList.Count; i++)
        {
            LeanTween.scale(CreationPage.roleTagList[i].transform.parent.gameObject, Vector3.zero, 0.25f).setDelay(i * 0.125f);
            LeanTween.scale(CreationPage.glowRoleTagList[i].transform.parent.gameObject, Vector3.zero, 0.25f).setDelay(i * 0.125f);
        }
        LeanTween.delayedCall(1f, () =>
        {
            if (OnCharacterCreate !=null)
            {
                OnCharacterCreate(false);
            }
        });
    }
    /// <summary>
    /// Only grows the role tags back, with tag i starting at 0.25 + i × 0.125 s. The uniform page's
    /// back handler does its own RemoveEvent.
    /// </summary>
    public void CloseUniformToCreation()
    {
        uiSystem.ActivateUI(false, null, new string[] { "UniformScrollOut" });
        for (int i = 0; i < CreationPage.roleTagList.Count; i++)
        {
            LeanTween.scale(CreationPage.roleTagList[i].transform.parent.gameObject, Vector3.one, 0.25f).setDelay(0.25f + i * 0.125f);
            LeanTween.scale(CreationPage.glowRoleTagList[i].transform.parent.gameObject, Vector3.one, 0.25f).setDelay(0.25f + i * 0.125f);
        }
    }
    /// <summary>
    /// Leaves both pages at once. After 1 s it hides the creation page and background, makes one
    /// RemoveEvent call for each of the two handlers registered by OpenCreateCharacter and
    /// OpenUniformAssign, and passes true to OnCharacterCreate.
    /// </summary>
    public void CloseUniformToStory()
    {
        uiSystem.ActivateUI(false, null, new string[] { "UniformScrollOut" });
        uiSystem.ActivateUI(false, null, new string[] { "CustomizationButton" });
        uiSystem.ActivateUI(false, null, new string[] { "CustomizationTitle" });
        LeanTween.delayedCall(1f, () =>
        {
            CreationPage.gameObject.SetActive(false);
            BackGround.gameObject.SetActive(false);
            BackNavigation.Instance.RemoveEvent();
            BackNavigation.Instance.RemoveEvent();
            if (OnCharacterCreate != null)
            {
                OnCharacterCreate(true);
            }
        });
    }
}
