using UnityEngine;

/// <summary>
/// 2D sound: effects from Resources/Sounds on one source, the music on another. Both mutes are
/// saved; muting the music also mutes its source.
/// </summary>
public class SampleSound2D : Singleton<SampleSound2D>
{
    AudioSource mMusicSource;
    AudioSource mEffectSource;

    void Awake()
    {
        mMusicSource = gameObject.AddComponent<AudioSource>();
        mEffectSource = gameObject.AddComponent<AudioSource>();
        mMusicSource.mute = IsBackgroundMute;
    }

    public static bool IsBackgroundMute
    {
        get { return PlayerPrefs.GetInt("is_music_mute", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("is_music_mute", value ? 1 : 0);
            Instance.mMusicSource.mute = value;
        }
    }

    public static bool IsSoundEffectMute
    {
        get { return PlayerPrefs.GetInt("is_sound_mute", 0) == 1; }
        set { PlayerPrefs.SetInt("is_sound_mute", value ? 1 : 0); }
    }

    public static void PlayEffect(string name)
    {
        if (IsSoundEffectMute)
            return;
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        if (clip != null)
            Instance.mEffectSource.PlayOneShot(clip);
    }
}
