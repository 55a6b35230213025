using System.Collections.Generic;
using System.Linq;
using Galretix.Framework.Util;
using UnityEngine;

/// <summary>
/// Plays clips on named channels inside groups (GameData names them, e.g. BGM/InGame, SFX/UISFX).
/// A channel holds one clip at a time; a muted group keeps playing silently. There is no sound
/// device here, so each channel records what it plays and the debug log tells it.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    /// <summary>
    /// Logs every play, stop and mute change in debug builds.
    /// </summary>
    public static bool IsDebugEnabled = true;

    private readonly Dictionary<string, AudioClip> channels = new Dictionary<string, AudioClip>();
    private readonly HashSet<string> mutedGroups = new HashSet<string>();

    /// <summary>
    /// Puts the clip on the channel, replacing what it played; it starts after delay seconds.
    /// </summary>
    public void Play(string group, string channel, AudioClip clip, float delay, bool loop)
    {
        channels[group + "/" + channel] = clip;
        Log(string.Format("Play {0} on {1}/{2}{3}{4}{5}", clip.name, group, channel,
            loop ? " (loop)" : string.Empty,
            delay > 0f ? " in " + delay + " s" : string.Empty,
            mutedGroups.Contains(group) ? " (muted)" : string.Empty));
    }

    /// <summary>
    /// Stops the channel; an empty group or channel stands for all of them.
    /// </summary>
    public void Stop(string group, string channel)
    {
        foreach (string key in channels.Keys.ToList())
        {
            string[] parts = key.Split('/');
            if ((group == string.Empty || parts[0] == group) && (channel == string.Empty || parts[1] == channel))
            {
                Log("Stop " + channels[key].name + " on " + key);
                channels.Remove(key);
            }
        }
    }

    /// <summary>
    /// Silences or restores every channel of the group.
    /// </summary>
    public void Mute(string group, bool mute)
    {
        if (mute ? mutedGroups.Add(group) : mutedGroups.Remove(group))
        {
            Log((mute ? "Mute " : "Unmute ") + group);
        }
    }

    private void Log(string message)
    {
        if (IsDebugEnabled && Debug.isDebugBuild)
        {
            Debug.Log("[AudioManager] " + message);
        }
    }
}
