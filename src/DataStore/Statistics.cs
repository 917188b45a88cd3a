/*
 * Persisted lifetime totals plus two parallel arrays of recent runs, oldest first, which
 * GameDataManager keeps in step.
 */
namespace Assets.Scripts.DataStore
{
    public class Statistics
    {
        public int GamesCount { get; set; }
        public float OveralResult { get; set; }
        public int BestScore { get; set; }
        public float AverageResult { get; set; }
        public int TotalStars { get; set; }
        public float TotalMinutes { get; set; }
        public bool ShowByScore { get; set; }
        public int[] LastScores;
        public int[] LastStars;
    }
}
