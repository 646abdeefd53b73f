/// <summary>
/// Names the single analytics event kind, EndingReward, as an enum value.
/// </summary>
public enum AnalyticsEvents
{
    EndingReward
}
