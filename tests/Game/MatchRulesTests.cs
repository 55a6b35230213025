using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A match's rules through GameCore and StandardRuntime in GameScene as the example builds it (the shipped team
/// prefab's formations): the player's side driven by key presses (K tosses and passes, J strikes), the AI's by
/// TeamOpponentAI, the score read off the score board.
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

    /// <summary>
    /// A new player's save with the GameData the menu's exhibition setup leaves (T1 against the team at the stadium,
    /// in the mode, over the rounds), and GameScene opened as the example builds it.
    /// </summary>
    internal static void Open(string team2, string stadium, int rounds, GamePlayMode mode)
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
        Scenes.Register();
        Application.LoadLevel("GameScene");
    }

    /// <summary>Starts a match with T1 against team2 (T2) in the mode, over the rounds, with the AI's dice seeded.</summary>
    private void Start(GamePlayMode mode, int rounds, int seed, string team2 = "T2")
    {
        Open(team2, "S1", rounds, mode);
        core = MenuScene.Find<GameCore>();
        ball = MenuScene.Find<BallController>();
        scoreTop = GameObject.Find("ScoreTop").GetComponent<Text>();
        scoreBottom = GameObject.Find("ScoreBottom").GetComponent<Text>();
        matchTop = GameObject.Find("MatchTop").GetComponent<Text>();
        matchBottom = GameObject.Find("MatchBottom").GetComponent<Text>();
        InGameUIManager ui = MenuScene.Find<InGameUIManager>();
        hintBoard = ui.GetHintBox().transform.Find("Board");
        resultBoard = ui.GetResultBoard();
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
    public void ALateStrongPress_ChoosesOnlyAmongTheActionsTheBallIsStillAbove()
    {
        // The README's keys: K, then J every half second from a second on. A J when the rally's ball is coming down
        // below 1.8 m is late for the spike's and the sunback's contacts, so no strike (a flat kick over) follows it.
        Start(GamePlayMode.INGAME, 1, 1);
        bool late = false;
        int strikes = 0;
        float previousY = 0f;
        for (int frame = 0; Points < 12 && frame < 36000; frame++)
        {
            Trajectory path = ball.Trajectory;
            float y = ball.Ball.transform.position.y;
            bool strong = frame % 240 >= 60 && frame % 30 == 0;
            if (strong || frame % 240 == 0)
            {
                Engine.PressKey(strong ? KeyCode.J : KeyCode.K);
            }
            Engine.Step();
            Trajectory next = ball.Trajectory;
            if (next != path && next != null && next.VO.StartPoint.z < 0f && next.EndPoint.z > -0.3f && next.GetPosition(next.Duration / 2f).y < 3f)
            {
                strikes++;
                Assert.False(late, "a strike from " + next.VO.StartPoint);
            }
            late = next == path && path != null && path.EndPoint.y < 0.5f && (late || strong && y < Mathf.Min(previousY, 1.8f));
            previousY = y;
        }
        Assert.True(strikes > 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AStrike_MeetsTheBallWhereItCameDownThroughTheStrikesHeightClearOfTheNet()
    {
        // J as each ball comes down on the player's side. A strike meets the ball at the spike's 2.2 m or the
        // sunback's 1.9 m where it came down through that height more than a metre from the net: a ball above
        // 2.2 m only near the net gets no spike, one above 1.9 m only near it no strike.
        Start(GamePlayMode.INGAME, 1, 1);
        Assert.True(PlayUntil(() => Points == 12, KeyCode.J));
        int strikes = 0;
        for (int i = 1; i < launches.Count; i++)
        {
            Trajectory strike = launches[i], before = launches[i - 1];
            if (strike.VO.StartPoint.z < 0f && strike.EndPoint.z > -0.3f && strike.GetPosition(strike.Duration / 2f).y < 3f && before.EndPoint.y < 0.5f)
            {
                float clear = 0f;
                for (float time = 0f; time < before.Duration; time += 0.01f)
                {
                    Vector3 position = before.GetPosition(time);
                    clear = position.z < -1f ? Mathf.Max(clear, position.y) : clear;
                }
                strikes++;
                Assert.True(clear > (strike.VO.StartPoint.y > 1.9f ? 2.2f : 1.9f), "a strike from " + strike.VO.StartPoint + ", the ball " + clear + " m high clear of the net");
            }
        }
        Assert.True(strikes > 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACounterAttack_AimsOutIndirectOrDirect_ByTheSharesOfTheAIsTable()
    {
        // New Zealand's players (intelligence 65 to 68) play the exhibition table's level 2: of the counter-attacks,
        // 0.2 are aimed out of the court, 0.1 indirect (at a random player of the other side) and 0.7 direct.
        string log = MenuScene.Logged(() =>
        {
            Start(GamePlayMode.INGAME, 1, 1, "T11");
            Assert.True(PlayUntil(() => Points == 15, KeyCode.J));
        });
        string[] lines = log.Split('\n');
        int outs = lines.Count(line => line.StartsWith("Counter Attack: Out of court"));
        int indirect = lines.Count(line => line.StartsWith("Counter Attack: Indirect"));
        int direct = lines.Count(line => line.StartsWith("Counter Attack: Direct"));
        Assert.True(indirect > 0 && outs > indirect && direct > outs, outs + " out, " + indirect + " indirect, " + direct + " direct");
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
