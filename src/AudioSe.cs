/*
 * Sound effect that plays after an optional delay and restarts from the beginning if it is already
 * playing.
 */
using UnityEngine;

public class AudioSe : AudioObject
{
	public override void Play ( float delay = 0.0f )
	{
		Invoke("PlaySe",delay);
	}

	private void PlaySe ()
	{
		if ( audioSource.isPlaying )
		{
			audioSource.Stop();
		}
		audioSource.Play();
	}
}
