/*
 * One leaderboard entry parsed from the Graph API: id, name, score and display rank (Num).
 */
namespace Assets.Scripts
{
    public class ScoreUser
    {
        public string Id;
        public int Num;
        public int Score;
        public string Name;
    }
}
