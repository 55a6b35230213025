/*
 * Builds the StoryMode scene in code, top to bottom. First come the canvas, its camera and the
 * databases. Then a 3D stage with three role spots, which the character creation and stats pages
 * share. Then the menu, whose panels go to a UISystemController, and its creation, stats and
 * effect pages. Last is one manager object holding the story manager, progress controller, model
 * and team customizer; the map built by Map becomes the controller's view, and Dialogs adds its
 * dialogs only after the map and the canvas buttons exist. Regions and Events are parallel tables
 * indexed by level id, which Map reads to pick each node's type and place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The scene "StoryMode" as its scene file would build it: the story menu (character creation, stats and ball
/// effect pages over a stage for the 3D team), the map (a node for each level of Data/Gameplay/LevelsData, a path
/// into each node after the first, the dialogs) and the manager with its controller, model, team customizer and
/// databases. References left unset are filled by the engine's scene load.
/// </summary>
public static class StoryModeScene
{
    /// <summary>
    /// Width of one map region (the viewport); the map is six regions wide.
    /// </summary>
    const float RegionWidth = 1280f;

    /// <summary>
    /// Each level's node: the map region it stands in, and whether it is a story event (the last level gets a final node).
    /// </summary>
    static readonly int[] Regions = { 0, 0, 0, 1, 1, 2, 3, 3, 4, 5 };
    /// <summary>
    /// Must be as long as Regions, since Map loops to Regions.Length and reads Events[id]. Ids 0, 3
    /// and 6 are events. The last entry is false, so id 9 becomes the final node; if it were true,
    /// the event type would win, because Map tests Events first.
    /// </summary>
    static readonly bool[] Events = { true, false, false, true, false, false, true, false, false, false };

    /// <summary>
    /// Builds the scene; the menu comes first, so that its pages are set up before the manager starts.
    /// </summary>
    public static void Build()
    {
        // A null parent makes the canvas a root object, and the camera made on the next line is
        // its world camera.
        Transform canvas = Make("Canvas", null, typeof(Canvas)).transform;
        canvas.GetComponent<Canvas>().worldCamera = new GameObject("Main Camera").AddComponent<Camera>();
        // The same DatabaseManager is handed to the menu further down.
        DatabaseManager databases = new GameObject("Databases").AddComponent<DatabaseManager>();

        // This one GenerateCharacter is shared by the creation page and the stats page.
        GenerateCharacter stage = new GameObject("Stage").AddComponent<GenerateCharacter>();
        // The three spots lie on the stage's local x axis at -2, 0 and 2, two units apart.
        stage.TekongPos = Spot("TekongPos", stage.transform, -2f);
        stage.FeederPos = Spot("FeederPos", stage.transform, 0f);
        stage.StrikerPos = Spot("StrikerPos", stage.transform, 2f);

        StoryMenu menu = Make<StoryMenu>("StoryMenu", canvas);
        // The controller lives on the menu's own object; each name in the list gets a UISystemView
        // child of the menu, with a linear fade.
        UISystemController ui = menu.gameObject.AddComponent<UISystemController>();
        foreach (string panel in new[] { "CustomizationButton", "CustomizationTitle", "UniformScrollIn", "UniformScrollOut", "StatsPoint",
            "StrStats", "AgiStats", "IntStats", "StatsTitle", "StatsButton", "EffectScrollIn", "EffectScrollOut", "EffectTitle", "EffectButton",
            "TryOutButton" })
        {
            ui.allUI.Add(new TempUISystem(panel, Make<UISystemView>(panel, menu.transform), TransitionType.FADE, LeanTweenType.linear));
        }
        menu.dataBaseManager = databases;
        menu.BackGround = Make("BackGround", menu.transform, typeof(Image));

        // The chained assignment stores the page both in the menu and in this local.
        CharacterCreation creation = menu.CreationPage = Make<CharacterCreation>("CreationPage", menu.transform);
        creation.generateCharacter = stage;
        // The page gets the very spot objects the stage holds, not copies of their positions.
        creation.TekongPos = stage.TekongPos;
        creation.FeederPos = stage.FeederPos;
        creation.StrikerPos = stage.StrikerPos;
        creation.uiScrolling = Make<UiScrolling2>("UniformCarousel", creation.transform);
        creation.uiScrolling.Interactable = true;
        // The team selection object is the uniform carousel's own GameObject.
        creation.TeamSelectionScrolling = creation.uiScrolling.gameObject;
        creation.SlotTemplate = Template("UniformSlot", creation.transform);
        creation.UiTemplate = Template("UniformCell", creation.transform, "Flag", "Lock", "Selected");
        creation.SpotLight = Make<Image>("SpotLight", creation.transform);
        creation.roleTagList = new List<GameObject>();
        creation.glowRoleTagList = new List<GameObject>();
        foreach (string role in new[] { "Tekong", "Feeder", "Striker" })
        {
            // Count is read before the Add below, so the presets are Tekong 0, Feeder 1 and
            // Striker 2, matching each tag's index in roleTagList. Each iteration's lambda keeps
            // its own value.
            int preset = creation.roleTagList.Count;
            // The tag image is a child of its preset button, and tapping the button calls
            // OnChangePreset with that index.
            creation.roleTagList.Add(Make(role + "Tag", MakeButton(role + "Preset", creation.transform, () => creation.OnChangePreset(preset)).transform, typeof(Image)));
            // The glow list is filled in the same order, so glowRoleTagList[i] belongs to
            // roleTagList[i].
            creation.glowRoleTagList.Add(Make(role + "Glow", Make(role + "GlowFrame", creation.transform).transform, typeof(Image)));
        }
        MakeButton("CreationNext", creation.transform, creation.OnNext);
        MakeButton("CreationBack", creation.transform, creation.OnBack);
        creation.TapToChange = Make("TapToChange", creation.transform, typeof(Text));
        creation.Glow = Make<Blinking>("Glow", creation.transform);
        creation.Glow.Image1 = creation.Glow.gameObject.AddComponent<Image>();

        StatsCusomization stats = menu.StatsPage = Make<StatsCusomization>("StatsPage", menu.transform);
        stats.generateCharacter = stage;
        stats.PointsTextBox = Make<Text>("SkillPoints", stats.transform);
        // The page keeps the RectTransform of the glow image, not the Image itself.
        stats.Glow = Make("PointsGlow", stats.transform, typeof(Image)).GetComponent<RectTransform>();
        stats.StatsTextBox = new List<Text>();
        stats.plusList = new List<GameObject>();
        stats.minusList = new List<GameObject>();
        foreach (string stat in new[] { "Strength", "Agility", "Intelligence" })
        {
            // As with the presets: Strength 0, Agility 1, Intelligence 2. StatsTextBox, plusList
            // and minusList share these indices.
            int type = stats.StatsTextBox.Count;
            // Each stat row holds its value text and its plus and minus buttons.
            Transform row = Make(stat, stats.transform).transform;
            stats.StatsTextBox.Add(Make<Text>("Value", row));
            stats.plusList.Add(MakeButton(stat + "Plus", row, () => stats.OnAddState(type)).gameObject);
            stats.minusList.Add(MakeButton(stat + "Minus", row, () => stats.OnMinusState(type)).gameObject);
        }
        MakeButton("StatsNext", stats.transform, stats.OnNext);
        MakeButton("StatsBack", stats.transform, stats.OnBack);

        EffectSelectionStoryMode effect = menu.EffectPage = Make<EffectSelectionStoryMode>("EffectPage", menu.transform);
        effect.uiScrolling = Make<UiScrolling2>("EffectCarousel", effect.transform);
        effect.EffectSelectionScrolling = effect.uiScrolling.gameObject;
        effect.SlotTemplate = Template("EffectSlot", effect.transform);
        effect.UiTemplate = Template("EffectCell", effect.transform, "Preview", "Lock", "Selected", "Frame", "Equipped");
        effect.Preview = Make("EffectPreview", effect.transform, typeof(Image));
        // The lock picture is a child of the preview, so it moves and hides with it.
        effect.Lock = Make("EffectLocked", effect.Preview.transform, typeof(Image));
        effect.EffectName = Make<Text>("EffectName", effect.transform);
        effect.EquipDisplay = Make("Equipped", effect.transform, typeof(Text));
        // Only the next button's GameObject is stored; the back button is wired but not kept.
        effect.NextButton = MakeButton("EffectNext", effect.transform, effect.OnNext).gameObject;
        MakeButton("EffectBack", effect.transform, effect.OnBack);
        effect.tryOut = Make<TryOut>("TryOut", effect.transform);
        // The try-out button calls OnTryOut, and the price and time texts below are its children.
        effect.tryOut.TryOutButton = MakeButton("TryButton", effect.tryOut.transform, effect.tryOut.OnTryOut).gameObject;
        effect.tryOut.RemainingBar = Make("RemainingBar", effect.tryOut.transform);
        effect.tryOut.RemainingTimerTextBox = Make<Text>("RemainingTime", effect.tryOut.RemainingBar.transform);
        effect.tryOut.Price = Make<Text>("Price", effect.tryOut.TryOutButton.transform);
        effect.tryOut.TryOutTime = Make<Text>("TryOutTime", effect.tryOut.TryOutButton.transform);
        // The showcase ball sits under its own root, EffectShowRoom, outside the canvas.
        effect.showCaseEffect = Make("ShowCaseBall", new GameObject("EffectShowRoom").transform, typeof(ShowCaseEffectManager)).GetComponent<ShowCaseEffectManager>();

        // The manager object carries four components: story manager, controller, model and team
        // customizer.
        GameObject manager = new GameObject("StoryMode");
        StoryModeManager story = manager.AddComponent<StoryModeManager>();
        PlayerProgressController controller = manager.AddComponent<PlayerProgressController>();
        controller.model = manager.AddComponent<PlayerProgressModel>();
        menu.teamCustomizeManager = manager.AddComponent<TeamCustomizeManager>();

        // The map is built only once the controller exists, so its view can be assigned to it
        // directly.
        controller.view = Map(canvas);
        // The notification marker is a child of the skills button.
        Set(story, "skillButtonNotification", Make("Notification", MakeButton("SkillsButton", canvas, story.OnTapSkillsButton).transform));
        // The Image goes on the ball effect button's own GameObject.
        Set(story, "ballEffectButtonSprite", MakeButton("BallEffectButton", canvas, story.OnTapBallEffectButton).gameObject.AddComponent<Image>());
        FormattedTimer timer = Make<FormattedTimer>("BallEffectTimer", canvas);
        Set(timer, "text", Make<Text>("Time", timer.transform));
        Set(timer, "hours", false);
        MakeButton("BackButton", canvas, story.OnTapBackButton);
        // The MapResetButton component sits on the reset button itself, with two text children for
        // its reset and new game plus states.
        MapResetButton reset = MakeButton("ResetButton", canvas, story.OnTapResetButton).gameObject.AddComponent<MapResetButton>();
        Set(reset, "hardResetState", Make("Reset", reset.transform, typeof(Text)));
        Set(reset, "newGamePlusState", Make("NewGamePlus", reset.transform, typeof(Text)));
        // Called last because Unity UI draws later siblings over earlier ones; this keeps the
        // dialogs above the map and the buttons.
        Dialogs(controller.view, canvas);
    }

    /// <summary>
    /// The scrolling map: a node and its incoming path for each level.
    /// </summary>
    static PlayerProgressView Map(Transform canvas)
    {
        // One object carries both the ScrollRect and the view.
        GameObject map = Make("Map", canvas, typeof(ScrollRect), typeof(PlayerProgressView));
        ScrollRect scroll = map.GetComponent<ScrollRect>();
        // The map's own RectTransform serves as the viewport: one region, 1280 by 720.
        scroll.viewport = map.GetComponent<RectTransform>();
        scroll.viewport.sizeDelta = new Vector2(RegionWidth, 720f);
        scroll.content = Make("Nodes", map.transform).GetComponent<RectTransform>();
        // The content is six regions wide, 7680 by 720.
        scroll.content.sizeDelta = new Vector2(RegionWidth * 6, 720f);
        PlayerProgressView view = map.GetComponent<PlayerProgressView>();
        Set(view, "scrollRect", scroll);
        Set(view, "nodeContainer", scroll.content);

        for (int id = 0; id < Regions.Length; id++)
        {
            bool last = id == Regions.Length - 1;
            // For ids 0, 3 and 6 this picks EventProgressNode, for id 9 FinalLevelProgressNode,
            // and for the rest LevelProgressNode.
            Type type = Events[id] ? typeof(EventProgressNode) : last ? typeof(FinalLevelProgressNode) : typeof(LevelProgressNode);
            PlayerProgressNode node = (PlayerProgressNode)Make("Node" + id, scroll.content, type).GetComponent(type);
            node.id = id;
            // inRegion counts from the region's first id, which only works while one region's ids
            // are contiguous. Example: id 4 is in region 1, whose first id is 3, so inRegion is 1,
            // x = 1280 + 250 + 350 = 1880, and y is 100 because inRegion is odd. Id 2 gives x =
            // 250 + 700 = 950 and y = -100. With at most three nodes a region, x stays inside its
            // region.
            int inRegion = id - Array.IndexOf(Regions, Regions[id]);
            ((RectTransform)node.transform).anchoredPosition = new Vector2(Regions[id] * RegionWidth + 250f + inRegion * 350f, inRegion % 2 == 0 ? -100f : 100f);
            ((RectTransform)node.transform).sizeDelta = new Vector2(160f, 160f);
            // Every node gets an active image and a glow, whatever its type.
            Set(node, "activeEffect", Make<Image>("Active", node.transform));
            Set(node, "topGlowEffect", Make<Image>("Glow", node.transform));
            if (Events[id])
            {
                // An event node is tapped on the node itself and shows either a locked or an
                // unlocked image.
                node.gameObject.AddComponent<Button>().onClick.AddListener(node.OnSelected);
                Set(node, "lockedState", Make<Image>("Locked", node.transform));
                Set(node, "unlockedState", Make<Image>("Unlocked", node.transform));
            }
            else
            {
                // A level is tapped on its portrait, which the locked overlay covers.
                Image portrait = Make<Image>("Portrait", node.transform);
                // The portrait takes the node's 160 by 160 size, and the overlay below copies it.
                portrait.rectTransform.sizeDelta = ((RectTransform)node.transform).sizeDelta;
                portrait.gameObject.AddComponent<Button>().onClick.AddListener(node.OnSelected);
                Set(node, "portrait", portrait);
                GameObject overlay = Make("LockedOverlay", node.transform, typeof(CanvasGroup), typeof(Image));
                ((RectTransform)overlay.transform).sizeDelta = portrait.rectTransform.sizeDelta;
                // The overlay's CanvasGroup, not its Image, is what the node keeps.
                Set(node, "lockedOverlay", overlay.GetComponent<CanvasGroup>());
                Set(node, "idLabel", Make<Text>("Number", node.transform));
                Set(node, "stars", Stars(node.transform));
            }
            if (last)
            {
                // The final node, built as a level node above, also gets a trophy shade.
                Set(node, "trophyShade", Make("TrophyShade", node.transform, typeof(Image)));
            }
            // Nodes are added in id order, so view.nodes[id] is level id.
            view.nodes.Add(node);

            // Ten nodes give nine paths. view.paths[id - 1] is the path leading into node id.
            if (id > 0)
            {
                // Paths are siblings of the nodes under the content, not their children.
                PlayerProgressPath path = Make<PlayerProgressPath>("Path" + id, scroll.content);
                List<PlayerProgressPathComponent> dots = new List<PlayerProgressPathComponent>();
                // Each path has three dots, and each dot has off, on and glow images.
                for (int i = 0; i < 3; i++)
                {
                    PlayerProgressPathComponent dot = Make<PlayerProgressPathComponent>("Dot" + i, path.transform);
                    Set(dot, "off", Make<Image>("Off", dot.transform));
                    Set(dot, "on", Make<Image>("On", dot.transform));
                    Set(dot, "topGlowEffect", Make<Image>("Glow", dot.transform));
                    dots.Add(dot);
                }
                Set(path, "pathComponents", dots);
                view.paths.Add(path);
            }
        }
        return view;
    }

    /// <summary>
    /// The map's level, event and reward dialogs, over the map and its buttons.
    /// </summary>
    static void Dialogs(PlayerProgressView view, Transform canvas)
    {
        // The normal and final level dialogs are built the same way by LevelDialog.
        Set(view, "normalLevelDetailDialog", LevelDialog("LevelDetailDialog", canvas));
        Set(view, "finalLevelDetailDialog", LevelDialog("FinalLevelDetailDialog", canvas));
        EventDetailDialog events = Dialog<EventDetailDialog>("EventDetailDialog", canvas);
        Set(events, "labelDescription", Make<Text>("Description", events.transform));
        Set(events, "labelCost", Make<Text>("Cost", events.transform));
        Set(events, "defaultButton", MakeButton("UnlockButton", events.transform, events.OnTapUnlockButton).gameObject);
        // The unlock button and the pay button both call OnTapUnlockButton.
        Set(events, "costButton", MakeButton("PayButton", events.transform, events.OnTapUnlockButton).gameObject);
        LevelRewardDialog reward = Dialog<LevelRewardDialog>("LevelRewardDialog", canvas);
        Set(reward, "stars", Stars(reward.transform));
        // The glows are three more star images under a Glows child, separate from the stars.
        Set(reward, "glows", Stars(Make("Glows", reward.transform).transform));
        MakeButton("ClaimButton", reward.transform, reward.OnTapClaimButton);
        List<LevelRewardLine> lines = new List<LevelRewardLine>();
        // Five reward lines, each with a plain skill-point row and a coin row.
        for (int i = 0; i < 5; i++)
        {
            LevelRewardLine line = Make<LevelRewardLine>("Line" + i, reward.transform);
            Set(line, "plainText", Make<Text>("SkillPoints", Make("Plain", line.transform).transform));
            Set(line, "coinText", Make<Text>("Coins", Make("Coin", line.transform).transform));
            // Plain is made before Coin, which makes it child 0 and Coin child 1. Making them in
            // the other order would swap the two lines.
            Set(line, "plainLine", line.transform.GetChild(0).gameObject);
            Set(line, "coinLine", line.transform.GetChild(1).gameObject);
            lines.Add(line);
        }
        Set(reward, "rewardLines", lines);
    }

    /// <summary>
    /// A level's dialog: the opponent's name, portrait and the rating's stars.
    /// </summary>
    static LevelDetailDialog LevelDialog(string name, Transform canvas)
    {
        LevelDetailDialog dialog = Dialog<LevelDetailDialog>(name, canvas);
        Set(dialog, "labelName", Make<Text>("Name", dialog.transform));
        Set(dialog, "portrait", Make<Image>("Portrait", dialog.transform));
        Set(dialog, "stars", Stars(dialog.transform));
        MakeButton("PlayButton", dialog.transform, dialog.OnTapPlayButton);
        return dialog;
    }

    /// <summary>
    /// Three star pictures under the parent.
    /// </summary>
    static List<GameObject> Stars(Transform parent)
    {
        // Always three stars, named Star0 to Star2.
        List<GameObject> stars = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            stars.Add(Make("Star" + i, parent, typeof(Image)));
        }
        return stars;
    }

    /// <summary>
    /// A role's place on the stage.
    /// </summary>
    static GameObject Spot(string name, Transform stage, float x)
    {
        GameObject spot = new GameObject(name);
        // With worldPositionStays false, the new object keeps its local values, so the position
        // set next is measured from the stage.
        spot.transform.SetParent(stage, false);
        spot.transform.localPosition = new Vector3(x, 0f, 0f);
        return spot;
    }
}
