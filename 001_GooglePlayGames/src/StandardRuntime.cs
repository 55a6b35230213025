using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rules of a sepak takraw game, rally scoring. A round is one rally and ends with a point; a match is a set,
/// won at 21 points with a 2-point lead or at the cap of 25; the game is the best of GameData.GameRoundMode
/// matches. The tekong strikes the serve from the feeder's toss; a side may touch the ball up to three times
/// before it goes over the net. The ball landing in a court scores for the other side; landing out, hitting the
/// net or a pole, passing under the net, a tossed ball not struck or a fourth touch scores against the side
/// that played it. Service changes every three points (every point from 20-20); the loser of a match serves
/// first in the next. PLAYER_1 plays through GameCommands (WEAK tosses and passes, STRONG strikes the serve and
/// attacks, MOVE steers; a press is rated by how long before the contact it came), PLAYER_2 through
/// TeamOpponentAI. In TUTORIAL mode the HintBox shows the InteractiveTutorialAction hints one step at a time,
/// pausing the game until the player answers.
/// </summary>
public class StandardRuntime : GameRuntime
{
    private const int PointsToWin = 21;
    private const int PointsCap = 25;
    private const int ServesInTurn = 3;
    private const int MaxTouches = 3;
    private const float AIServeDelay = 1f;
    private const float TossHeight = 3f;
    private const float ServeHeight = 2.6f;
    private const float LiftHeight = 4f;
    private const float SpikeRange = 2.5f;
    private const float NetGap = 1f;
    private const float HintLeadTime = 0.3f;
    private const float SampleStep = 0.02f;

    private enum Phase
    {
        Idle,
        Serve,
        Toss,
        Rally,
        Dead
    }

    /// <summary>
    /// The coming touch: who plays the ball, with which action, when on the ball's path, and where it sends it.
    /// </summary>
    private class Touch
    {
        public CharacterController Character;
        public PlayerSlot Side;
        public ActionData Action;
        public float Time;
        public Vector3 Target;
        public bool Strong;
        public bool Success;
        public ActionRating Rating;
    }

    private static readonly string[] Hints =
    {
        InteractiveTutorialAction.ServeToss, InteractiveTutorialAction.ServeStrike, InteractiveTutorialAction.Retrieve,
        InteractiveTutorialAction.Pass, InteractiveTutorialAction.SwitchTarget, InteractiveTutorialAction.RollSpikeChance,
        InteractiveTutorialAction.BallLanding, InteractiveTutorialAction.ServiceOver, InteractiveTutorialAction.ThreeTouchesRule
    };

    private Dictionary<PlayerSlot, Dictionary<int, int>> results;
    private int[] won;
    private int match;
    private int matchCount;
    private bool tutorial;
    private int hintStep;
    private PlayerSlot server;
    private int serves;
    private Phase phase;
    private PlayerSlot lastHitter;
    private int touches;
    private bool afterServe;
    private Touch touch;
    private CharacterController passTarget;
    private float serveAt;
    private Transform[] team1;
    private Transform[] team2;
    private ScoreBoard scoreBoard;
    private HintBox hintBox;

    public StandardRuntime(string id) : base(id)
    {
    }

    #region GAME FLOW
    protected override void InitInternal()
    {
        GameData data = GameDataManager.Instance.GameData;
        matchCount = data.GameRoundMode;
        tutorial = data.GamePlayMode == GamePlayMode.TUTORIAL;
        team1 = Team(PlayerSlot.PLAYER_1);
        team2 = Team(PlayerSlot.PLAYER_2);
        teamOpponentAI.Init(grid, data.Team1, data.Team2, MaxTouches);
    }

    protected override void InitGUI()
    {
        GameData data = GameDataManager.Instance.GameData;
        scoreBoard = inGameUIManager.GetScoreboard();
        hintBox = inGameUIManager.GetHintBox();
        foreach (PlayerSlot side in new[] { PlayerSlot.PLAYER_1, PlayerSlot.PLAYER_2 })
        {
            TeamData team = side == PlayerSlot.PLAYER_1 ? data.Team1 : data.Team2;
            scoreBoard.UpdateInfo(side, team.TeamFlag.FlagImage, team.TeamName);
            inGameUIManager.GetResultBoard().UpdateInfo(side, team.TeamFlag.FlagImage, team.TeamName);
        }
    }

