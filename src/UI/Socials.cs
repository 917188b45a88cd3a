/*
 * Opens three fixed social network pages through Application.OpenURL, with one public
 * parameterless method per page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI
{
    public class Socials : MonoBehaviour
    {
        private const string FacebookUrl = "https://www.facebook.com/INTRIOGAMES/";
        private const string InstagramUrl = "https://www.instagram.com/intriogames/";
        private const string TwitterUrl = "https://twitter.com/VelroLixGames";

        public void OpenFacebook()
        {
            Application.OpenURL(FacebookUrl);
        }

        public void OpenInstagram()
        {
            Application.OpenURL(InstagramUrl);
        }

        public void OpenTwitter()
        {
            Application.OpenURL(TwitterUrl);
        }
    }
}
