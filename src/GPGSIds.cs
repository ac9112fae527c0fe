/*
 * Holds the leaderboard identifier used when submitting scores.
 */
namespace Assets.game {
    public static class GPGSIds {
        public const string leaderboard_score = "YOUR_LEADERBOARD_ID";
    }
}
