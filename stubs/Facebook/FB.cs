// Stand-in for the Facebook SDK for Unity's FB class (the social network cannot be reached here):
// an in-memory graph with one local player, friends added by FB.StandIn, synchronous callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Empty in this stub, whereas the SDK's ActivateApp logs an app activation event for the
        /// app.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null,
            FacebookDelegate<ILoginResult> callback = null)
        {
            // Succeeds at once, with no prompt and no check that Init ran, and reports every
            // requested permission as granted. The SDK shows a login dialog, where the user can
            // cancel or decline permissions, and it throws on calls made before FB.Init.
            IsLoggedIn = true;
            Debug.Log("[Facebook] logged in as " + StandIn.PlayerName);
            var data = new Dictionary<string, object>
            {
                {"user_id", StandIn.PlayerId},
                {"access_token", "standin-token"},
                {"granted_permissions", string.Join(",", permissions ?? Enumerable.Empty<string>())}
            };
            callback?.Invoke(new Result(data) {AccessToken = new AccessToken(StandIn.PlayerId, "standin-token")});
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Debug.Log("[Facebook] logged out");
        }

        /// <summary>
        /// Serves /me/scores (GET, POST with "score" in the query or form), /app/scores and
        /// {id}/picture; anything else, or any request while logged out, gives an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null,
            IDictionary<string, string> formData = null)
        {
            var result = IsLoggedIn ? StandIn.Serve(query, method, formData) : Result.Failed("Not logged in");
            callback?.Invoke(result);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "",
            Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            // No share dialog appears, so the share always goes through. The SDK opens a dialog
            // that the user can dismiss, which gives a cancelled result.
            StandIn.SharedLinks.Add(contentURL);
            Debug.Log("[Facebook] shared " + contentURL);
            callback?.Invoke(new Result(new Dictionary<string, object> {{"id", "post_" + StandIn.SharedLinks.Count}}));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null,
                FacebookDelegate<IAppInviteResult> callback = null)
            {
                // Records the invite without showing anything, whereas the SDK shows the player an
                // invite dialog.
                StandIn.Invites.Add(appLinkUrl);
                Debug.Log("[Facebook] invite sent for " + appLinkUrl);
                callback?.Invoke(new Result(new Dictionary<string, object> {{"success", true}}));
            }
        }

        /// <summary>
        /// The stand-in's own controls (not SDK API): the local player, friends and their scores.
        /// </summary>
        public static class StandIn
        {
            private class User
            {
                public string Id;
                public string Name;
                public long? Score;
            }

            private static readonly List<User> Users = new List<User>();

            public const string DefaultPlayerId = "1000001";
            public const string DefaultPlayerName = "Local Player";

            public static string PlayerId { get; private set; } = DefaultPlayerId;
            public static string PlayerName { get; private set; } = DefaultPlayerName;

            public static readonly List<Uri> SharedLinks = new List<Uri>();
            public static readonly List<Uri> Invites = new List<Uri>();

            /// <summary>The score the local player has posted, or null when none yet.</summary>
            public static int? PlayerScore => (int?) Player().Score;

            public static void AddFriend(string id, string name, int score)
            {
                Users.Add(new User {Id = id, Name = name, Score = score});
            }

            /// <summary>Back to a fresh app: not initialized, logged out, no scores, no friends.</summary>
            public static void Reset()
            {
                IsInitialized = false;
                IsLoggedIn = false;
                Users.Clear();
                SharedLinks.Clear();
                Invites.Clear();
                PlayerId = DefaultPlayerId;
                PlayerName = DefaultPlayerName;
            }

            private static User Player()
            {
                var player = Users.FirstOrDefault(x => x.Id == PlayerId);
                if (player == null)
                {
                    player = new User {Id = PlayerId, Name = PlayerName};
                    Users.Insert(0, player);
                }
                return player;
            }

            internal static Result Serve(string query, HttpMethod method, IDictionary<string, string> formData)
            {
                var parts = query.Split('?');
                var path = parts[0].Trim('/').Split('/');
                var args = new Dictionary<string, string>();
                if (parts.Length > 1)
                {
                    foreach (var pair in parts[1].Split('&'))
                    {
                        var kv = pair.Split('=');
                        args[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                    }
                }
                if (formData != null)
                {
                    foreach (var pair in formData) args[pair.Key] = pair.Value;
                }

                var id = path[0] == "me" ? PlayerId : path[0];
                if (path.Length == 2 && path[1] == "scores" && id == PlayerId && method == HttpMethod.POST)
                {
                    string score;
                    if (!args.TryGetValue("score", out score)) return Result.Failed("Missing score");
                    Player().Score = long.Parse(score);
                    Debug.Log("[Facebook] score posted: " + score);
                    return new Result(new Dictionary<string, object> {{"success", true}});
                }
                if (path.Length == 2 && path[1] == "scores" && id == PlayerId && method == HttpMethod.GET)
                {
                    return Scores(Users.Where(x => x.Id == PlayerId && x.Score != null));
                }
                if (path.Length == 2 && path[1] == "scores" && id == "app" && method == HttpMethod.GET)
                {
                    return Scores(Users.Where(x => x.Score != null).OrderByDescending(x => x.Score));
                }
                if (path.Length == 2 && path[1] == "picture" && method == HttpMethod.GET
                    && (id == PlayerId || Users.Any(x => x.Id == id)))
                {
                    return new Result(new Dictionary<string, object>()) {Texture = new Texture2D(100, 100)};
                }
                return Result.Failed("Unsupported request: " + method + " " + query);
            }

            private static Result Scores(IEnumerable<User> users)
            {
                var data = users.Select(x => (object) new Dictionary<string, object>
                {
                    {"score", x.Score.Value},
                    {"user", new Dictionary<string, object> {{"id", x.Id}, {"name", x.Name}}}
                }).ToList();
                return new Result(new Dictionary<string, object> {{"data", data}});
            }
        }
    }
}
