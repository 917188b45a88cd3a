/*
 * Holds values for the current run and launch; GameDataManager creates it fresh and never saves
 * it.
 */
namespace Assets.Scripts.DataStore
{
    public class GameProcessData
    {
        public bool WasResserected { get; set; }
        public int Score { get; set; }
        public int StarsPerGame { get; set; }
        public float CurrentGameSession { get; set; }
        public float StartTime { get; set; }
        public float LastGameSession { get; set; }
    }
}
