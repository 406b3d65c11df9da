/*
 * Static registry of named sounds. Load creates one GameObject per name, holding an AudioBgm or
 * AudioSe with a clip from Resources/Sounds, and every other call looks that name up. initialize
 * must run before any other call, since the dictionary starts null. Entries marked not destroyable
 * survive Clear, which drops the rest.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サウンド管理クラス
/// </summary>
public class AudioManager
{
	public enum AudioType
	{
		Bgm,
		Se
	}
	
	static readonly float DefaultBgmVolume = 1.0f;
	static readonly float DefaultSeVolume = 1.0f;
	
	static Dictionary<string,AudioObject> audioObjects = null;
	
	public static void initialize ()
	{
		if ( audioObjects == null )
		{
			audioObjects = new Dictionary<string, AudioObject>();
			Debug.Log("INIT_AUDIO_MANAGER");
		}
	}
	
	public static void Load ( string name, AudioType type, bool destroy = true )
	{
		// A name already loaded is left as it is, so a second Load with another type or flag
		// changes nothing.
		if ( !audioObjects.ContainsKey(name) )
		{
			AudioClip clip = Resources.Load<AudioClip>("Sounds/"+name);
			AudioObject audioObject = null;
			float volume = 1.0f;
			
			if ( type == AudioType.Bgm )
			{
				audioObject = new GameObject(name).AddComponent<AudioBgm>();
				volume = DefaultBgmVolume;
			}
			else if ( type == AudioType.Se )
			{
				audioObject = new GameObject(name).AddComponent<AudioSe>();
				volume = DefaultSeVolume;
			}
			
			// destroy false keeps the object across scene loads and out of Clear.
			audioObject.Initialize(clip,type,volume,destroy);
			audioObjects.Add(name,audioObject);

			Debug.Log("LOAD_AUDIO: "+name);
		}
	}
	
	public static void Unload ( string name )
	{
		if ( audioObjects.ContainsKey(name) )
		{
			audioObjects[name].Release();
			audioObjects.Remove(name);
		}
	}
	
	public static void Play ( string name, float delay = 0.0f )
	{
		// This and the calls below index the dictionary directly, so an unknown name throws
		// KeyNotFoundException.
		audioObjects[name].Play (delay);
	}

	public static void Stop ( string name )
	{
		audioObjects[name].GetAudioSource().Stop();
	}
	
	public static void Pause ( string name )
	{
		audioObjects[name].GetAudioSource().Pause();
	}

	public static void SetVolume(string name, float volume )
	{
		audioObjects[name].GetAudioSource().volume = volume;
	}

	public static void Mute ( string name, bool mute )
	{
		audioObjects[name].GetAudioSource().mute = mute;
	}

	/// <summary>
	/// The fade calls cast to AudioBgm, so they work only on names loaded as Bgm.
	/// </summary>
	public static void BgmFadeIn ( string name, float time = 1.0f )
	{
		((AudioBgm)audioObjects[name]).FadeIn(time);
	}
	
	public static void BgmFadeOut (string name, float time = 1.0f )
	{
		((AudioBgm)audioObjects[name]).FadeOut(time);
	}

	public static void BgmFadeInAll ( float time = 1.0f )
	{
		List<string> list = new List<string>(audioObjects.Keys);
		
		for ( int i = 0; i < list.Count; i++ )
		{
			string key = list[i];
			AudioObject audioObject = audioObjects[key];
			// Only Bgm entries are faded; FadeIn starts only those not already playing.
			if ( audioObject.Type == AudioType.Bgm )
			{
				((AudioBgm)audioObject).FadeIn(time);
			}
		}
	}
	
	public static void BgmFadeOutAll ( float time = 1.0f )
	{
		List<string> list = new List<string>(audioObjects.Keys);
		
		for ( int i = 0; i < list.Count; i++ )
		{
			string key = list[i];
			AudioObject audioObject = audioObjects[key];
			if ( audioObject.Type == AudioType.Bgm )
			{
				((AudioBgm)audioObject).FadeOut(time);
			}
		}
	}
	
	/// <summary>
	/// Both fades share one time, so the old track falls while the new one rises.
	/// </summary>
	public static void BgmCrossFade ( string fadeInName, string fadeOutName, float time = 1.0f )
	{
		((AudioBgm)audioObjects[fadeInName]).FadeIn(time);
		((AudioBgm)audioObjects[fadeOutName]).FadeOut(time);
	}

	public static void SetDestroy ( string name, bool destroy )
	{
		audioObjects[name].Destroyable = destroy;
	}

	public static void Clear ()
	{
		// Keys are copied first because entries are removed from the dictionary inside the loop.
		List<string> list = new List<string>(audioObjects.Keys);
		
		for ( int i = 0; i < list.Count; i++ )
		{
			string name = list[i];
			
			if ( audioObjects[name].Destroyable )
			{
				audioObjects[name].Release();
				audioObjects.Remove(name);
				Debug.Log("DESTROY_AUDIO: "+name);
			}
		}
	}
}
