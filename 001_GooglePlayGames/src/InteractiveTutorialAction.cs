/// <summary>
/// Static read-only properties that each return one fixed string key for a tutorial action, so
/// callers can compare and pass these names without repeating the literals.
/// </summary>
public class InteractiveTutorialAction
{
    public static string ServeToss { get { return "serve-toss"; } }
    public static string ServeStrike { get { return "serve-strike"; } }
    public static string Retrieve { get { return "retrieve"; } }
    public static string Pass { get { return "pass"; } }
    public static string SwitchTarget { get { return "switch-target"; } }
    public static string RollSpikeChance { get { return "rollspike-chance"; } }
    public static string BallLanding { get { return "ball-landing"; } }
    public static string ServiceOver { get { return "service-over"; } }
    public static string ThreeTouchesRule { get { return "3-touches-rule"; } }
}
