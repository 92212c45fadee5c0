/// <summary>
/// Keeps achievement and leaderboard identifiers as named string constants, so callers use a field
/// rather than repeating a literal. The two kinds are interleaved and told apart only by their name
/// prefix.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Because these are const, each value is built into calling code when it compiles, so changing
    /// an ID means rebuilding every caller.
    /// </summary>
    public const string achievement_master_collector = "ACHIEVEMENT_MASTER_COLLECTOR_ID";
    public const string achievement_bubblegum_lake = "ACHIEVEMENT_BUBBLEGUM_LAKE_ID";
    public const string achievement_a_little_shine = "ACHIEVEMENT_A_LITTLE_SHINE_ID";
    public const string achievement_sugar_diet = "ACHIEVEMENT_SUGAR_DIET_ID";
    public const string leaderboard_current_stage = "LEADERBOARD_CURRENT_STAGE_ID";
    public const string achievement_bullseye = "ACHIEVEMENT_BULLSEYE_ID";
    public const string achievement_star_hunter = "ACHIEVEMENT_STAR_HUNTER_ID";
    public const string leaderboard_total_score = "LEADERBOARD_TOTAL_SCORE_ID";
    public const string leaderboard_3_stars_stages = "LEADERBOARD_3_STARS_STAGES_ID";
    public const string achievement_candy_castle = "ACHIEVEMENT_CANDY_CASTLE_ID";
    public const string achievement_ring_toss_master = "ACHIEVEMENT_RING_TOSS_MASTER_ID";
    public const string achievement_fireworks = "ACHIEVEMENT_FIREWORKS_ID";
}
