/*
 * Persisted first-launch time and a counter of free-star uses.
 */
using System;

namespace Assets.Scripts.DataStore
{
    public class MessageBoxData
    {
        public DateTime StartDateTime { get; set; }
        public int FreeStarsUseCount { get; set; }
    }
}