    protected override void StartGameInternal()
    {
        results = new Dictionary<PlayerSlot, Dictionary<int, int>> { { PlayerSlot.PLAYER_1, new Dictionary<int, int>() }, { PlayerSlot.PLAYER_2, new Dictionary<int, int>() } };
        won = new int[3];
        match = -1;
        server = PlayerSlot.PLAYER_1;
        hintStep = 0;
    }

    protected override void StartMatchInternal()
    {
        match++;
        results[PlayerSlot.PLAYER_1][match] = 0;
        results[PlayerSlot.PLAYER_2][match] = 0;
        serves = 0;
        scoreBoard.UpdateScore(PlayerSlot.PLAYER_1, 0, won[(int)PlayerSlot.PLAYER_1]);
        scoreBoard.UpdateScore(PlayerSlot.PLAYER_2, 0, won[(int)PlayerSlot.PLAYER_2]);
    }

    /// <summary>
    /// Both teams back in their serve formations, the ball in the serving feeder's hands.
    /// </summary>
    protected override IEnumerable StartRoundInternal()
    {
        phase = Phase.Idle;
        touch = null;
        passTarget = null;
        touches = 0;
        lastHitter = server;
        ballController.Stop();
        characterManager.SetTeamFormationState(FormationState.SERVE, server);
        characterManager.SetTeamFormationState(FormationState.DEFENCE_SERVE, Other(server));
        characterManager.ResetRound();
        characterManager.SetMainCharacterUnderAiCountrol(true, PlayerSlot.PLAYER_1);
        Transform feeder = characterManager.getCharacterController(CharacterRole.FEEDER, server).transform;
        ballController.Ball.transform.position = feeder.position + Forward(server) * 0.3f + Vector3.up;
        indicator.HideLanding();
        indicator.MarkCharacter(characterManager.GetMainCharacter(PlayerSlot.PLAYER_1).transform);
        scoreBoard.UpdateCurrentServer(server);
        yield return null;
    }

    public override void PostStartRound()
    {
        phase = Phase.Serve;
        serveAt = Time.time + AIServeDelay;
        if (server == PlayerSlot.PLAYER_1)
        {
            Hint(InteractiveTutorialAction.ServeToss);
        }
    }

    protected override void ProcessInternal()
    {
        foreach (GameCommand command in gameCommandQueue)
        {
            Command(command);
        }
        if (phase == Phase.Serve && server == PlayerSlot.PLAYER_2 && Time.time >= serveAt)
        {
            Toss();
        }
        Trajectory path = ballController.Trajectory;
        if (touch == null || path == null)
        {
            return;
        }
        float left = touch.Time - path.Time;
        if (left <= 0f)
        {
            Play(touch);
        }
        else if (touch.Side == PlayerSlot.PLAYER_1 && left <= HintLeadTime && touch.Action.isReachable)
        {
            // The tutorial's hint for the coming touch: the serve's strike, the first, second or last touch.
            int index = touch.Side == lastHitter ? touches : 0;
            string hint = phase == Phase.Toss ? InteractiveTutorialAction.ServeStrike : index == 0 ? InteractiveTutorialAction.Retrieve
                        : index == 1 ? InteractiveTutorialAction.Pass : InteractiveTutorialAction.RollSpikeChance;
            if (!Hint(hint) && index >= 2)
            {
                Hint(InteractiveTutorialAction.ThreeTouchesRule);
            }
        }
    }

    /// <summary>
    /// While a hint holds the game, a command answers it; the command then acts once the game goes on.
    /// </summary>
    protected override void HandleGameCommandInternal(GameCommand gameCommand)
    {
        if (IsPaused)
        {
            if (gameCommand.GameCommandEvent == GameCommandEvent.MOVE)
            {
                return;
            }
            NextHint();
        }
        gameCommandQueue.Add(gameCommand);
    }

