/*
 * Publishes the game's rich-presence status through the Discord Game SDK. Start keeps one
 * controller alive across scenes and creates the shared static client, which does not require the
 * Discord app to be running. It then sets the in-game status. Update must pump RunCallbacks every
 * frame for the SDK to deliver results.
 */
using System;
using UnityEngine;
using Discord;

public class DiscordController : MonoBehaviour
{
    public static Discord.Discord discord;
    public ActivityManager activityManager;
    public Activity activity;

    // Start is called before the first frame update
    void Start()
    {
        // A second controller found at start destroys its own GameObject. Destroy takes effect at
        // frame end, so the rest of Start still runs for it.
        if (FindObjectsOfType<DiscordController>().Length != 1)
            Destroy(gameObject);

        discord = new Discord.Discord(0 /* Discord application id */, (UInt64)CreateFlags.NoRequireDiscord);
        activityManager = discord.GetActivityManager();
        Playing();
        DontDestroyOnLoad(gameObject);
    }

    void Menu()
    {
        activity.Party.Size.CurrentSize = 0;
        activity.Party.Size.MaxSize = 0;
        activity.State = "Main Menu";
        activity.Timestamps.Start = 0;
        activity.Assets.SmallImage = "";
        activity.Assets.SmallText = "";
        activity.Assets.LargeImage = "icon";
        activity.Assets.LargeText = "aRaider";

        // The result callback ignores the outcome of the update.
        activityManager.UpdateActivity(activity, (res) =>
        {
            return;
        });
    }

    void Playing()
    {
        activity.Party.Size.CurrentSize = 0;
        activity.Party.Size.MaxSize = 0;
        activity.State = "Slashing enemies with my sword";
        activity.Timestamps.Start = 0;
        activity.Assets.SmallImage = "";
        activity.Assets.SmallText = "aRaider";
        activity.Assets.LargeImage = "icon";
        activity.Assets.LargeText = "";

        activityManager.UpdateActivity(activity, (res) =>
        {
            return;
        });
    }
    public long ToUnixTime()
    {
        var date = DateTime.UtcNow;
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Returns whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds, so 90.6 s
        // after the epoch gives 91.
        return Convert.ToInt64((date - epoch).TotalSeconds);
    }

    // Update is called once per frame
    void Update()
    {
        discord.RunCallbacks();
    }
}
