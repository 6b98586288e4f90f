/*
 * Serializable data-only record for one leaderboard row, with no behavior.
 */
namespace Survival.Models
{
    [System.Serializable]
    public class LeaderboardEntry
    {
        public bool User;
        public int Position;
        public string Nickname;
        public int Score;
    }
}
