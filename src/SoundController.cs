using System;
using System.Collections.Generic;
using UnityEngine;

public enum SoundType { wrong, correct, sparkle, kalimba }

/// <summary>
/// Plays each sound type's clip, loaded from Resources/Sounds by the type's name.
/// </summary>
public class SoundController : MonoBehaviour {
    AudioSource source;
    Dictionary<SoundType, AudioClip> clips = new Dictionary<SoundType, AudioClip>();

    void Awake()
    {
        source = gameObject.AddComponent<AudioSource>();
        foreach (SoundType type in Enum.GetValues(typeof(SoundType)))
            clips[type] = Resources.Load<AudioClip>("Sounds/" + type);
    }

    public void PlaySoundOneShot(SoundType type, float pitch)
    {
        source.pitch = pitch;
        source.PlayOneShot(clips[type]);
    }
}
