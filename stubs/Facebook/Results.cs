// Stand-in for the Facebook SDK for Unity's result types (IResult and its kinds, AccessToken) and
// its TryGetValue<T> dictionary extension.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    /// <summary>
    /// Lacks the SDK's ResultList, so Texture is the only member here beyond those of IResult.
    /// </summary>
    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Empty in this stub, whereas the SDK's share result also gives the new post's id as PostId.
    /// </summary>
    public interface IShareResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    /// <summary>
    /// Holds only a user id and a token string. The SDK's token also carries permissions and an
    /// expiration time.
    /// </summary>
    public class AccessToken
    {
        public AccessToken(string userId, string tokenString)
        {
            UserId = userId;
            TokenString = tokenString;
        }

        public string UserId { get; }
        public string TokenString { get; }
    }

    internal class Result : IGraphResult, ILoginResult, IShareResult, IAppInviteResult
    {
        public Result(IDictionary<string, object> data)
        {
            ResultDictionary = data;
            RawResult = Json(data);
        }

        public static Result Failed(string error)
        {
            var message = new Dictionary<string, object> {{"message", error}};
            return new Result(new Dictionary<string, object> {{"error", message}}) {Error = error};
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; }
        public string RawResult { get; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
        public AccessToken AccessToken { get; set; }

        private static string Json(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                case bool b: return b ? "true" : "false";
                case IDictionary<string, object> d:
                    return "{" + string.Join(",", d.Select(x => Json(x.Key) + ":" + Json(x.Value))) + "}";
                case IEnumerable e: return "[" + string.Join(",", e.Cast<object>().Select(Json)) + "]";
                default: return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class Utilities
    {
        /// <summary>True and the value when the key holds a T; otherwise false and default.</summary>
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary.TryGetValue(key, out found) && found is T)
            {
                value = (T) found;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
