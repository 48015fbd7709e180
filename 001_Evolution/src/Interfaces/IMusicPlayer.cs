/*
 * Plays an audio clip and exposes the Unity AudioSource in use.
 */
using UnityEngine;

namespace Evolution.Interfaces
{
	public interface IMusicPlayer  
	{
		AudioSource AudioSource { get; }
		AudioSource Play(AudioClip clip,float volume,bool loop = false, float pitch = 1);
	}
}
