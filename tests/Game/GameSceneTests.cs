using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The GameScene as the example builds it, opened from the GameData the menu's exhibition setup leaves.
/// </summary>
public class GameSceneTests
{
    [Fact]
    public void GameScene_OpensWithBothTeamsOnTheirSides_AndTheBallAtTheServer()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        DatabaseManager databases = new GameObject("Databases").AddComponent<DatabaseManager>();
        databases.LoadDatabase(DatabaseType.TeamDatabase);
        databases.LoadDatabase(DatabaseType.StadiumDatabase);
        databases.LoadDatabase(DatabaseType.EffectDatabase);
        GameData data = GameDataManager.Instance.GameData;
        data.Team1 = databases.TeamDatabase.GetTeamData("T1");
        data.Team2 = databases.TeamDatabase.GetTeamData("T3");
        data.Stadium = databases.StadiumDatabase.GetStadiumData("S2");
        data.EffectPackage1 = databases.EffectDatabase.GetPackage("E1");
        data.EffectPackage2 = databases.EffectDatabase.GetPackage(data.Team2.EffectID);
        data.GameRoundMode = 3;
        data.GamePlayMode = GamePlayMode.INGAME;

        Application.LoadLevel("GameScene");
        Engine.Run(3f);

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
        Assert.False(ball.IsFlying);
        Assert.True(Vector3.Distance(feeder.position, ball.Ball.transform.position) < 1.5f, "ball at " + ball.Ball.transform.position);
        Assert.Equal("0", GameObject.Find("ScoreTop").GetComponent<Text>().text);
        Assert.Equal("MALAYSIA", GameObject.Find("CountryBottom").GetComponent<Text>().text);
        Assert.Empty(Engine.Exceptions);
    }
}
