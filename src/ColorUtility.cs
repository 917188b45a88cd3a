/*
 * Shared colors kept as static fields built from 0–255 byte channels. They are mutable fields
 * rather than constants, so assigning one anywhere changes it for every reader.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class ColorUtility
    {
        public static Color On = new Color32(0, 201, 255, 255);
        public static Color Off = new Color32(170, 170, 170, 255);
        public static Color ScrollBuy = new Color32(255, 188, 0, 255);
        /// <summary>
        /// Alpha 50 of 255 makes this white about 20% opaque.
        /// </summary>
        public static Color ScrollOpened = new Color32(255, 255, 255, 50);
        public static Color StatisticsToggleOn = new Color32(24, 18, 60, 255);

        #region not_categorized
        public static Color None = new Color32(255, 255, 255, 0);
        public static Color White = new Color32(255, 255, 255, 255);
        public static Color PremiumGold = new Color32(255, 224, 0, 255);
        #endregion
    }
}
