using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The GameScene as the example builds it, opened from the GameData the menu's exhibition setup leaves.
/// </summary>
public class GameSceneTests
{
    /// <summary>Opens GameScene for T1 against Malaysia (T3) over the rounds.</summary>
    private static void Open(int rounds)
    {
        MatchRulesTests.Open("T3", "S2", rounds, GamePlayMode.INGAME);
        Engine.Run(3f);
    }

    [Fact]
    public void GameScene_OpensWithBothTeamsOnTheirSides_AndTheBallAtTheServer()
    {
        Open(3);

        CharacterManager characters = Object.FindObjectsOfType<CharacterManager>().Single();
        Assert.Equal(2, characters.getTeamManagerList.Count);
        foreach (TeamManager team in characters.getTeamManagerList)
        {
            float side = team.PlayerSlot == PlayerSlot.PLAYER_1 ? -1f : 1f;
            foreach (CharacterRole role in new[] { CharacterRole.TEKONG, CharacterRole.FEEDER, CharacterRole.STRIKER })
            {
                Vector3 position = team.GetCharacter(role).transform.position;
                Assert.True(position.z * side > 0f && Mathf.Abs(position.z) < 6.7f && Mathf.Abs(position.x) < 3.05f, role + " of " + team.PlayerSlot + " at " + position);
            }
        }

        // PLAYER_1 serves first: the ball waits in its feeder's hands, still.
        BallController ball = Object.FindObjectsOfType<BallController>().Single();
        Transform feeder = characters.getCharacterController(CharacterRole.FEEDER, PlayerSlot.PLAYER_1).transform;
        Assert.Equal("pro_takraw_01", ball.Ball.name);
        Assert.Null(ball.Trajectory);
        Assert.True(Vector3.Distance(feeder.position, ball.Ball.transform.position) < 1.5f, "ball at " + ball.Ball.transform.position);
        Assert.Equal("0", GameObject.Find("ScoreTop").GetComponent<Text>().text);
        Assert.Equal("MALAYSIA", GameObject.Find("CountryBottom").GetComponent<Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Plays the open game to its result board as a player who presses in time: K when the ball rests on the
    /// player's side (the serve's toss), J as the tossed ball comes down to the tekong and as each ball comes down
    /// on the player's side. Returns what the game logged.
    /// </summary>
    private static string Play()
    {
        BallController ball = MenuScene.Find<BallController>();
        GameObject board = MenuScene.Find<InGameUIManager>().GetResultBoard().gameObject;
        return MenuScene.Logged(() =>
        {
            Trajectory pressed = null;
            float lastY = 0f;
            for (int frame = 0; !board.activeSelf && frame < 200000; frame++)
            {
                Trajectory path = ball.Trajectory;
                Vector3 position = ball.Ball.transform.position;
                if (path == null && position.z < 0f && frame % 30 == 0)
                {
                    Engine.PressKey(KeyCode.K);
                }
                else if (path != null && path != pressed && path.EndPoint.z < -0.5f && position.z < -0.5f && position.y < lastY
                    && position.y < (path.EndPoint.y > 0.5f ? 1.5f : 2.6f))
                {
                    pressed = path;
                    Engine.PressKey(KeyCode.J);
                }
                lastY = position.y;
                Engine.Step();
            }
            Engine.Run(4f);
        });
    }

    private static void Tap(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Run(3f);
    }

    [Fact]
    public void AWin_PaysTheRewardThatTheRewardedVideoDoubles_AndTheSecondWinShowsTheInterstitial()
    {
        // T1 against T2 over one match, won, then replayed and won again.
        MatchRulesTests.Open("T2", "S1", 1, GamePlayMode.INGAME);
        Random.InitState(1);
        string first = Play();
        Assert.NotNull(GameObject.Find("Win"));
        Assert.Equal(500, GameDataManager.Instance.GameProgress.Coins);
        Tap("DoubleButton");
        Assert.Equal(1000, GameDataManager.Instance.GameProgress.Coins);
        Tap("ReplayButton");
        Engine.Run(3f);
        string second = Play();
        Assert.NotNull(GameObject.Find("Win"));

        // The interstitial ad follows every second win of the program's run, counted on from any earlier win: so
        // one of the two wins, and only one, shows it.
        Assert.NotEqual(first.Contains("[Ads] video ad"), second.Contains("[Ads] video ad"));
        Object.DestroyImmediate(GameDataManager.Instance.gameObject);
        Assert.Equal(1500, GameDataManager.Instance.GameProgress.Coins);
        Assert.Empty(Engine.Exceptions);
    }
}
