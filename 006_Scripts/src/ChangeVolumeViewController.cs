/*
 * Keeps three volume levels in step with the audio service. Awake copies the service's current
 * master, music and effects volumes into the public fields. Each change handler writes the new
 * value to the service and mirrors it into its field.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;

public class ChangeVolumeViewController : MonoBehaviour
{
	private IAudioService _audioService;

	public float EffectsVolume = 1;
	public float MasterVolume  = 1;
	public float MusicVolume   = 1;

	private void Awake()
	{
		_audioService = ServiceLocator<ServiceContainer>.Instance.GetService<IAudioService>();

		MasterVolume  = _audioService.MasterVolume;
		EffectsVolume = _audioService.EffectsVolume;
		MusicVolume   = _audioService.MusicVolume;
	}

	public void OnMasterVolumeChanged(float volume)
	{
		_audioService.MasterVolume = volume;
		MasterVolume               = volume;
	}

	public void OnMusicVolumeChanged(float volume)
	{
		_audioService.MusicVolume = volume;
		MusicVolume               = volume;
	}

	public void OnEffectsVolumeChanged(float volume)
	{
		_audioService.EffectsVolume = volume;
		EffectsVolume               = volume;
	}
}
