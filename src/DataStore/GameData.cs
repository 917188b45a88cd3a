/*
 * Persisted account-level values: the star balance and the premium, ads, rating and notification
 * flags.
 */
namespace Assets.Scripts.DataStore
{
    public class GameData
    {
        public int Stars { get; set; }
        public bool HasPremium { get; set; }
        public bool AdsOff { get; set; }
        public bool WasRated { get; set; }
        public bool NotificationsOn { get; set; }
    }
}
