/// <summary>
/// Achievement names; Game.UnlockAchievement stores each one in PlayerPrefs under its enum name.
/// </summary>
public static class SteamGame
{
    public enum Achievement
    {
        ACH_FASTEST_IN_THE_WEST,
        ACH_DONT_BE_DISTRACTED,
        ACH_PC_LOAD_LETTER,
        ACH_3x5x6,
        ACH_WARDIALING,
        ACH_CALL_JENNY,
        ACH_SAUSAGE_KING
    }
}
