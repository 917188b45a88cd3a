/*
 * Connects the menu to the Facebook SDK. On Awake it initialises or activates the app; it logs in
 * with publish permission, shares and invites with a fixed store link, and builds a score
 * leaderboard from Graph API calls. LoadContent drives the leaderboard: it recycles the old friend
 * rows and fetches the player's own score, and only after that row is filled does it ask for the
 * app's scores. Each row then fetches its own 100x100 picture. SetScore posts a score and keeps
 * the posted value on the player's profile as BestScore. Friend rows are pooled between a shown
 * list and a free queue rather than destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace Assets.Scripts.Menu.Facebook
{
    public class FacebookManager : MonoBehaviour
    {
        [Header("User")]
        [SerializeField]
        private UserProfile _userProfile;

        [Space]
        [Header("Friends")]
        [SerializeField]
        private Transform _friendsList;

        [SerializeField] 
        private UserProfile _scoreProfile;

        private const string Applink = "https://play.google.com/store/apps/details?id=com.VELROLIX.RocketFly";

        /// <summary>
        /// Pool of friend rows. ClearFriends moves every shown row into the free queue, and
        /// CreateFriend takes from the queue before it instantiates a new one.
        /// </summary>
        private Queue<UserProfile> _freeProfiles;
        private List<UserProfile> _shownProfiles;

        /// <summary>
        /// Both collections are created here, before any SDK callback can reach CreateFriend or
        /// ClearFriends.
        /// </summary>
        private void Awake()
        {
            _freeProfiles = new Queue<UserProfile>();
            _shownProfiles = new List<UserProfile>();

            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
            }
        }

        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
        }

        /// <summary>
        /// The SDK calls this when its UI covers the game. Game time freezes (timeScale 0) while
        /// the game is hidden and runs at normal speed (1) when it is shown again.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
            Time.timeScale = !isGameShown ? 0 : 1;
        }

        /// <summary>
        /// When the player is already logged in, the content loads at once and loginCallback is
        /// never invoked. Otherwise the caller's callback must handle the login result itself.
        /// </summary>
        public void Login(FacebookDelegate<ILoginResult> loginCallback)
        {
            if (FB.IsLoggedIn)
            {
                LoadContent();
            }
            else
            {
                var perms = new[] {"publish_actions"};
                FB.LogInWithPublishPermissions(perms, loginCallback);
            }
        }

        public void LogOut()
        {
            FB.LogOut();
        }

        public void Share()
        {
            // The analytics event is sent only for a share that completed without cancellation or
            // error.
            FB.ShareLink(new Uri(Applink),"Space Drift", "Endless runner", null, result =>
            {
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) return;

                AnalyticsEvent.SocialShare(ShareType.Invite, SocialNetwork.Facebook);
            });
        }

        public void Invite()
        {
            FB.Mobile.AppInvite(new Uri(Applink));
        }

        public void Challenge()
        {

        }

        public void SetScoreWrapper(int score)
        {
            SetScore(score);
        }

        /// <summary>
        /// Rows from a previous load are recycled before the new request, so reloading does not
        /// stack duplicate friend rows.
        /// </summary>
        public void LoadContent()
        {
            ClearFriends();
            FB.API("/me/scores?fields=score,user", HttpMethod.GET, CurrentScoreUserCallback);
        }

        private void CurrentScoreUserCallback(IGraphResult result)
        {
            // No score record yet: post a zero score first, then fetch again through
            // CreateScoreCallback so the player gets a row. A failed request shows nothing.
            if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null) return;
            var data = result.ResultDictionary["data"] as List<object>;
            if (data == null || data.Count == 0)
            {
                SetScore(0, CreateScoreCallback);
                return;
            }

            var scoreUser = ParseScoreUser(data[0]);
            if (scoreUser == null)
            {
                _userProfile.gameObject.SetActive(false);
                return;
            }

            // The player's own row always takes rank 1. FriendsScoreCallback numbers everyone else
            // from 2.
            scoreUser.Num = 1;
            _userProfile.Initialize(scoreUser);
            _userProfile.gameObject.SetActive(true);

            FB.API(scoreUser.Id + "/picture?width=100&height=100", HttpMethod.GET,
                                pictureResult => GetPictureCallback(pictureResult, _userProfile.Picture));

            // This request goes out only after _userProfile.Id is set, because
            // FriendsScoreCallback compares each entry against that Id to skip the player.
            FB.API("/app/scores?fields=score,user.limit(10)", HttpMethod.GET, FriendsScoreCallback);
        }

        private void GetNameCallback(IResult result)
        {
            if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null) return;

            string name;
            result.ResultDictionary.TryGetValue("name", out name);
            if (!string.IsNullOrEmpty(name))
            {
                _userProfile.Name.text = name;
            }
        }

        /// <summary>
        /// Ranks follow the order the API returns, skipping unparsable entries and the player.
        /// Example: entries [friend A, player, friend B] become A = 2 and B = 3.
        /// </summary>
        private void FriendsScoreCallback(IGraphResult result)
        {
            if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null) return;
            var data = result.ResultDictionary["data"] as List<object>;
            if (data == null) return;

            var num = 2;
            for (var i = 0; i < data.Count; i++)
            {
                var scoreUser = ParseScoreUser(data[i]);
                if (scoreUser == null || scoreUser.Id == _userProfile.Id) continue;

                scoreUser.Num = num;
                CreateFriend(scoreUser);
                num++;
            }
        }

        /// <summary>
        /// The row is filled and shown before its picture arrives. The picture callback captures
        /// this row's Image, so the sprite is set on the correct row even if other rows load first.
        /// </summary>
        private void CreateFriend(ScoreUser scoreUser)
        {
            var friend = _freeProfiles.Any() ? _freeProfiles.Dequeue() : Instantiate(_scoreProfile, _friendsList);
            friend.Pop(scoreUser);
            _shownProfiles.Add(friend);

            FB.API(scoreUser.Id + "/picture?width=100&height=100",
                HttpMethod.GET, result => GetPictureCallback(result, friend.Picture));
        }

        /// <summary>
        /// Rows are only deactivated, not destroyed. The queue keeps them for reuse by
        /// CreateFriend.
        /// </summary>
        private void ClearFriends()
        {
            foreach (var profile in _shownProfiles)
            {
                profile.gameObject.SetActive(false);
                _freeProfiles.Enqueue(profile);
            }
            _shownProfiles.Clear();
        }

        /// <summary>
        /// Returns null when the entry is not a dictionary, has no "user" object, or has a score
        /// that Convert.ToInt32 rejects (for example a non-numeric string throws FormatException).
        /// A missing score converts to 0. Missing name or id leave the fields null.
        /// </summary>
        private ScoreUser ParseScoreUser(object data)
        {
            var dictionary = data as Dictionary<string, object>;
            if (dictionary == null) return null;

            var item = new ScoreUser();
            object score;
            dictionary.TryGetValue("score", out score);
            try
            {
                item.Score = Convert.ToInt32(score);
            }
            catch (Exception)
            {
                return null;
            }

            Dictionary<string, object> user;
            dictionary.TryGetValue("user", out user);
            if (user == null) return null;

            user.TryGetValue("name", out item.Name);
            user.TryGetValue("id", out item.Id);

            return item;
        }

        /// <summary>
        /// The sprite rectangle is fixed at 100x100, matching the size requested in both picture
        /// URLs.
        /// </summary>
        private void GetPictureCallback(IGraphResult result, Image image)
        {
            if(result.Texture == null) return;
            var texture = result.Texture;
            image.sprite = Sprite.Create(texture, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Does nothing when not logged in, so the callback never fires in that case. BestScore is
        /// written before the POST completes, and the default callback copies it to the score label
        /// only on success.
        /// </summary>
        public void SetScore(int score, FacebookDelegate<IGraphResult> scoreCallback = null)
        {
            if(!FB.IsLoggedIn) return;

            _userProfile.BestScore = score;
            scoreCallback = scoreCallback ?? SetScoreCallback;
            FB.API("/me/scores?score=" + score, HttpMethod.POST, scoreCallback);
        }

        private void SetScoreCallback(IGraphResult result)
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                _userProfile.Score.text = _userProfile.BestScore.ToString();
            }
        }

        /// <summary>
        /// Runs after the zero score is posted for a new player. It re-enters
        /// CurrentScoreUserCallback, which now finds a record and fills the player's row.
        /// </summary>
        private void CreateScoreCallback(IGraphResult result)
        {
            if(result.Cancelled || !string.IsNullOrEmpty(result.Error)) return;

            FB.API("/me/scores?fields=user", HttpMethod.GET, CurrentScoreUserCallback);
        }

    }
}
