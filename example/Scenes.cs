using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes the game loads by name, built as their scene files would build them: each builder makes the
/// scene's start objects and sets the references that matter; the engine's scene load fills the others
/// (a script or the Canvas the scene has one of, else a new object named after the field).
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
    /// prompt, the main page, the team, stadium, effect and round pages and the settings, and the effect
    /// showroom. Each page holds the panels the menu shows and hides by name.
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
        script.TouchToPlayText = Make<Text>("TouchToPlayText", Make("TouchToPlay", canvas).transform);
        script.TouchToPlayText.text = "TOUCH TO PLAY";
        script.MainMenuPage = Page("MainPage", canvas, ui, "PlayButton", "StoryModeButton", "InventoryButton", "LuckyDrawButton",
            "AchievementButton", "LeaderboardButton", "TutorialButton", "SettingButton", "FacebookButton", "ExitButton");
        Page(null, canvas, ui, "TryOutButton");

        script.TeamPage = Page("TeamPage", canvas, ui, "TeamIn", "TeamOut", "TeamButton", "InfoStats", "TeamTitle");
        Transform page = script.TeamPage.transform;
        team.uiScrolling = Make<UiScrolling2>("TeamCarousel", page);
        team.TeamSelectionScrolling = team.uiScrolling.gameObject;
        team.SlotTemplate = Template("TeamSlot", page);
        team.UiTemplate = Template("TeamCell", page, "Flag", "IAPFlag", "Lock", "IAPLock", "Selected");
        team.TeamPreview = Make<Image>("TeamPreview", page);
        Make("TeamLocked", team.TeamPreview.transform).SetActive(false);

        script.StadiumPage = Page("StadiumPage", canvas, ui, "StadiumIn", "StadiumOut", "StadiumButton", "StadiumTitle");
        page = script.StadiumPage.transform;
        stadium.uiScrolling = Make<UiScrolling2>("StadiumCarousel", page);
        stadium.StadiumSelectionScrolling = stadium.uiScrolling.gameObject;
        stadium.SlotTemplate = Template("StadiumSlot", page);
        stadium.UiTemplate = Template("StadiumCell", page, "Thumbnail", "Lock", "Selected");
        stadium.StadiumPreview = Make<Image>("StadiumPreview", Make("PreviewMask", Make("PreviewFrame", page).transform).transform);
        Make("StadiumLocked", stadium.StadiumPreview.transform).SetActive(false);

        script.EffectPage = Page("EffectPage", canvas, ui, "EffectIn", "EffectOut", "EffectButton", "EffectTitle");
        page = script.EffectPage.transform;
        effect.uiScrolling = Make<UiScrolling2>("EffectCarousel", page);
        effect.EffectSelectionScrolling = effect.uiScrolling.gameObject;
        effect.SlotTemplate = Template("EffectSlot", page);
        effect.UiTemplate = Template("EffectCell", page, "Preview", "Lock", "Selected");
        effect.Preview = Make("EffectPreview", page);
        script.EffectShowRoom = new GameObject("EffectShowRoom");
        effect.showCaseEffect = Make("ShowCaseBall", script.EffectShowRoom.transform, typeof(ShowCaseEffectManager)).GetComponent<ShowCaseEffectManager>();

        script.GameRoundPage = Page("GameRoundPage", canvas, ui, "GameRoundButton", "GameRoundTitle");
        script.GameRoundMenu = Make("GameRoundMenu", script.GameRoundPage.transform).GetComponent<RectTransform>();
        round.HeighlightList = new List<GameObject>();
        foreach (string rounds in new[] { "OneRound", "ThreeRounds", "FiveRounds" })
        {
            round.HeighlightList.Add(Make(rounds, script.GameRoundMenu));
            round.HeighlightList[round.HeighlightList.Count - 1].SetActive(rounds == "ThreeRounds");
        }

        script.SettingPage = Make("SettingPage", canvas).GetComponent<RectTransform>();
        script.SettingPage.gameObject.SetActive(false);
        script.Setting = Make("Setting", script.SettingPage).GetComponent<RectTransform>();
        Make("SignInButton", script.Setting, typeof(GPGSButton));
        Make("RestorePurchaseButton", script.Setting, typeof(RestorePurchaseButton));
        Make("Options", script.Setting, typeof(MainMenuOptions));

        Make("MainMenuEvents", canvas, typeof(MainMenuConditionalEventManager));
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
    /// An inactive carousel template: a child for each part (only the first shown), each with a picture.
    /// </summary>
    internal static GameObject Template(string name, Transform parent, params string[] parts)
    {
        GameObject template = Make(name, parent);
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
