/*
 * Singleton table mapping SoundType values to audio clips.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;


namespace Evolution
{
    public class SoundLibrary : MonoSingleton<SoundLibrary>
    {
        public List<SoundInfo> Sounds;

        /// <summary>
        /// First throws when no entry matches; with duplicates, the earliest entry wins.
        /// </summary>
        public AudioClip GetSound(SoundType sound)
        {
            return Sounds.First(x => x.Type == sound).Clip;
        }
    }

   
}
