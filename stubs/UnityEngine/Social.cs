// Stand-in for Unity's Social API (not Unity's code): a local user whose sign-in succeeds, a
// leaderboard that keeps the reported scores per board and logs them when shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { callback(true); }
        }

        internal static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            Debug.Log(string.Format("ReportScore {0} to {1}", score, board));
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + string.Join(", ", Scores.Select(p => p.Key + " " + p.Value)));
        }
    }

    // Stands for the Android activity: a call is logged with its arguments and does nothing else,
    // so a purchase (purchaseProduct) is never paid.
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log(string.Format("Android {0}({1})", methodName, string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()))));
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
