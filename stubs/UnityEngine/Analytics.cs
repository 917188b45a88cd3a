// Stand-in for UnityEngine.Analytics (the engine cannot be had here): each event is recorded in
// Analytics.Records and printed as one line; nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public enum AuthorizationNetwork { None = 0, Internal, Facebook, Twitter, Google, GameCenter }

    public enum ShareType { None = 0, TextOnly, Image, Video, Invite, Achievement }

    public enum SocialNetwork { None = 0, Facebook, Twitter, Instagram, GooglePlus, Pinterest, WeChat, SinaWeibo, TencentWeibo, QQ, Zhihu, VK, OK_ru }

    // Not Unity API: one recorded event.
    public sealed class AnalyticsRecord
    {
        public string Name;
        public IDictionary<string, object> Data;
    }

    public static class Analytics
    {
        // Not Unity API: every event sent, in order (cleared by EngineHost.Reset).
        public static readonly List<AnalyticsRecord> Records = new List<AnalyticsRecord>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            Records.Add(new AnalyticsRecord { Name = customEventName, Data = data });
            Console.WriteLine("Analytics: " + customEventName +
                              (data.Count == 0 ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
            // Always Ok here, whereas Unity can refuse an event, for instance with NotInitialized,
            // AnalyticsDisabled or TooManyItems.
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult UserSignup(AuthorizationNetwork authorizationNetwork, IDictionary<string, object> eventData = null)
        {
            var data = With(eventData, "authorization_network", authorizationNetwork.ToString());
            return Analytics.CustomEvent("user_signup", data);
        }

        public static AnalyticsResult SocialShare(ShareType shareType, SocialNetwork socialNetwork, string senderId = null,
            string recipientId = null, IDictionary<string, object> eventData = null)
        {
            var data = With(eventData, "share_type", shareType.ToString());
            data["social_network"] = socialNetwork.ToString();
            if (senderId != null) data["sender_id"] = senderId;
            if (recipientId != null) data["recipient_id"] = recipientId;
            return Analytics.CustomEvent("social_share", data);
        }

        private static Dictionary<string, object> With(IDictionary<string, object> eventData, string key, object value)
        {
            var data = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            data[key] = value;
            return data;
        }
    }
}
