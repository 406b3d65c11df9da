/*
 * Background music that loops and fades by stepping AudioSource.volume in Update over a given
 * time. After a fade-out it restores the original level, so the next play starts at that level.
 */
using UnityEngine;

public class AudioBgm : AudioObject
{
	private enum FadeType
	{
		None,
		FadeIn,
		FadeOut
	}

	private FadeType fadeType;

	private float endVolume;
	private float fadeTime;

	public override void Play(float delay = 0.0f)
	{
		fadeType = FadeType.None;
		audioSource.loop = true;
		audioSource.PlayDelayed(delay);
	}
	
	void Update ()
	{
		float volume = audioSource.volume;
		
		switch ( fadeType )
		{
			case FadeType.FadeIn:
				// Lerp from 0 with t = deltaTime/fadeTime adds endVolume*deltaTime/fadeTime each
				// frame, a linear ramp: with endVolume 1 and fadeTime 2, a 0.1 s frame adds 0.05.
				volume += Mathf.Lerp(0.0f, endVolume, Time.deltaTime / fadeTime);
				volume = Mathf.Min(volume, endVolume);
				
				audioSource.volume = volume;
			
				if ( volume >= endVolume )
				{
					fadeType = FadeType.None;
					Debug.Log("END_BGM_FADE_IN");
				}
				break;
			
			case FadeType.FadeOut:
				volume -= Mathf.Lerp(0.0f, endVolume, Time.deltaTime / fadeTime);
				volume = Mathf.Max(volume, 0.0f);
				
				audioSource.volume = volume;
			
				if ( volume <= 0.0f )
				{
					audioSource.Stop();
					// Puts back the volume held before the fade, once playback has stopped.
					audioSource.volume = endVolume;
					fadeType = FadeType.None;
					Debug.Log("END_BGM_FADE_OUT");
				}
				break;
		}
	}
	
	public void FadeIn ( float time )
	{
		if (!audioSource.isPlaying)
		{
			fadeType = FadeType.FadeIn;
			fadeTime = time;
			endVolume = audioSource.volume;
			audioSource.volume = 0.0f;
			audioSource.loop = true;
			audioSource.Play();
		}
	}
	
	public void FadeOut ( float time )
	{
		fadeType = FadeType.FadeOut;
		fadeTime = time;
		endVolume = audioSource.volume;
		// A track that is not playing stays silent.
		if (!audioSource.isPlaying)
		{
			fadeType = FadeType.None;
		}
	}
}
