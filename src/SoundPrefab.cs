/*
 * Asset holding a list of SFX-to-clip pairs that GetClip searches by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SoundPrefab : ScriptableObject
{
    public List<Sound> clips;

    public AudioClip GetClip(SFX name)
    {
        AudioClip result = null;
        // There is no early exit, so with duplicate keys the last match wins; no match returns
        // null.
        for (int i = 0; i < this.clips.Count; i++)
        {
            if (name.Equals(this.clips[i].name))
            {
                result = this.clips[i].clip;
            }
        }
        return result;
    }
}
