/*
 * A serializable pair of a name and an audio clip, editable in the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioClipData
{
    public string Name;
    public AudioClip Clip;
}
