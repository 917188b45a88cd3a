// Stand-in for the GameAnalytics Unity SDK (no analytics service here): progression events are
// recorded in GameAnalytics.StandIn.Progressions and printed.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Record(progressionStatus, progression01, null);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Record(progressionStatus, progression01, score);
        }

        /// <summary>
        /// Only records and logs the event, whereas the SDK queues it to be sent to the
        /// GameAnalytics service.
        /// </summary>
        private static void Record(GAProgressionStatus status, string progression01, int? score)
        {
            StandIn.Progressions.Add(new StandIn.Progression {Status = status, Progression01 = progression01, Score = score});
            Debug.Log("[GameAnalytics] progression " + status + " " + progression01 + (score.HasValue ? " score " + score : ""));
        }

        /// <summary>The stand-in's own record (not SDK API).</summary>
        public static class StandIn
        {
            public class Progression
            {
                public GAProgressionStatus Status;
                public string Progression01;
                public int? Score;
            }

            public static readonly List<Progression> Progressions = new List<Progression>();

            public static void Reset()
            {
                Progressions.Clear();
            }
        }
    }
}