    public override void OnAnyInput()
    {
        if (IsPaused)
        {
            NextHint();
        }
    }

    /// <summary>
    /// The tossed ball reaching the tekong, the ball landing, or meeting the net stand.
    /// </summary>
    protected override void OnCollisionInternal(BallCollisionEventArgs e)
    {
        if (phase != Phase.Toss && phase != Phase.Rally)
        {
            return;
        }
        if (e.Player != null)
        {
            if (touch != null && touch.Success)
            {
                Play(touch);
            }
            else
            {
                Point(Other(server));
            }
        }
        else if (e.ColliderType == BallColliderType.Ground && e.CourtEvent == CourtEvent.INNER_COURT)
        {
            Hint(InteractiveTutorialAction.BallLanding);
            Point(Other(SideOf(e.Position)));
        }
        else
        {
            Point(Other(lastHitter));
        }
    }

    /// <summary>
    /// Scores the point and rotates the service.
    /// </summary>
    protected override void EndRoundInternal(PlayerSlot winner)
    {
        results[winner][match]++;
        scoreBoard.UpdatePoint(winner, results[winner][match]);
        scoreBoard.DoPointPopEffect(winner);
        Celebrate(winner, AnimationsType.POINT_WIN_1, AnimationsType.POINT_LOSE_1);
        bool deuce = results[PlayerSlot.PLAYER_1][match] >= PointsToWin - 1 && results[PlayerSlot.PLAYER_2][match] >= PointsToWin - 1;
        if (++serves >= ServesInTurn || deuce)
        {
            server = Other(server);
            serves = 0;
            Hint(InteractiveTutorialAction.ServiceOver);
        }
    }

    /// <summary>
    /// Counts the match won; its loser serves first in the next.
    /// </summary>
    protected override void EndMatchInternal(PlayerSlot winner)
    {
        won[(int)winner]++;
        scoreBoard.UpdateMatch(winner, won[(int)winner]);
        scoreBoard.DoMatchPopEffect(winner);
        Celebrate(winner, AnimationsType.MATCH_WIN_1, AnimationsType.MATCH_LOSE_1);
        server = Other(winner);
    }

    /// <summary>
    /// Fills the result board and ends the game with the winner's point margin over all matches, its matches won
    /// and its perfect matches (won with the loser held under half the winning score).
    /// </summary>
    protected override void EndGameInternal(PlayerSlot winner)
    {
        int margin = 0, perfect = 0;
        for (int i = 0; i <= match; i++)
        {
            int points = results[winner][i], lost = results[Other(winner)][i];
            margin += points - lost;
            perfect += points > lost && lost * 2 < PointsToWin ? 1 : 0;
        }
        inGameUIManager.GetResultBoard().UpdateResult(match + 1, matchCount, results);
        InvokeEndGame(winner, margin, won[(int)winner], perfect);
    }

    protected override void PostEndGame()
    {
        ballController.Stop();
        indicator.HideLanding();
    }
    #endregion

    #region RALLY
    private void Command(GameCommand command)
    {
        if (command.PlayerSlot != PlayerSlot.PLAYER_1)
        {
            return;
        }
        if (command.GameCommandEvent == GameCommandEvent.MOVE)
        {
            CharacterController main = characterManager.GetMainCharacter(PlayerSlot.PLAYER_1);
            characterManager.SetMainCharacterUnderAiCountrol(false, PlayerSlot.PLAYER_1);
            characterManager.SetCharacterVelocity(main, new Vector2(command.Position.x, command.Position.z));
        }
        else if (phase == Phase.Serve)
        {
            if (server == PlayerSlot.PLAYER_1 && command.GameCommandEvent == GameCommandEvent.WEAK)
            {
                Toss();
            }
        }
        else if (command.GameCommandEvent == GameCommandEvent.STRONG || command.GameCommandEvent == GameCommandEvent.WEAK)
        {
            Press(command.GameCommandEvent == GameCommandEvent.STRONG);
        }
    }

