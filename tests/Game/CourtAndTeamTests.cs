using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The court and the teams: Grid's cells as TeamOpponentAI reads them, a team's formations, the character sent
/// to the ball, and the AI's decision as GameCommands.
/// </summary>
public class CourtAndTeamTests
{
    private static Transform Spot(Component formation, float x, float z, float yaw = 0f)
    {
        Transform spot = new GameObject("Spot").transform;
        spot.SetParent(formation.transform);
        spot.localPosition = new Vector3(x, 0f, z);
        spot.localEulerAngles = new Vector3(0f, yaw, 0f);
        return spot;
    }

    private static T Formation<T>(GameObject team) where T : Component
    {
        GameObject formation = new GameObject(typeof(T).Name);
        formation.transform.SetParent(team.transform);
        return formation.AddComponent<T>();
    }

    /// <summary>A team as CharacterManager.CreateTeam sets it up: its half of the court, facing the net, then its three characters.</summary>
    private static TeamManager MakeTeam(Grid grid, PlayerSlot slot, FormationState state)
    {
        GameObject team = new GameObject("Team");
        FormationServe serve = Formation<FormationServe>(team);
        serve.tekongPos = Spot(serve, 0f, -1.5f);
        serve.feederPos = Spot(serve, -1.5f, 2f);
        serve.strikerPos = Spot(serve, 1.5f, 2f);
        FormationDefenceServe defence = Formation<FormationDefenceServe>(team);
        defence.tekongPos = Spot(defence, 0f, -0.5f);
        defence.feederPos = Spot(defence, -2f, 1f, 30f);
        defence.strikerPos = Spot(defence, 2f, 1f, -30f);
        FormationCounter counter = Formation<FormationCounter>(team);
        counter.strikerPos = counter.strikerPos3 = Spot(counter, 1f, 2.5f);
        FormationDefenceCounter defenceCounter = Formation<FormationDefenceCounter>(team);
        defenceCounter.tekongPos = Spot(defenceCounter, 1.5f, 0f);
        defenceCounter.feederPos = Spot(defenceCounter, -1.5f, 0f);
        defenceCounter.strikerPos3 = Spot(defenceCounter, 0f, 2.5f);
        int side = slot == PlayerSlot.PLAYER_1 ? -1 : 1;
        team.transform.position = new Vector3(0f, 0f, side * grid.InnerHalfCourtBounds.size.z * 0.5f);
        team.transform.eulerAngles = new Vector3(0f, side > 0 ? 180f : 0f, 0f);

        TeamManager manager = team.AddComponent<TeamManager>();
        manager.SetState(state);
        manager.AssignBoundry(grid.InnerHalfCourtBounds, grid.HalfCourtBounds, side);
        manager.PlayerSlot = slot;
        var characters = new List<CharacterController>();
        foreach (CharacterRole role in new[] { CharacterRole.TEKONG, CharacterRole.FEEDER, CharacterRole.STRIKER })
        {
            CharacterController character = new GameObject(role.ToString()).AddComponent<CharacterController>();
            character.gameObject.AddComponent<animationController>();
            character.Role = role;
            character.SetAttribute(50, 50, 50);
            character.transform.SetParent(team.transform);
            characters.Add(character);
        }
        manager.SetCharacterList(characters);
        return manager;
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
    public void ATeam_StandsInItsServeFormation_AndWalksIntoTheDefenceFormation()
    {
        Engine.Reset();
        Grid grid = new GameObject("Grid").AddComponent<Grid>();
        TeamManager team = MakeTeam(grid, PlayerSlot.PLAYER_1, FormationState.SERVE);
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

        team.SetState(FormationState.DEFENCE_SERVE);
        Engine.Run(2f);

        // The main character stays where the player leaves it until the computer takes it over.
        AssertNear(serve.tekongPos.position, tekong.transform.position);
        AssertNear(defence.feederPos.position, feeder.transform.position);
        AssertNear(defence.strikerPos.position, striker.transform.position);
        AssertNear(defence.feederPos.rotation * Vector3.forward, feeder.transform.rotation * Vector3.forward);
        tekong.TemporyTurnOffPlayerControl(true);
        Engine.Run(1f);
        AssertNear(defence.tekongPos.position, tekong.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCharacterSentToTheBall_ReachesItsLandingPoint_AndPlaysTheAction()
    {
        Engine.Reset();
        Grid grid = new GameObject("Grid").AddComponent<Grid>();
        TeamManager team = MakeTeam(grid, PlayerSlot.PLAYER_1, FormationState.DEFENCE_SERVE);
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
        Engine.Reset();
        Random.InitState(7);
        Grid grid = new GameObject("Grid").AddComponent<Grid>();
        var player = new CharacterData("C1", "Player", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1,
            CharacterData.HairType.cha_hair_1_T1, "", "", "", "", "", 50, 50, 65, "");
        var teams = new TeamData[2];
        for (int i = 0; i < 2; i++)
        {
            teams[i] = new TeamData("T" + i, "Team", "TM", "F1", new[] { "C1", "C1", "C1" }, "E1", true, 1f);
            teams[i].SetCharactersData(new[] { player, player, player });
        }
        TeamManager team1 = MakeTeam(grid, PlayerSlot.PLAYER_1, FormationState.DEFENCE_SERVE);
        TeamManager team2 = MakeTeam(grid, PlayerSlot.PLAYER_2, FormationState.SERVE);
        Transform[] side1 = Side(team1);
        Transform[] side2 = Side(team2);
        TeamOpponentAI ai = new GameObject("AI").AddComponent<TeamOpponentAI>();
        ai.Init(grid, teams[0], teams[1], 3);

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
