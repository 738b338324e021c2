// Plain stand-in for the Discord Game SDK and the Discord client: the activity handed to the activity
// manager is what the profile shows, and RunCallbacks answers each queued request with Result.Ok.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum Result { Ok }

    public enum CreateFlags { Default, NoRequireDiscord }

    public struct PartySize
    {
        public int CurrentSize, MaxSize;
    }

    public struct ActivityParty
    {
        public PartySize Size;
    }

    public struct ActivityTimestamps
    {
        public long Start;
    }

    public struct ActivityAssets
    {
        public string LargeImage, LargeText, SmallImage, SmallText;
    }

    public struct Activity
    {
        public string State;
        public ActivityParty Party;
        public ActivityTimestamps Timestamps;
        public ActivityAssets Assets;
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);

        public Activity shown;
        internal readonly List<UpdateActivityHandler> queued = new List<UpdateActivityHandler>();

        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            shown = activity;
            queued.Add(callback);
        }
    }

    public class Discord
    {
        readonly ActivityManager activityManager = new ActivityManager();

        /// <summary>
        /// The client id and flags are ignored here.
        /// </summary>
        public Discord(Int64 clientId, UInt64 flags)
        {
        }

        public ActivityManager GetActivityManager() => activityManager;

        public void RunCallbacks()
        {
            var due = activityManager.queued.ToArray();
            activityManager.queued.Clear();
            foreach (var callback in due)
                callback(Result.Ok);
        }
    }
}