    /// <summary>
    /// The feeder tosses the ball to the serving tekong, who strikes it where it comes down; the AI decides its
    /// serve now.
    /// </summary>
    private void Toss()
    {
        phase = Phase.Toss;
        CharacterController feeder = characterManager.getCharacterController(CharacterRole.FEEDER, server);
        CharacterController tekong = characterManager.getCharacterController(CharacterRole.TEKONG, server);
        Vector3 kick = tekong.transform.position + Forward(server) * AnimationManager.GetReach(AnimationsType.SERVE_TEKONG) + Vector3.up * Height(ActionType.ServeKick);
        Trajectory path = TrajectoryFactory.CreateParabolicExplicitTargetVariableAbsoluteHeight(ballController.Projectile, ballController.Ball.transform.position, kick, TossHeight);
        ballController.Launch(path, tekong.gameObject);
        characterManager.SetPlayerActionAnimation(AnimationsType.SERVE_THROW, feeder, 0f, 1f, server);
        characterManager.SetPlayerActionAnimation(AnimationsType.SERVE_TEKONG, tekong, Mathf.Max(0f, path.Duration - AnimationManager.GetHitTime(AnimationsType.SERVE_TEKONG)), 1f, server);
        var action = new ActionData { actionType = ActionType.ServeKick, curveType = CurveType.StrikeSlow, isStrongAttack = true, isReachable = true, impactPoint = kick, impactTime = path.Duration };
        touch = new Touch { Character = tekong, Side = server, Action = action, Time = path.Duration, Strong = true };
        if (server == PlayerSlot.PLAYER_2)
        {
            List<GameCommand> commands = teamOpponentAI.ComputeBallDecision(GameState.Serve, team1, team2, kick, 0, MainIndex(), 1, new List<ActionData> { action });
            touch.Target = commands[0].Position;
            touch.Success = commands[1].IsSuccess;
        }
    }

    /// <summary>
    /// The player's press for the coming touch, rated by how long before the contact it came; the strength
    /// chooses among the actions the character can still get to.
    /// </summary>
    private void Press(bool strong)
    {
        Trajectory path = ballController.Trajectory;
        if (touch == null || touch.Side != PlayerSlot.PLAYER_1 || path == null || phase == Phase.Toss && !strong)
        {
            return;
        }
        if (phase == Phase.Rally)
        {
            ActionData action = Best(Actions(touch.Character, strong, State(touch.Side == lastHitter ? touches : 0)));
            if (action == null)
            {
                return;
            }
            touch.Action = action;
            touch.Time = path.Time + action.impactTime;
            Move(touch, true);
        }
        touch.Strong = strong;
        float left = touch.Time - path.Time;
        touch.Rating = left <= 0.3f ? ActionRating.Perfect : left <= 0.6f ? ActionRating.Good : left <= 1f ? ActionRating.Fair : ActionRating.Bad;
        touch.Success = touch.Action.isReachable && touch.Rating != ActionRating.Bad;
    }

