using UnityEngine;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// The scene "GameScene" as its scene file would build it: GameCore and its collaborators (the court's grid on the
/// net's centre at the origin, the ball, the characters' manager with the player's input devices and the team
/// prefab, the command translator, markers, camera, effects and the AI) and the in-game canvas (controls, score
/// board, hint box, pause menu, how-to-play page, resume countdown, result board, reward dialogs). GameCore
/// instantiates the stadium (which holds the net stand) and CharacterManager the teams. References left unset are
/// filled by the engine's scene load; the Texts a player follows are named, as the console prints them by name.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The tutorial's hints (InteractiveTutorialAction's ids) as the hint box shows them; J is the strong kick,
    /// K the weak one, the arrow keys steer.
    /// </summary>
    static readonly string[,] Hints =
    {
        { "serve-toss", "Your serve: press K and the feeder tosses the ball to your tekong." },
        { "serve-strike", "Press J as the ball comes down to kick the serve over the net." },
        { "retrieve", "The ball is coming to your side: press K to take it." },
        { "pass", "Press K to pass the ball to a team mate." },
        { "switch-target", "You now steer the team mate the ball goes to." },
        { InteractiveTutorialAction.RollSpikeChance, "A high ball at the net: press J to spike it." },
        { "ball-landing", "The ball landed in the court: the point goes to the other side." },
        { "service-over", "The service changes sides every three points." },
        { "3-touches-rule", "A side may touch the ball three times at most; the third must cross the net." },
    };

    /// <summary>
    /// Builds the scene; the characters' manager comes before GameCore, which needs it started.
    /// </summary>
    public static void Build()
    {
        Grid grid = new GameObject("Grid").AddComponent<Grid>();
        GameObject ball = new GameObject("pro_takraw_01", typeof(BallController));
        Set(ball.GetComponent<BallController>(), "ball", ball);

        GameObject manager = new GameObject("CharacterManager");
        CharacterManager characters = manager.AddComponent<CharacterManager>();
        InputManager input = characters.Input_Manager = manager.AddComponent<InputManager>();
        input.keyBoard = manager.AddComponent<KeyBoard>();
        input.virtualJoypad = manager.AddComponent<VirtualJoypad>();
        characters.Team = Resources.Load<GameObject>("Team");
        characters.CenterPoint = grid.transform;
        characters.ball = ball;

        new GameObject("AnimationManager", typeof(AnimationManager));
        new GameObject("GameCommandTranslator").AddComponent<GameCommandTranslator>().inputManager = input;
        new GameObject("Indicator", typeof(Indicator));
        new GameObject("EffectManager", typeof(EffectManager));
        new GameObject("TeamOpponentAI", typeof(TeamOpponentAI));
        GameCore core = new GameObject("GameCore").AddComponent<GameCore>();

        Transform canvas = Make("Canvas", null, typeof(Canvas), typeof(InGameUIManager)).transform;
        GameCameraManager cameras = new GameObject("Main Camera", typeof(Camera)).AddComponent<GameCameraManager>();
        Set(cameras, "blackScreen", Make<Image>("BlackScreen", canvas));
        Set(cameras, "logo", Make<RollSpikeLogoAnimation>("Logo", canvas));

        input.touchPad = Make<TouchPad>("TouchPad", canvas);
        input.touchPad.TouchPadImage = Make<Image>("TouchPadUI", input.touchPad.transform);
        input.virtualButtons = new[] { Make<VirtualButton>("StrongButton", canvas), Make<VirtualButton>("WeakButton", canvas) };
        foreach (VirtualButton button in input.virtualButtons)
        {
            Trigger(button.gameObject, button.ButtonDown, button.ButtonUp);
        }
        MakeButton("PauseButton", canvas, core.OnTapPause);
        MakeButton("QuickTutorialButton", canvas, core.OnTapTutorial).gameObject.AddComponent<QuickTutorialButton>();

        ScoreBoard score = Make<ScoreBoard>("ScoreBoard", canvas);
        foreach (string side in new[] { "Top", "Bottom" })
        {
            Set(score, "labelCountry" + side, Make<Text>("Country" + side, score.transform));
            foreach (string count in new[] { "Score", "Match" })
            {
                ScorePopText label = Make<ScorePopText>(count + "Label" + side, score.transform);
                Set(label, "text", Make<Text>(count + side, label.transform));
                Set(score, "label" + count + side, label);
            }
        }

        HintBox hints = Make<HintBox>("HintBox", canvas);
        Transform board = Make("Board", hints.transform).transform;
        Set(hints, "board", board);
        for (int i = 0; i < Hints.GetLength(0); i++)
        {
            Shown(Hints[i, 0], board, Hints[i, 1]);
        }

        PauseMenu pause = Make<PauseMenu>("PauseMenu", canvas);
        pause.gameObject.SetActive(false);
        Shown("PauseTitle", pause.transform, "PAUSED").SetActive(true);
        Set(pause, "musicControl", Toggle("Music", pause.transform));
        Set(pause, "sfxControl", Toggle("Sound", pause.transform));
        MakeButton("ResumeButton", pause.transform, pause.OnTapResume);
        MakeButton("QuitButton", pause.transform, pause.OnTapMainMenu);
        MakeButton("HowToPlayButton", pause.transform, pause.OnTapTutorials);

        StaticTutorialPage page = Make<StaticTutorialPage>("HowToPlay", canvas);
        Set(page, "titleLabel", Make<Text>("HowToPlayTitle", page.transform));
        Set(page, "descriptionLabel", Make<Text>("HowToPlayText", page.transform));
        PageIndicator pages = Make<PageIndicator>("Pages", page.transform);
        Set(pages, "pageLabel", Make<Text>("HowToPlayPage", pages.transform));
        Set(page, "pageIndicator", pages);
        MakeButton("CloseButton", page.transform, page.OnTapClose);
        MakeButton("NextButton", page.transform, page.OnTapNext);
        MakeButton("PreviousButton", page.transform, page.OnTapPrevious);

        ResumeCountdownHandler countdown = Make<ResumeCountdownHandler>("ResumeCountdown", canvas);
        Set(countdown, "labelCountdown", Make<Text>("Countdown", countdown.transform));
        Set(countdown, "labelCountdownShadow", Make<Text>("CountdownShadow", countdown.transform));

        ResultBoard result = Make<ResultBoard>("ResultBoard", canvas);
        Set(result, "board", Make("Board", result.transform).GetComponent<RectTransform>());
        ScoreSlot slot = Make<ScoreSlot>("MatchSlot", Make("Slots", result.transform).transform);
        Set(slot, "scoreText", Make<Text>("MatchPoints", slot.transform));
        Set(result, "slotTemplate", slot);
        Set(result, "imgResultWin", Shown("Win", result.transform, "YOU WIN"));
        Set(result, "imgResultLose", Shown("Lose", result.transform, "YOU LOSE"));
        Set(result, "labelMatchTop", Make<Text>("MatchesWonTop", result.transform));
        Set(result, "labelMatchBottom", Make<Text>("MatchesWonBottom", result.transform));
        Set(result, "shareButton", MakeButton("ShareButton", result.transform, result.OnTapFBSharePreview).gameObject.AddComponent<FBShareButton>());
        FBSharePreview preview = Dialog<FBSharePreview>("SharePreview", canvas);
        Set(result, "sharePreview", preview);
        Set(preview, "captionField", Make<InputField>("Caption", preview.transform));
        MakeButton("PostButton", preview.transform, result.OnTapFBShare);
        MakeButton("MenuButton", result.transform, result.OnTapMainMenu);
        MakeButton("ReplayButton", result.transform, result.OnTapReplay);

        Make<MatchRewardManager>("MatchReward", canvas);
        MatchRewardDefaultDialog reward = Dialog<MatchRewardDefaultDialog>("RewardDialog", canvas);
        Set(reward, "quantityText", Make<Text>("RewardCoins", reward.transform));
        MakeButton("ClaimButton", reward.transform, reward.OnTapClaimButton);
        MatchRewardAdDialog adReward = Dialog<MatchRewardAdDialog>("RewardVideoDialog", canvas);
        Set(adReward, "quantityText", Make<Text>("RewardCoins", adReward.transform));
        MakeButton("DoubleButton", adReward.transform, adReward.OnTapDoubleRewardButton);
        MakeButton("NoThanksButton", adReward.transform, adReward.OnTapDismissButton);
    }

    /// <summary>
    /// An inactive label whose words the console shows each time it is shown.
    /// </summary>
    static GameObject Shown(string name, Transform parent, string words)
    {
        GameObject label = Make(name, parent, typeof(Text), typeof(ShownText));
        label.GetComponent<ShownText>().words = words;
        label.SetActive(false);
        return label;
    }
}
