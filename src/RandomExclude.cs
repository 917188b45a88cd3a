/*
 * Picks one of two float ranges with equal odds: Range(0, 10, 4, 6) yields a value from 0 to 4 or
 * from 6 to 10.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class RandomExclude
    {
        public static float Range(float min, float max, float startExclude, float endExclude)
        {
            var index = Random.Range(0, 2);
            return index == 0 ? Random.Range(min, startExclude) : Random.Range(endExclude, max);
        }
    }

}