    /// <summary>
    /// The touch reaches the ball: a miss lets it fly on; a fourth touch is a fault; otherwise the ball goes to
    /// the touch's target and the next touch is planned.
    /// </summary>
    private void Play(Touch t)
    {
        touch = null;
        if (!t.Success)
        {
            return;
        }
        bool serve = phase == Phase.Toss;
        if (!serve && t.Side == lastHitter && touches >= MaxTouches)
        {
            Point(Other(t.Side));
            return;
        }
        touches = !serve && t.Side == lastHitter ? touches + 1 : 1;
        phase = Phase.Rally;
        lastHitter = t.Side;
        afterServe = serve;
        LogAction((serve ? AnalyticsGameplayEvent.Serve : touches == 1 ? AnalyticsGameplayEvent.FirstRetrieve : t.Strong ? AnalyticsGameplayEvent.Shoot : AnalyticsGameplayEvent.Pass).ToString());
        if (t.Action.actionType == ActionType.Spike || t.Action.actionType == ActionType.Sunback)
        {
            LogAction((t.Action.actionType == ActionType.Spike ? AnalyticsSpikeEvent.RollSpike : AnalyticsSpikeEvent.Sunback).ToString());
            if (t.Side == PlayerSlot.PLAYER_1)
            {
                // The player's spike is the moment the result board offers to share.
                gameCameraManager.CaptureScreen();
            }
        }
        Vector3 target = t.Side == PlayerSlot.PLAYER_2 ? t.Target : t.Strong ? AttackTarget(t) : PassTarget(t);
        if (!t.Strong)
        {
            // A pass stays on the side, clear of the net, where a teammate can play it.
            float behind = Mathf.Max(NetGap, (grid.transform.position.z - target.z) * Forward(t.Side).z);
            target.z = grid.transform.position.z - behind * Forward(t.Side).z;
        }
        Launch(t.Action.impactPoint, target, t.Action.curveType);

        PlayerSlot next = SideOf(ballController.Trajectory.EndPoint);
        characterManager.SetTeamFormationState(next == t.Side ? FormationState.COUNTER : FormationState.DEFENCE_COUNTER, t.Side);
        if (next != t.Side)
        {
            characterManager.DefencesCounterBallTracking(ballController.Trajectory.EndPoint, next);
        }
        Plan();
        if (t.Side == PlayerSlot.PLAYER_1 && !t.Strong)
        {
            Hint(InteractiveTutorialAction.SwitchTarget);
        }
    }

    /// <summary>
    /// Works out who plays the ball next (the pass's target, or the character nearest to where it comes down),
    /// sends that character to it and, for the AI, decides the touch now.
    /// </summary>
    private void Plan()
    {
        Trajectory path = ballController.Trajectory;
        if (path.ColliderHit != null)
        {
            return;
        }
        Vector3 land = path.EndPoint;
        PlayerSlot side = SideOf(land);
        int index = side == lastHitter ? touches : 0;
        CharacterController receiver = passTarget != null && side == lastHitter ? passTarget : characterManager.GetCharacterCloserToTheBall(land, side);
        passTarget = null;
        characterManager.BallOnMySide(side == PlayerSlot.PLAYER_1, PlayerSlot.PLAYER_1);
        characterManager.BallOnMySide(side == PlayerSlot.PLAYER_2, PlayerSlot.PLAYER_2);
        touch = new Touch { Character = receiver, Side = side };
        if (side == PlayerSlot.PLAYER_1)
        {
            // The player's receiver holds the spot it is sent to instead of walking back into formation.
            characterManager.SetMainCharacter(receiver, PlayerSlot.PLAYER_1);
            characterManager.SetMainCharacterUnderAiCountrol(false, PlayerSlot.PLAYER_1);
            indicator.MarkCharacter(receiver.transform);
            indicator.ShowLanding(land);
            // The strong list holds every action of the state, so the character heads for the highest contact.
            touch.Action = Best(Actions(receiver, true, State(index)));
        }
        else
        {
            characterManager.SetMainCharacterUnderAiCountrol(true, PlayerSlot.PLAYER_1);
            indicator.HideLanding();
            int ai = System.Array.IndexOf(team2, receiver.transform);
            GameState state = State(index);
            List<ActionData> actions = Actions(receiver, teamOpponentAI.GetIsStrongAttack(state, index, ai), state);
            List<GameCommand> commands = teamOpponentAI.ComputeBallDecision(state, team1, team2, land, ai, MainIndex(), index, actions);
            if (commands.Count == 2)
            {
                touch.Target = commands[0].Position;
                touch.Action = commands[1].Action;
                touch.Strong = commands[1].GameCommandEvent == GameCommandEvent.STRONG;
                touch.Success = commands[1].IsSuccess && touch.Action.isReachable;
            }
        }
        if (touch.Action == null)
        {
            touch = null;
            return;
        }
        touch.Time = path.Time + touch.Action.impactTime;
        Move(touch, side == PlayerSlot.PLAYER_2);
    }

