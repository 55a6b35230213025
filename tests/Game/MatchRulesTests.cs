using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A match's rules through GameCore and StandardRuntime as GameScene joins them: the player's side driven by key
/// presses (K tosses and passes, J strikes), the AI's by TeamOpponentAI, the score read off the score board.
/// </summary>
public class MatchRulesTests
{
    private GameCore core;
    private BallController ball;
    private Text scoreTop, scoreBottom, matchTop, matchBottom;
    private Transform hintBoard;
    private ResultBoard resultBoard;
    private readonly List<BallCollisionEventArgs> hits = new List<BallCollisionEventArgs>();
    private readonly List<string> hints = new List<string>();
    private readonly List<Trajectory> launches = new List<Trajectory>();
    private Trajectory pressed;
    private float lastY;

    /// <summary>Sets a serialized field as the scene file does.</summary>
    private static void Set(object target, string field, object value)
    {
        Type type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
        {
            type = type.BaseType;
        }
        type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        return g.AddComponent<T>();
    }

    private static void Spots(Component formation, params float[] xz)
    {
        string[] names = { "tekongPos", "feederPos", "strikerPos", "strikerPos2", "strikerPos3", "demoBallPos" };
        for (int i = 0; i < xz.Length / 2; i++)
        {
            Transform spot = new GameObject("Spot").transform;
            spot.SetParent(formation.transform, false);
            spot.localPosition = new Vector3(xz[2 * i], 0f, xz[2 * i + 1]);
            Set(formation, formation is FormationCounter ? names[i + 2] : names[i], spot);
        }
    }

    private Text Label(ScoreBoard board, string field)
    {
        ScorePopText label = Make<ScorePopText>(field, board.transform);
        Text text = Make<Text>(field + "Text", label.transform);
        Set(label, "text", text);
        Set(label, "glowEffect", Make<Image>("Glow", label.transform));
        Set(board, field, label);
        return text;
    }

    /// <summary>
    /// GameScene's objects: the court, the ball, the characters' manager with the team (its formations facing the
    /// net from its half) and the player's keyboard, the score board, hint box and result board; the scene load
    /// fills the other references.
    /// </summary>
    private void Build()
    {
        Grid grid = Make<Grid>("Grid");
        ball = Make<BallController>("pro_takraw_01");
        CharacterManager characters = Make<CharacterManager>("CharacterManager");
        characters.Input_Manager = characters.gameObject.AddComponent<InputManager>();
        characters.Input_Manager.keyBoard = characters.gameObject.AddComponent<KeyBoard>();
        characters.CenterPoint = grid.transform;
        characters.Team = new GameObject("Team");
        characters.Team.transform.position = new Vector3(0f, -50f, 0f);
        characters.Team.AddComponent<TeamManager>();
        Spots(Make<FormationServe>("Serve", characters.Team.transform), 0f, -1f, -1.5f, 1.8f, 1.5f, 1.8f);
        Spots(Make<FormationDefenceServe>("DefenceServe", characters.Team.transform), 0f, -0.5f, -2f, 1.5f, 2f, 1.5f);
        Spots(Make<FormationCounter>("Counter", characters.Team.transform), 1f, 2.2f, 0f, 2.2f, -1f, 2.2f);
        Spots(Make<FormationDefenceCounter>("DefenceCounter", characters.Team.transform), 1.5f, 0f, -1.5f, 0f, 0f, 2.2f, 1f, 2.2f, -1f, 2.2f, 0f, 1f);
        Make<GameCommandTranslator>("Translator").inputManager = characters.Input_Manager;

        Canvas canvas = Make<Canvas>("Canvas");
        ScoreBoard board = Make<ScoreBoard>("ScoreBoard", canvas.transform);
        scoreTop = Label(board, "labelScoreTop");
        scoreBottom = Label(board, "labelScoreBottom");
        matchTop = Label(board, "labelMatchTop");
        matchBottom = Label(board, "labelMatchBottom");
        HintBox hintBox = Make<HintBox>("HintBox", canvas.transform);
        hintBoard = Make<RectTransform>("Board", hintBox.transform).transform;
        Set(hintBox, "board", hintBoard);
        foreach (PropertyInfo id in typeof(InteractiveTutorialAction).GetProperties(BindingFlags.Static | BindingFlags.Public))
        {
            new GameObject((string)id.GetValue(null)).transform.SetParent(hintBoard, false);
        }
        resultBoard = Make<ResultBoard>("ResultBoard", canvas.transform);
        Set(resultBoard, "shareButton", Make<FBShareButton>("ShareButton", resultBoard.transform));
        Make<InGameUIManager>("InGameUI", canvas.transform);
        core = Make<GameCore>("GameCore");
    }

