/*
 * Contract for playing music and sound effects through Unity audio sources, with separate master,
 * music and effects volume levels.
 */
using UnityEngine;

namespace Evolution.Interfaces  
{
	public interface IAudioService
	{
	    float MasterVolume { get; set; }
	    float MusicVolume { get; set; }
	    float EffectsVolume { get; set; }
	    AudioSource PlayMusic(AudioClip clip, float volume, bool loop, float pitch = 0);
        AudioSource PlayEffect(AudioClip clip, float volume, float pitch = 0); 
	}
}