    /// <summary>
    /// The actions of the list for the strength and state that the character could play on the ball's path:
    /// where and when the ball comes down through the action's contact height on the character's side, and
    /// whether the character gets there in time (spikes only near the net).
    /// </summary>
    private List<ActionData> Actions(CharacterController character, bool strong, GameState state)
    {
        var actions = new List<ActionData>();
        Trajectory path = ballController.Trajectory;
        PlayerSlot side = character.SetPlayerSlot;
        foreach (ActionType type in characterActionDataCollection.GetActionList(strong, state))
        {
            float time = ImpactTime(path, Height(type), side);
            if (time < 0f)
            {
                continue;
            }
            var action = new ActionData { actionType = type, curveType = characterActionDataCollection.GetCurveType(type), isStrongAttack = strong, impactPoint = path.GetPosition(time), impactTime = time - path.Time };
            AnimationsType animation = Animation(action, character);
            action.travelTime = characterManager.GetTravelDuration(animation, character, action.impactPoint, path.EndPoint, StandPositionType.BEST_POSITION, side);
            action.isReachable = action.travelTime <= action.impactTime
                && (action.curveType != CurveType.StrikeFast || Mathf.Abs(action.impactPoint.z - grid.transform.position.z) <= SpikeRange);
            actions.Add(action);
        }
        return actions;
    }

    /// <summary>
    /// The reachable action meeting the ball highest, else the one leaving the most time.
    /// </summary>
    private static ActionData Best(List<ActionData> actions)
    {
        ActionData best = null;
        foreach (ActionData action in actions)
        {
            if (best == null || (action.isReachable && (!best.isReachable || action.impactPoint.y > best.impactPoint.y))
                || (!action.isReachable && !best.isReachable && action.impactTime > best.impactTime))
            {
                best = action;
            }
        }
        return best;
    }

    /// <summary>
    /// Path time at which the ball, coming down, passes the height on the side, a step clear of the net where the
    /// players stand (the first sample there at or below it, once the ball has been above it there); -1 if never, as
    /// when the ball is already below the height and coming down, or crosses it only near the net.
    /// </summary>
    private float ImpactTime(Trajectory path, float height, PlayerSlot side)
    {
        float previous = float.MaxValue;
        bool above = false;
        for (float time = path.Time; time <= path.Duration; time += SampleStep)
        {
            Vector3 position = path.GetPosition(time);
            bool clear = SideOf(position) == side && Mathf.Abs(position.z - grid.transform.position.z) > NetGap;
            if (above && clear && position.y <= height && position.y < previous)
            {
                return time;
            }
            above |= clear && position.y > height;
            previous = position.y;
        }
        return -1f;
    }

    /// <summary>
    /// Sends the character to meet the ball with the action and, when play is set, plays it at the contact.
    /// </summary>
    private void Move(Touch t, bool play)
    {
        ActionData action = t.Action;
        AnimationsType animation = Animation(action, t.Character);
        characterManager.SetPlayerActionPosition(animation, t.Character, action.impactPoint, ballController.Trajectory.EndPoint, StandPositionType.BEST_POSITION, true, action.travelTime, 0.2f, 1f, t.Side);
        if (play)
        {
            // Played quicker when there is less time left than the move takes to reach the contact.
            float hit = AnimationManager.GetHitTime(animation), contact = Mathf.Max(0.05f, action.impactTime + (t.Success ? 0f : 0.3f));
            characterManager.SetPlayerActionAnimation(animation, t.Character, Mathf.Max(0f, contact - hit), Mathf.Max(1f, hit / contact), t.Side);
        }
    }

