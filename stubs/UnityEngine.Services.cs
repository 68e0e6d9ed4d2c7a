// Stand-in for Unity's Social (Game Center / Play Games sign-in) and Analytics services: sign-in
// succeeds, and reports and events are kept and logged; no service is reached.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                // Sign-in always succeeds at once here; Unity's Authenticate reports false when
                // the platform refuses or no user signs in.
                callback(true);
            }
        }

        public static ILocalUser localUser { get; private set; } = new LocalUser();
        public static List<string> reports = new List<string>();
        public static int achievementsShown;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report("progress " + achievementID + " " + progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Report("score " + board + " " + score, callback);
        }

        static void Report(string report, Action<bool> callback)
        {
            reports.Add(report);
            Debug.Log("Social: " + report);
            // Each report is answered true at once; Unity's callback can be given false.
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            achievementsShown++;
            Debug.Log("Social: achievements shown");
        }

        internal static void Reset()
        {
            localUser = new LocalUser();
            reports.Clear();
            achievementsShown = 0;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData));
            Debug.Log("Analytics: " + customEventName);
        }
    }
}
