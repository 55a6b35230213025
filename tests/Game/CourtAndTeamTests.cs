using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The court and the teams: Grid's cells as TeamOpponentAI reads them, and, on the teams GameScene makes from the
/// shipped Team prefab, a team's formations, the character sent to the ball, and the AI's decision as GameCommands.
/// </summary>
public class CourtAndTeamTests
{
    /// <summary>
    /// GameScene as the example builds it, T1 against T2: CharacterManager.CreateGame has made both teams from the
    /// shipped Team prefab, and PLAYER_1 stands ready to serve.
    /// </summary>
    private static CharacterManager Open()
    {
        MatchRulesTests.Open("T2", "S1", 1, GamePlayMode.INGAME);
        Engine.Run(3f);
        return MenuScene.Find<CharacterManager>();
    }

    private static Transform[] Side(TeamManager team)
    {
        return new[] { team.GetCharacter(CharacterRole.TEKONG).transform, team.GetCharacter(CharacterRole.FEEDER).transform, team.GetCharacter(CharacterRole.STRIKER).transform };
    }

    private static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void GridCells_FollowTheLayoutTheAIAimsWith()
    {
        Engine.Reset();
        Grid grid = new GameObject("Grid").AddComponent<Grid>();

        for (int cell = 0; cell < 40; cell++)
        {
            for (int sub = 0; sub < 9; sub++)
            {
                Vector3 position = grid.GetPosition(cell, sub);
                Assert.Equal(cell, grid.GetCell(position));
                Assert.Equal(sub, grid.GetSubCell(position));
            }
            // Columns 1-3 of rows 1-6 are the inner court; the AI stands in cells 0-19 (+z), the player in 20-39.
            int row = cell / 5, column = cell % 5;
            Assert.Equal(row >= 1 && row <= 6 && column >= 1 && column <= 3, grid.IsWithinInnerCourt(grid.GetPosition(cell)));
            Assert.Equal(cell < 20, grid.GetPosition(cell).z > 0f);
        }
        // Sub-cell + 3 is one sub-row further toward PLAYER_1's back line, and cell + 5 carries on from sub-row 2.
        Assert.True(grid.GetPosition(22, 7).z > grid.GetPosition(27, 1).z);
        Assert.Equal(grid.GetPosition(22, 7).z - grid.GetPosition(22, 4).z, grid.GetPosition(27, 1).z - grid.GetPosition(22, 7).z, 3);
        Assert.True(grid.GetPosition(15).z - grid.GetPosition(20).z < grid.HalfCourtBounds.size.z * 0.5f);
        Assert.Equal(6.7f, grid.InnerHalfCourtBounds.size.z, 3);
    }

    [Fact]
    public void ACourtAwayFromTheOrigin_HasBothTeamsOnItsCentreLine()
    {
        MatchRulesTests.Open("T2", "S1", 1, GamePlayMode.INGAME);
        GameObject.Find("Grid").transform.position = new Vector3(4f, 0f, 0f);
        Engine.Run(3f);

        AssertNear(new Vector3(4f, 0f, -3.35f), GameObject.Find("Team 1").transform.position);
        AssertNear(new Vector3(4f, 0f, 3.35f), GameObject.Find("Team 2").transform.position);
    }

