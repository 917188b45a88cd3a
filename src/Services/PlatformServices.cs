using Assets.Scripts.DataStore;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Ui;
using UnityEngine;

namespace Assets.Scripts.Services
{
    public class PlatformServices : MonoBehaviour
    {
        private const string AndroidRateUsUrl = "market://details?id=com.VELROLIX.RocketFly";
        private const string IOsRateUsUrl = "itms-apps://itunes.apple.com/app/id";

        public void RateUs()
        {
#if UNITY_IOS
            Application.OpenURL(IOsRateUsUrl);
#else
            Application.OpenURL(AndroidRateUsUrl);
#endif
        }
    }
}
