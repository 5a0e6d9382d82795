// Stand-in for UnityEngine's Social API: it forwards to the active platform; with none, sign-in fails and reports answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Null until the host sets it, whereas Unity falls back to a built-in platform of its own.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Active != null ? Active.localUser : new NoUser(); }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null)
            {
                Active.ReportProgress(achievementID, progress, callback);
            }
            else
            {
                callback(false);
            }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null)
            {
                Active.ReportScore(score, board, callback);
            }
            else
            {
                callback(false);
            }
        }

        private class NoUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}
