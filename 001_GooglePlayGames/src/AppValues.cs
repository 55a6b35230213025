/// <summary>
/// Declares shared callback delegates that take an analytics data list, nothing, a string, or
/// trajectory-collision arguments.
/// </summary>
public delegate void LocalAnalyticsCallback(System.Collections.Generic.List<StatisticsManager.AnalyticsData> output);
public delegate void VoidCallback();
public delegate void StringCallback(string str);
public delegate void TrajectoryCollisionEventHandler(TrajectoryCollisionEventArgs e);
