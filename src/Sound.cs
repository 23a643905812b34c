/*
 * Serializable pair that links an audio clip to its SFX key for lookup lists.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound
{
    public AudioClip clip;

    public SFX name;
}