    /// <summary>
    /// The player's attack: the spot of the opponent's court farthest from its players that the touch's curve
    /// carries over the net, scattered by the rating; in its middle or back row, as a ball dropped in the front
    /// row's middle comes down inside the net zone, where no one can play it.
    /// </summary>
    private Vector3 AttackTarget(Touch t)
    {
        Vector3 best = Vector3.zero;
        float room = -1f;
        bool bestClear = false;
        for (int cell = 6; cell < 14; cell++)
        {
            if (cell % 5 == 0 || cell % 5 == 4)
            {
                continue;
            }
            float near = float.MaxValue;
            foreach (Transform defender in team2)
            {
                near = Mathf.Min(near, Vector3.Distance(grid.GetPosition(cell), defender.position));
            }
            bool clear = Path(t.Action.impactPoint, grid.GetPosition(cell), t.Action.curveType).ColliderHit == null;
            if (clear && !bestClear || clear == bestClear && near > room)
            {
                room = near;
                best = grid.GetPosition(cell);
                bestClear = clear;
            }
        }
        return Scatter(best, t.Rating);
    }

    /// <summary>
    /// The player's pass: to the feeder, or from the feeder to the striker, who plays the ball next.
    /// </summary>
    private Vector3 PassTarget(Touch t)
    {
        passTarget = characterManager.getCharacterController(t.Character.Role == CharacterRole.FEEDER ? CharacterRole.STRIKER : CharacterRole.FEEDER, t.Side);
        return Scatter(passTarget.transform.position, t.Rating);
    }

    private static Vector3 Scatter(Vector3 target, ActionRating rating)
    {
        float error = rating == ActionRating.Perfect ? 0f : rating == ActionRating.Good ? 0.5f : 1.2f;
        return target + new Vector3(Random.Range(-error, error), 0f, Random.Range(-error, error));
    }

    /// <summary>
    /// Flies the ball to the target on the action's curve: lifted high, struck over the net, or spiked down.
    /// </summary>
    private void Launch(Vector3 from, Vector3 target, CurveType curve)
    {
        ballController.Launch(Path(from, target, curve));
    }

    /// <summary>
    /// The ball's path from the contact to the target on the curve; ColliderHit tells whether the net stops it.
    /// </summary>
    private Trajectory Path(Vector3 from, Vector3 target, CurveType curve)
    {
        float apex = curve == CurveType.LiftUp ? LiftHeight : curve == CurveType.StrikeSlow ? ServeHeight : from.y;
        apex = Mathf.Max(apex, Mathf.Max(from.y, target.y) + 0.2f);
        return TrajectoryFactory.CreateParabolicExplicitTargetVariableAbsoluteHeight(ballController.Projectile, from, target, apex);
    }

    /// <summary>
    /// The scoring point ends the rally: the round, the match or the game ends.
    /// </summary>
    private void Point(PlayerSlot winner)
    {
        phase = Phase.Dead;
        touch = null;
        ballController.Stop();
        indicator.HideLanding();
        EndRoundInternal(winner);
        int points = results[winner][match], lost = results[Other(winner)][match];
        if (points >= PointsCap || points >= PointsToWin && points - lost >= 2)
        {
            EndMatchInternal(winner);
            if (won[(int)winner] > matchCount / 2)
            {
                EndGameInternal(winner);
            }
            else
            {
                InvokeEndMatch(winner);
            }
        }
        else
        {
            InvokeEndRound(winner);
        }
    }
    #endregion

    #region HELPERS
    /// <summary>
    /// Shows the hint when it is the tutorial's next step and holds the game until the player answers.
    /// </summary>
    private bool Hint(string id)
    {
        if (!tutorial || hintStep >= Hints.Length || Hints[hintStep] != id)
        {
            return false;
        }
        hintStep++;
        hintBox.Show(id);
        InvokePause();
        return true;
    }

    private void NextHint()
    {
        hintBox.Next();
        if (hintBox.IsQueueEmpty)
        {
            InvokeResume();
        }
    }

    /// <summary>
    /// Serve, the first touch after a serve or an attack, or a later touch building the side's attack.
    /// </summary>
    private GameState State(int index)
    {
        return index > 0 ? GameState.CounterAttack : afterServe ? GameState.DefendServe : GameState.DefendCounterAttack;
    }

