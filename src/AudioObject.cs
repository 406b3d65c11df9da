/*
 * Base component for one sound: Initialize adds the AudioSource and sets clip, volume and type,
 * and Release stops it, unloads the clip and destroys the GameObject.
 */
using UnityEngine;

public abstract class AudioObject : MonoBehaviour
{
	public bool Destroyable { get; set; }

	public AudioManager.AudioType Type
	{
		get;
		protected set;
	}
	
	protected AudioSource audioSource;
	
	public void Initialize ( AudioClip clip, AudioManager.AudioType type, float volume = 1.0f, bool destroy = true )
	{
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = clip;
		audioSource.volume = volume;
		Type = type;
		Destroyable = destroy;
		if ( !Destroyable )
		{
			// Objects not marked destroyable are kept across scene loads.
			DontDestroyOnLoad(gameObject);
		}
	}
	
	public AudioSource GetAudioSource ()
	{
		return audioSource;
	}

	public void Release ()
	{
		Resources.UnloadAsset(audioSource.clip);
		audioSource.Stop();
		audioSource.clip = null;
		// audioSource is null afterwards, so Release can run only once.
		audioSource = null;
		Destroy(gameObject);
	}
	
	public abstract void Play ( float delay = 0.0f );

	void OnDestroy ()
	{
		Debug.Log("DESTROY_AUDIO_OBJECT");
	}
}
