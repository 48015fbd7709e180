/*
 * Plays a named clip through the sibling UIPlaySoundStandalone, taking the first entry in Clips
 * whose Name matches; a null list or an unknown name plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueueSound : MonoBehaviour
{
	public List<AudioClipData> Clips;

	private UIPlaySoundStandalone _uiPlaySound;

	private void Awake()
	{
		_uiPlaySound = GetComponent<UIPlaySoundStandalone>();
	}

	public void PlayClip(string clipName)
	{
		if (Clips == null)
		{
			return;
		}
		
		var clip = Clips.Find(x => x.Name == clipName);
		if (clip == null)
		{
			return;
		}

		_uiPlaySound.Clip = clip.Clip;
		_uiPlaySound.Play();
	}
}