    /// <summary>
    /// A new player's save and the GameData the menu's exhibition setup leaves: T1 against the team at the stadium.
    /// </summary>
    internal static void NewGame(string team2, string stadium, int rounds, GamePlayMode mode)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        DatabaseManager databases = new GameObject("Databases").AddComponent<DatabaseManager>();
        databases.LoadDatabase(DatabaseType.TeamDatabase);
        databases.LoadDatabase(DatabaseType.StadiumDatabase);
        databases.LoadDatabase(DatabaseType.EffectDatabase);
        GameData data = GameDataManager.Instance.GameData;
        data.Team1 = databases.TeamDatabase.GetTeamData("T1");
        data.Team2 = databases.TeamDatabase.GetTeamData(team2);
        data.Stadium = databases.StadiumDatabase.GetStadiumData(stadium);
        data.EffectPackage1 = databases.EffectDatabase.GetPackage("E1");
        data.EffectPackage2 = databases.EffectDatabase.GetPackage(data.Team2.EffectID);
        data.GameRoundMode = rounds;
        data.GamePlayMode = mode;
    }

    /// <summary>Starts a match with T1 against T2 in the mode, over the rounds, with the AI's dice seeded.</summary>
    private void Start(GamePlayMode mode, int rounds, int seed)
    {
        NewGame("T2", "S1", rounds, mode);
        Engine.RegisterScene("MatchRulesScene", Build);
        Application.LoadLevel("MatchRulesScene");
        ball.OnCollision += (sender, e) => hits.Add(e);
        UnityEngine.Random.InitState(seed);
    }

    private static int Score(Text text)
    {
        int score;
        return int.TryParse(text.text, out score) ? score : 0;
    }

    private string Hint
    {
        get
        {
            for (int i = 0; i < hintBoard.childCount; i++)
            {
                if (hintBoard.GetChild(i).gameObject.activeSelf)
                {
                    return hintBoard.GetChild(i).name;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One frame of the player: K to toss when the ball rests on its side, J as the tossed ball comes down to the
    /// tekong, and the rally key (if any) as a ball comes down on its side; a hint is answered with its action.
    /// </summary>
    private void Frame(KeyCode? rally)
    {
        Engine.Step();
        Trajectory path = ball.Trajectory;
        Vector3 position = ball.Ball.transform.position;
        if (path != null && !launches.Contains(path))
        {
            launches.Add(path);
            lastY = position.y;
        }
        if (Time.timeScale == 0f && Hint != null && Time.frameCount % 20 == 0)
        {
            hints.Add(Hint);
            string[] strike = { InteractiveTutorialAction.ServeStrike, InteractiveTutorialAction.RollSpikeChance, InteractiveTutorialAction.ThreeTouchesRule };
            string[] pass = { InteractiveTutorialAction.ServeToss, InteractiveTutorialAction.Retrieve, InteractiveTutorialAction.Pass };
            Engine.PressKey(strike.Contains(Hint) ? KeyCode.J : pass.Contains(Hint) ? KeyCode.K : KeyCode.Mouse0);
        }
        else if (path == null && position.z < 0f && Time.frameCount % 30 == 0)
        {
            Engine.PressKey(KeyCode.K);
        }
        else if (path != null && path != pressed && path.EndPoint.z < -0.5f && position.z < -0.5f && position.y < lastY
            && (path.EndPoint.y > 0.5f ? position.y < 1.5f : rally != null && position.y < 2.6f))
        {
            pressed = path;
            Engine.PressKey(path.EndPoint.y > 0.5f ? KeyCode.J : rally.Value);
        }
        lastY = position.y;
    }

    /// <summary>Plays frames until the condition holds (false after the limit).</summary>
    private bool PlayUntil(Func<bool> condition, KeyCode? rally = null, float seconds = 600f)
    {
        for (int i = 0; i < seconds / Engine.FrameTime; i++)
        {
            if (condition())
            {
                return true;
            }
            Frame(rally);
        }
        return false;
    }

    private int Points
    {
        get { return Score(scoreTop) + Score(scoreBottom); }
    }

    /// <summary>The side the ball was played from on each launch since the serve, last first.</summary>
    private List<PlayerSlot> Touches
    {
        get
        {
            var sides = new List<PlayerSlot>();
            for (int i = launches.Count - 1; i >= 0 && launches[i].EndPoint.y < 0.5f; i--)
            {
                sides.Add(launches[i].VO.StartPoint.z < 0f ? PlayerSlot.PLAYER_1 : PlayerSlot.PLAYER_2);
            }
            return sides;
        }
    }

    [Fact]
    public void ARally_EndsWithAPoint_ForTheSideAcrossFromWhereTheBallLanded()
    {
        Start(GamePlayMode.INGAME, 3, 1);
        Assert.True(PlayUntil(() => Points == 1));

        // The player served, the AI played the ball back over the net, and it came down inside the player's court.
        List<PlayerSlot> touches = Touches;
        Assert.Equal(PlayerSlot.PLAYER_1, touches.Last());
        Assert.Equal(PlayerSlot.PLAYER_2, touches.First());
        BallCollisionEventArgs landing = hits.Last();
        Assert.Equal(BallColliderType.Ground, landing.ColliderType);
        Assert.Equal(CourtEvent.INNER_COURT, landing.CourtEvent);
        Assert.True(landing.Position.z < 0f);
        Assert.Equal(0, Score(scoreTop));
        Assert.Equal(1, Score(scoreBottom));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFourthTouch_IsAFault_ThePointGoesOverWithTheBallInTheAir()
    {
        Start(GamePlayMode.INGAME, 3, 1);
        int before = 0, rallyHits = 0;
        Assert.True(PlayUntil(() =>
        {
            if (Points != before)
            {
                before = Points;
                rallyHits = hits.Count;
            }
            return Touches.Count >= 3 && Touches.Take(3).All(side => side == PlayerSlot.PLAYER_1);
        }, KeyCode.K));
        int top = Score(scoreTop), bottom = Score(scoreBottom);

        // The player's third touch passed the ball again instead of sending it over: the fourth touch is a fault.
        Assert.True(PlayUntil(() => Points != top + bottom, KeyCode.K, 10f));
        Assert.Equal(top, Score(scoreTop));
        Assert.Equal(bottom + 1, Score(scoreBottom));
        Assert.Equal(3, Touches.TakeWhile(side => side == PlayerSlot.PLAYER_1).Count());
        Assert.DoesNotContain(hits.Skip(rallyHits), h => h.Player == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASet_IsWonAt21WithATwoPointLead_AndTheServiceChangesEveryThreePoints()
    {
        Start(GamePlayMode.INGAME, 1, 2);
        var servers = new List<KeyValuePair<int, PlayerSlot>>();
        int tossed = 0;
        Assert.True(PlayUntil(() =>
        {
            foreach (Trajectory toss in launches.Skip(tossed).Where(path => path.EndPoint.y > 0.5f))
            {
                servers.Add(new KeyValuePair<int, PlayerSlot>(Points, toss.VO.StartPoint.z < 0f ? PlayerSlot.PLAYER_1 : PlayerSlot.PLAYER_2));
            }
            tossed = launches.Count;
            return resultBoard.gameObject.activeSelf;
        }));

        int winner = Math.Max(Score(scoreTop), Score(scoreBottom)), loser = Math.Min(Score(scoreTop), Score(scoreBottom));
        Assert.True(winner == 21 && loser <= 19 || winner > 21 && winner - loser == 2 || winner == 25, winner + "-" + loser);
        Assert.Equal(1, Score(matchTop) + Score(matchBottom));
        Assert.Equal(Points, servers.Count);
        foreach (KeyValuePair<int, PlayerSlot> serve in servers.Where(serve => serve.Key < 38))
        {
            Assert.Equal(serve.Key / 3 % 2 == 0 ? PlayerSlot.PLAYER_1 : PlayerSlot.PLAYER_2, serve.Value);
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AGame_OfGameRoundModeMatches_EndsWhenOneSideWinsMost_AndPaysItsRewardSaved()
    {
        Start(GamePlayMode.INGAME, 3, 3);
        Assert.True(PlayUntil(() => resultBoard.gameObject.activeSelf, null, 1200f));
        Engine.Run(5f);

        // Best of three: the AI took two matches, so the third was never played; a loss pays 100 + 2 * 25 coins.
        Assert.Equal(0, Score(matchTop));
        Assert.Equal(2, Score(matchBottom));
        Assert.Equal(150, GameDataManager.Instance.GameProgress.Coins);
        UnityEngine.Object.DestroyImmediate(GameDataManager.Instance.gameObject);
        Assert.Equal(150, GameDataManager.Instance.GameProgress.Coins);
        // The session's analytics: each match and the game lost, and the actions played.
        StatisticsManager.Instance.SaveCurrentSessionToLocal(false);
        string analytics = PlayerPrefs.GetString("LOCAL_ANALYTICS");
        Assert.Contains("Match: Lose", analytics);
        Assert.Contains("Game: Lose", analytics);
        Assert.Contains("Gameplay: Serve", analytics);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Pause_FreezesTheRally_AndResumeGoesOnAfterTheCountdown()
    {
        Start(GamePlayMode.INGAME, 3, 1);
        Assert.True(PlayUntil(() => launches.Count == 2));
        Engine.Run(0.3f);
        Vector3 position = ball.Ball.transform.position;

        core.OnTapPause();
        Engine.Run(2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(position, ball.Ball.transform.position);
        core.OnTapResume();
        Engine.Run(2.5f);
        Assert.Equal(position, ball.Ball.transform.position);
        Engine.Run(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(position, ball.Ball.transform.position);
        Assert.True(PlayUntil(() => Points == 1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Tutorial_StepsThroughItsHintsInOrder_HoldingTheGameUntilEachIsAnswered()
    {
        Start(GamePlayMode.TUTORIAL, 3, 1);
        Assert.True(PlayUntil(() => Hint != null));
        Assert.Equal(InteractiveTutorialAction.ServeToss, Hint);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(PlayUntil(() => hints.Distinct().Count() == 9, KeyCode.K));

        Assert.Equal(new[]
        {
            InteractiveTutorialAction.ServeToss, InteractiveTutorialAction.ServeStrike, InteractiveTutorialAction.Retrieve,
            InteractiveTutorialAction.Pass, InteractiveTutorialAction.SwitchTarget, InteractiveTutorialAction.RollSpikeChance,
            InteractiveTutorialAction.BallLanding, InteractiveTutorialAction.ServiceOver, InteractiveTutorialAction.ThreeTouchesRule
        }, hints.Distinct());
        Assert.Equal(0, GameDataManager.Instance.GameProgress.Coins);
        Assert.Empty(Engine.Exceptions);
    }
}
