using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes the game loads by name, built as their scene files would build them: each builder makes the
/// scene's start objects, wires their buttons, cells and pointer events to the game's handlers and sets the
/// references that matter; the engine's scene load fills the others (a script or the Canvas the scene has one
/// of, else a new object named after the field).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registers a builder for each scene whose classes compile.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("LoadingScene", LoadingScene);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("StoryMode", StoryModeScene.Build);
        Engine.RegisterScene("InventoryScene", InventoryScene.Build);
        Engine.RegisterScene("GameScene", GameScene.Build);
    }

    /// <summary>
    /// What LoadingManager shows between two scenes: a label on a canvas.
    /// </summary>
    static void LoadingScene()
    {
        Make<Text>("Loading", Make("Canvas", null, typeof(Canvas)).transform).text = "Loading...";
    }

    /// <summary>
    /// The menu object with the pages' scripts and the UI transitions, the canvas with the touch-to-play
    /// prompt, the version label, the main page, the try-out panel, the team (with the special team's offer),
    /// stadium, effect and round pages, the settings and the main page's dialogs, and the effect showroom.
    /// Each page holds the panels the menu shows and hides by name, and its buttons.
    /// </summary>
    static void MainMenu()
    {
        Transform canvas = Make("Canvas", null, typeof(Canvas)).transform;
        GameObject menu = new GameObject("MainMenu");
        MainMenuScript script = menu.AddComponent<MainMenuScript>();
        TeamSelection team = menu.AddComponent<TeamSelection>();
        StadiumSelection stadium = menu.AddComponent<StadiumSelection>();
        EffectSelection effect = menu.AddComponent<EffectSelection>();
        GameRoundSelection round = menu.AddComponent<GameRoundSelection>();
        UISystemController ui = menu.AddComponent<UISystemController>();

        script.logo = Make("Logo", canvas, typeof(RollSpikeLogoAnimation)).GetComponent<RectTransform>();
        script.TouchToPlayText = Make<Text>("TouchToPlayText", MakeButton("TouchToPlay", canvas, script.OnTouchToPlay).transform);
        script.TouchToPlayText.text = "TOUCH TO PLAY";
        Make<Version>("Version", canvas).gameObject.AddComponent<Text>();
        script.MainMenuPage = Page("MainPage", canvas, ui, "PlayButton", "StoryModeButton", "InventoryButton", "LuckyDrawButton",
            "AchievementButton", "LeaderboardButton", "TutorialButton", "SettingButton", "FacebookButton", "ExitButton");
        UnityAction[] handlers = { script.OnPlay, script.OnStoryMode, script.OnInventory, script.OnSlotMechine, script.OnAchievement,
            script.OnLeaderboard, script.OnTutorial, script.OnSetting, null, script.OnExit };
        for (int i = 0; i < handlers.Length; i++)
        {
            // The Facebook button opens an address set in the scene, which the code doesn't hold.
            if (handlers[i] != null)
            {
                script.MainMenuPage.transform.GetChild(i).gameObject.AddComponent<Button>().onClick.AddListener(handlers[i]);
            }
        }
        Page(null, canvas, ui, "TryOutButton");
        TryOut tryOut = script.tryOutMenu = canvas.Find("TryOutButton").gameObject.AddComponent<TryOut>();
        tryOut.TryOutButton = MakeButton("TryButton", tryOut.transform, tryOut.OnTryOut).gameObject;
        tryOut.Price = Make<Text>("Price", tryOut.TryOutButton.transform);
        tryOut.RemainingBar = Make("RemainingBar", tryOut.transform);

        script.TeamPage = Page("TeamPage", canvas, ui, "TeamIn", "TeamOut", "TeamButton", "InfoStats", "TeamTitle");
        Transform page = script.TeamPage.transform;
        team.NextButton = MakeButton("NextButton", page.Find("TeamButton"), team.OnNext).gameObject;
        team.uiScrolling = Make<UiScrolling2>("TeamCarousel", page);
        team.TeamSelectionScrolling = team.uiScrolling.gameObject;
        team.SlotTemplate = Template("TeamSlot", page);
        team.UiTemplate = Template("TeamCell", page, "Flag", "IAPFlag", "Lock", "IAPLock", "Selected");
        team.TeamPreview = Make<Image>("TeamPreview", page);
        Make("TeamLocked", team.TeamPreview.transform).SetActive(false);
        SpecialPurchaseMenu special = team.specialPurchaseMenu = Make<SpecialPurchaseMenu>("SpecialPurchase", page);
        special.menu = Make("SpecialOffer", special.transform);
        special.Amount = Make<Text>("Amount", MakeButton("BuyButton", special.menu.transform, special.ButtonPress).transform);
        special.UnlockIAPEffect = Make("UnlockEffect", special.transform);
        special.TouchToContinue = MakeButton("ContinueButton", special.UnlockIAPEffect.transform, special.Continue).gameObject;
        special.UnlockIAPEffect.SetActive(false);

        script.StadiumPage = Page("StadiumPage", canvas, ui, "StadiumIn", "StadiumOut", "StadiumButton", "StadiumTitle");
        page = script.StadiumPage.transform;
        stadium.NextButton = MakeButton("NextButton", page.Find("StadiumButton"), stadium.OnNext).gameObject;
        stadium.uiScrolling = Make<UiScrolling2>("StadiumCarousel", page);
        stadium.StadiumSelectionScrolling = stadium.uiScrolling.gameObject;
        stadium.SlotTemplate = Template("StadiumSlot", page);
        stadium.UiTemplate = Template("StadiumCell", page, "Thumbnail", "Lock", "Selected");
        stadium.StadiumPreview = Make<Image>("StadiumPreview", Make("PreviewMask", Make("PreviewFrame", page).transform).transform);
        Make("StadiumLocked", stadium.StadiumPreview.transform).SetActive(false);

        script.EffectPage = Page("EffectPage", canvas, ui, "EffectIn", "EffectOut", "EffectButton", "EffectTitle");
        page = script.EffectPage.transform;
        effect.NextButton = MakeButton("NextButton", page.Find("EffectButton"), effect.OnNext).gameObject;
        effect.uiScrolling = Make<UiScrolling2>("EffectCarousel", page);
        effect.EffectSelectionScrolling = effect.uiScrolling.gameObject;
        effect.SlotTemplate = Template("EffectSlot", page);
        effect.UiTemplate = Template("EffectCell", page, "Preview", "Lock", "Selected");
        effect.Preview = Make("EffectPreview", page);
        script.EffectShowRoom = new GameObject("EffectShowRoom");
        effect.showCaseEffect = Make("ShowCaseBall", script.EffectShowRoom.transform, typeof(ShowCaseEffectManager)).GetComponent<ShowCaseEffectManager>();

        script.GameRoundPage = Page("GameRoundPage", canvas, ui, "GameRoundButton", "GameRoundTitle");
        MakeButton("NextButton", script.GameRoundPage.transform.Find("GameRoundButton"), round.OnNext);
        script.GameRoundMenu = Make("GameRoundMenu", script.GameRoundPage.transform).GetComponent<RectTransform>();
        round.HeighlightList = new List<GameObject>();
        foreach (string rounds in new[] { "OneRound", "ThreeRounds", "FiveRounds" })
        {
            int count = 1 + 2 * round.HeighlightList.Count;
            round.HeighlightList.Add(Make("Highlight", MakeButton(rounds + "Button", script.GameRoundMenu, () => round.OnRound(count)).transform));
            round.HeighlightList[round.HeighlightList.Count - 1].SetActive(count == 3);
        }

        script.SettingPage = Make("SettingPage", canvas).GetComponent<RectTransform>();
        script.SettingPage.gameObject.SetActive(false);
        script.Setting = Make("Setting", script.SettingPage).GetComponent<RectTransform>();
        GPGSButton signIn = Make<GPGSButton>("SignInButton", script.Setting);
        signIn.gameObject.AddComponent<Button>().onClick.AddListener(signIn.OnTapGPGSButton);
        RestorePurchaseButton restore = Make<RestorePurchaseButton>("RestorePurchaseButton", script.Setting);
        restore.gameObject.AddComponent<Button>().onClick.AddListener(restore.RestorePurchase);
        MakeButton("AchievementsButton", script.Setting, script.OnAchievement);
        MakeButton("LeaderboardsButton", script.Setting, script.OnShowLeaderboard);
        MainMenuOptions options = Make<MainMenuOptions>("Options", script.Setting);
        Set(options, "musicControl", Toggle("Music", options.transform));
        Set(options, "sfxControl", Toggle("Sound", options.transform));

        Transform events = Make("MainMenuEvents", canvas, typeof(MainMenuConditionalEventManager), typeof(DailyRewardManager), typeof(RateUsManager)).transform;
        DailyRewardDialog daily = Dialog<DailyRewardDialog>("DailyRewardDialog", canvas);
        Set(events.GetComponent<DailyRewardManager>(), "dialog", daily);
        MakeButton("DoneButton", daily.transform, daily.OnTapDoneButton);
        RateUsDialog rate = Dialog<RateUsDialog>("RateUsDialog", canvas);
        Set(events.GetComponent<RateUsManager>(), "rateUsdialog", rate);
        MakeButton("RateButton", rate.transform, () => rate.OnTapRatingButton(1));
        MakeButton("LaterButton", rate.transform, () => rate.OnTapRatingButton(2));
        Set(rate, "neverButton", MakeButton("NeverButton", rate.transform, () => rate.OnTapRatingButton(0)).gameObject);
        RateUsFeedbackDialog feedback = Dialog<RateUsFeedbackDialog>("RateUsFeedbackDialog", canvas);
        Set(events.GetComponent<RateUsManager>(), "rateUsFeedbackDialog", feedback);
        MakeButton("SubmitButton", feedback.transform, feedback.OnTapSubmitButton);
        MakeButton("LaterButton", feedback.transform, feedback.OnTapLaterButton);
        rate.gameObject.SetActive(false);
        feedback.gameObject.SetActive(false);
    }

    /// <summary>
    /// A page under the canvas holding a panel for each name, each listed in the UI transitions under its name
    /// (fading in and out); a null name puts the panels on the canvas itself.
    /// </summary>
    static GameObject Page(string name, Transform canvas, UISystemController ui, params string[] panels)
    {
        GameObject page = name == null ? canvas.gameObject : Make(name, canvas);
        foreach (string panel in panels)
        {
            UISystemView view = Make(panel, page.transform, typeof(UISystemView)).GetComponent<UISystemView>();
            ui.allUI.Add(new TempUISystem(panel, view, TransitionType.FADE, LeanTweenType.linear));
        }
        return page;
    }

    /// <summary>
    /// An inactive carousel template with the button a cell is clicked through: a child for each part (only the
    /// first shown), each with a picture.
    /// </summary>
    internal static GameObject Template(string name, Transform parent, params string[] parts)
    {
        GameObject template = Make(name, parent, typeof(Button));
        template.SetActive(false);
        foreach (string part in parts)
        {
            GameObject child = Make(part, template.transform);
            Make<Image>("Picture", child.transform);
            child.SetActive(part == parts[0]);
        }
        return template;
    }

    /// <summary>
    /// A UI object (with a RectTransform) under the parent, or at the root for null.
    /// </summary>
    internal static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        Array.ForEach(components, type => g.AddComponent(type));
        return g;
    }

    internal static T Make<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// A button calling the handler on a click.
    /// </summary>
    internal static Button MakeButton(string name, Transform parent, UnityEngine.Events.UnityAction handler)
    {
        Button button = Make<Button>(name, parent);
        button.onClick.AddListener(handler);
        return button;
    }

    /// <summary>
    /// Makes the object call down when the pointer goes down on it and up when it is lifted (an EventTrigger).
    /// </summary>
    internal static void Trigger(GameObject target, UnityAction down, UnityAction up)
    {
        EventTrigger trigger = target.AddComponent<EventTrigger>();
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown });
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp });
        trigger.triggers[0].callback.AddListener(e => down());
        trigger.triggers[1].callback.AddListener(e => up());
    }

    /// <summary>
    /// A dialog with its dimming overlay over the whole screen and its board.
    /// </summary>
    internal static T Dialog<T>(string name, Transform canvas) where T : DialogBehaviour
    {
        T dialog = Make<T>(name, canvas);
        Image overlay = Make<Image>("Overlay", dialog.transform);
        overlay.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        Set(dialog, "overlay", overlay);
        Set(dialog, "board", Make("Board", dialog.transform).GetComponent<RectTransform>());
        return dialog;
    }

    /// <summary>
    /// An on/off switch, its state written on a label of that name.
    /// </summary>
    internal static TogglePanel Toggle(string name, Transform parent)
    {
        TogglePanel toggle = Make<TogglePanel>(name + "Toggle", parent);
        toggle.gameObject.AddComponent<Button>().onClick.AddListener(toggle.Toggle);
        Set(toggle, "label", Make<Text>(name, toggle.transform));
        return toggle;
    }

    /// <summary>
    /// Sets a script's serialized private field, as the scene file does.
    /// </summary>
    internal static void Set(object script, string field, object value)
    {
        for (Type t = script.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(script, value);
                return;
            }
        }
    }
}