    /// <summary>
    /// Height of the ball at the action's contact, in metres.
    /// </summary>
    private static float Height(ActionType type)
    {
        switch (type)
        {
            case ActionType.Spike:
                return 2.2f;
            case ActionType.BlockHeadJump:
                return 2f;
            case ActionType.Sunback:
                return 1.9f;
            case ActionType.BlockHead:
                return 1.7f;
            case ActionType.BlockNet:
                return 1.5f;
            case ActionType.BlockSideFar:
                return 0.7f;
            case ActionType.BlockSideNear:
                return 0.5f;
            default:
                return 0.9f;
        }
    }

    /// <summary>
    /// The animation of the action, to the side of the character the ball comes on.
    /// </summary>
    private AnimationsType Animation(ActionData action, CharacterController character)
    {
        bool right = (action.impactPoint.x - character.transform.position.x) * Forward(character.SetPlayerSlot).z >= 0f;
        switch (action.actionType)
        {
            case ActionType.ServeToss:
                return AnimationsType.SERVE_THROW;
            case ActionType.ServeKick:
                return AnimationsType.SERVE_TEKONG;
            case ActionType.Spike:
                return right ? AnimationsType.ROLLSPIKE_RIGHT : AnimationsType.ROLLSPIKE_LEFT;
            case ActionType.Sunback:
                return right ? AnimationsType.SUN_BACK_HIGH_RIGHT : AnimationsType.SUN_BACK_HIGH_LEFT;
            case ActionType.BlockNet:
                return right ? AnimationsType.NETBLOCK_RIGHT : AnimationsType.NETBLOCK_LEFT;
            case ActionType.BlockSideNear:
                return right ? AnimationsType.SIDENEARBLOCK_RIGHT : AnimationsType.SIDENEARBLOCK_LEFT;
            case ActionType.BlockSideFar:
                return right ? AnimationsType.SIDEBLOCK_RIGHT : AnimationsType.SIDEBLOCK_LEFT;
            case ActionType.BlockHead:
                return AnimationsType.HEAD_BLOCK;
            case ActionType.BlockHeadJump:
                return AnimationsType.HEAD_BLOCK_JUMP;
            default:
                return right ? AnimationsType.FRONTBLOCK_RIGHT : AnimationsType.FRONTBLOCK_LEFT;
        }
    }

    /// <summary>
    /// The winners play their win animation (one each), the losers theirs.
    /// </summary>
    private void Celebrate(PlayerSlot winner, AnimationsType win, AnimationsType lose)
    {
        foreach (CharacterRole role in new[] { CharacterRole.TEKONG, CharacterRole.FEEDER, CharacterRole.STRIKER })
        {
            characterManager.SetPlayerActionAnimation(win + (int)role, characterManager.getCharacterController(role, winner), 0f, 1f, winner);
            characterManager.SetPlayerActionAnimation(lose + (int)role, characterManager.getCharacterController(role, Other(winner)), 0f, 1f, Other(winner));
        }
    }

    /// <summary>
    /// The side's characters in TeamData's order: tekong, feeder, striker.
    /// </summary>
    private Transform[] Team(PlayerSlot side)
    {
        return new[] { characterManager.getCharacterController(CharacterRole.TEKONG, side).transform, characterManager.getCharacterController(CharacterRole.FEEDER, side).transform, characterManager.getCharacterController(CharacterRole.STRIKER, side).transform };
    }

    private int MainIndex()
    {
        return System.Array.IndexOf(team1, characterManager.GetMainCharacter(PlayerSlot.PLAYER_1).transform);
    }

    private PlayerSlot SideOf(Vector3 position)
    {
        return position.z < grid.transform.position.z ? PlayerSlot.PLAYER_1 : PlayerSlot.PLAYER_2;
    }

    private static Vector3 Forward(PlayerSlot side)
    {
        return side == PlayerSlot.PLAYER_1 ? Vector3.forward : -Vector3.forward;
    }

    private static PlayerSlot Other(PlayerSlot side)
    {
        return side == PlayerSlot.PLAYER_1 ? PlayerSlot.PLAYER_2 : PlayerSlot.PLAYER_1;
    }
    #endregion
}
