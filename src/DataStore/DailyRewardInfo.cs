/*
 * Persisted daily reward progress: an opened-day count and the next reward time.
 */
using System;

namespace Assets.Scripts.DataStore
{
    public class  DailyRewardInfo
    {
        public int OpenedDays { get; set; }
        public DateTime NextDateTime { get; set; }
    }
}
