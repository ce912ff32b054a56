/// <summary>
/// Holds the leaderboard identifier strings as named constants.
/// </summary>
public static class GPGSIds
{
    public const string
    leaderboard_kings_of_flippy_car = "LEADERBOARD_ID_PLACEHOLDER_1";
    public const string
    leaderboard_best_drivers = "LEADERBOARD_ID_PLACEHOLDER_2";
}
