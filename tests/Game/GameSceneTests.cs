using System.Linq;
using System.Reflection;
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

    [Fact]
    public void AWin_PaysTheRewardThatTheRewardedVideoDoubles_AndTheSecondWinShowsTheInterstitial()
    {
        Open(1);
        // One win since the last interstitial: this second one shows it, which restarts the count.
        FieldInfo wins = typeof(GameCore).GetField("adWinCounter", BindingFlags.Static | BindingFlags.NonPublic);
        wins.SetValue(null, 1);

        // The player wins the one match by 6 points.
        MenuScene.EndGame(PlayerSlot.PLAYER_1, 6, 1, 0);
        Assert.Equal(0, wins.GetValue(null));
        Assert.Equal(500, GameDataManager.Instance.GameProgress.Coins);
        GameObject.Find("DoubleButton").GetComponent<Button>().onClick.Invoke();
        Engine.Run(3f);

        Object.DestroyImmediate(GameDataManager.Instance.gameObject);
        Assert.Equal(1000, GameDataManager.Instance.GameProgress.Coins);
        Assert.Empty(Engine.Exceptions);
    }
}
