using System;
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;

/// <summary>
/// The game's sounds by enum. Clips load from Resources/Audio/&lt;enum type&gt;/&lt;value&gt; and play
/// through AudioManager: music in the BGM group, effects in the SFX group, so the options can mute
/// each.
/// </summary>
public class GameAudio : Singleton<GameAudio>
{
    private const string AudioPath = "Audio/";

    private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Loads every music, effect and UI clip not loaded yet.
    /// </summary>
    public void LoadResources()
    {
        foreach (Type type in new[] { typeof(BGM), typeof(SFX), typeof(UISoundEffect) })
        {
            foreach (string value in Enum.GetNames(type))
            {
                string path = AudioPath + type.Name + "/" + value;
                if (!clips.ContainsKey(path))
                {
                    clips[path] = Resources.Load<AudioClip>(path);
                }
            }
        }
    }

    /// <summary>
    /// Plays a UI sound, on the UISFX channel unless index names another.
    /// </summary>
    public void Play(UISoundEffect sound, float delay = 0f, string index = null)
    {
        GameData data = GameDataManager.Instance.GameData;
        Play(sound, data.AudioGroupSFX, index ?? data.AudioChannelUISFX, delay, false);
    }

    /// <summary>
    /// Plays music in a loop, on the InGame channel unless index names another.
    /// </summary>
    public void Play(BGM music, float delay = 0f, string index = null)
    {
        GameData data = GameDataManager.Instance.GameData;
        Play(music, data.AudioGroupBGM, index ?? data.AudioChannelInGame, delay, true);
    }

    /// <summary>
    /// Plays a game sound, on the InGame channel unless index names another.
    /// </summary>
    public void Play(SFX sound, float delay, string index = null, bool loop = false)
    {
        GameData data = GameDataManager.Instance.GameData;
        Play(sound, data.AudioGroupSFX, index ?? data.AudioChannelInGame, delay, loop);
    }

    private void Play(Enum sound, string group, string channel, float delay, bool loop)
    {
        AudioClip clip;
        if (clips.TryGetValue(AudioPath + sound.GetType().Name + "/" + sound, out clip) && clip != null)
        {
            AudioManager.Instance.Play(group, channel, clip, delay, loop);
        }
        else
        {
            Debug.LogWarning("[GameAudio] Clip not loaded: " + sound);
        }
    }
}
