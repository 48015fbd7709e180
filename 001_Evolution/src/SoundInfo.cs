/*
 * A serializable pairing of a SoundType with the AudioClip that plays for it.
 */
using UnityEngine;

namespace Evolution
{
    [System.Serializable]
    public struct SoundInfo
    {
        public SoundType Type;
        public AudioClip Clip;
    }
}