    [Fact]
    public void ATeam_StandsInItsServeFormation_AndWalksIntoTheDefenceFormation()
    {
        CharacterManager characters = Open();
        TeamManager team = characters.getTeamManagerList[0];
        FormationServe serve = team.GetComponentInChildren<FormationServe>();
        FormationDefenceServe defence = team.GetComponentInChildren<FormationDefenceServe>();
        CharacterController tekong = team.GetCharacter(CharacterRole.TEKONG);
        CharacterController feeder = team.GetCharacter(CharacterRole.FEEDER);
        CharacterController striker = team.GetCharacter(CharacterRole.STRIKER);

        AssertNear(serve.tekongPos.position, tekong.transform.position);
        AssertNear(serve.feederPos.position, feeder.transform.position);
        AssertNear(serve.strikerPos.position, striker.transform.position);
        Assert.True(tekong.transform.position.z < 0f);
        Assert.Same(tekong, team.GetMainCharacter);

        // The player steers the main character (as a MOVE command hands it over): it stays where the player leaves
        // it until the computer takes it over.
        characters.SetMainCharacterUnderAiCountrol(false, PlayerSlot.PLAYER_1);
        characters.SetTeamFormationState(FormationState.DEFENCE_SERVE, PlayerSlot.PLAYER_1);
        Engine.Run(2f);

        AssertNear(serve.tekongPos.position, tekong.transform.position);
        AssertNear(defence.feederPos.position, feeder.transform.position);
        AssertNear(defence.strikerPos.position, striker.transform.position);
        AssertNear(defence.feederPos.rotation * Vector3.forward, feeder.transform.rotation * Vector3.forward);
        characters.SetMainCharacterUnderAiCountrol(true, PlayerSlot.PLAYER_1);
        Engine.Run(1f);
        AssertNear(defence.tekongPos.position, tekong.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCharacterSentToTheBall_ReachesItsLandingPoint_AndPlaysTheAction()
    {
        // PLAYER_1 stands in the defence of the serve, as a round that the AI serves starts.
        CharacterManager characters = Open();
        characters.SetTeamFormationState(FormationState.DEFENCE_SERVE, PlayerSlot.PLAYER_1);
        characters.ResetRound();
        TeamManager team = characters.getTeamManagerList[0];
        Grid grid = MenuScene.Find<Grid>();
        Vector3 land = grid.GetPosition(31);
        Vector3 hit = land + new Vector3(0f, 0.5f, 0.3f);
        var states = new List<AnimationStateType>();

        CharacterController receiver = team.DetectBall(land);
        Assert.Equal(CharacterRole.TEKONG, receiver.Role);
        team.ChangeMainCharacter(receiver);
        receiver.OnAnimationState += (state, character, slot) => states.Add(state);
        Assert.False(team.PlayerAtTheBallLandPos(1f));
        float travel = team.TimeToReach(AnimationsType.FRONTBLOCK_RIGHT, receiver, hit, land, StandPositionType.BEST_POSITION);
        team.SetPlayerActionPosition(AnimationsType.FRONTBLOCK_RIGHT, receiver, hit, land, StandPositionType.BEST_POSITION, true, travel, 0.2f, 1f);
        Engine.Run(travel);

        // The ball comes from the net (+z); the right foot meets it, so the body stands its reach to the left.
        AssertNear(new Vector3(hit.x - AnimationManager.GetReach(AnimationsType.FRONTBLOCK_RIGHT), 0f, hit.z), receiver.transform.position);
        Assert.True(team.PlayerAtTheBallLandPos(1f));
        AssertNear(Vector3.forward, receiver.transform.rotation * Vector3.forward);

        float contact = AnimationManager.GetHitTime(AnimationsType.FRONTBLOCK_RIGHT);
        team.PlayCharacterAnimation(AnimationsType.FRONTBLOCK_RIGHT, receiver, 0.2f, 1f);
        Engine.Run(0.2f + contact - 0.05f);
        Assert.Equal(new[] { AnimationStateType.START_STATE }, states);
        Engine.Run(0.1f);
        Assert.Equal(AnimationStateType.HIT_STATE, receiver.GetAnimationState());
        Engine.Run(AnimationManager.GetLength(AnimationsType.FRONTBLOCK_RIGHT));
        Assert.Equal(new[] { AnimationStateType.START_STATE, AnimationStateType.HIT_STATE, AnimationStateType.END_STATE }, states);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheAIsDecision_BecomesCommands_ForTheBallAndTheAction()
    {
        CharacterManager characters = Open();
        Transform[] side1 = Side(characters.getTeamManagerList[0]);
        Transform[] side2 = Side(characters.getTeamManagerList[1]);
        Grid grid = MenuScene.Find<Grid>();
        TeamOpponentAI ai = MenuScene.Find<TeamOpponentAI>();
        Random.InitState(7);

        var serve = new ActionData { actionType = ActionType.ServeKick, curveType = CurveType.StrikeSlow, isStrongAttack = true };
        List<GameCommand> commands = ai.ComputeBallDecision(GameState.Serve, side1, side2, Vector3.zero, 0, 0, 0, new List<ActionData> { serve });

        // The serve is aimed at the other half (out of court only on a rare roll), then the action follows.
        Assert.Equal(2, commands.Count);
        Assert.Equal(GameCommandEvent.BALL, commands[0].GameCommandEvent);
        Assert.Equal(PlayerType.AI, commands[0].PlayerType);
        Assert.Equal(PlayerSlot.PLAYER_2, commands[0].PlayerSlot);
        Assert.True(commands[0].Position.z < 0f && commands[0].IsSuccess);
        Assert.Equal(GameCommandEvent.STRONG, commands[1].GameCommandEvent);
        Assert.Same(serve, commands[1].Action);

        var pass = new ActionData { actionType = ActionType.BlockFront, curveType = CurveType.LiftUp, isReachable = true, impactPoint = Vector3.up };
        commands = ai.ComputeBallDecision(GameState.Normal, side1, side2, grid.GetPosition(12), 0, 0, 1, new List<ActionData> { pass });

        // A pass goes to a teammate of the touching character.
        Assert.Equal(GameCommandEvent.WEAK, commands[1].GameCommandEvent);
        Assert.Contains(commands[0].Position, new[] { side2[1].position, side2[2].position });
    }
}
