/*
 * Keeps a static table from id to Sound that all scripts share, and forwards play, stop, volume
 * and state queries to the matching Sound. Start creates an audio listener and loads the fixed set
 * of sounds, so lookups made before it runs miss and the calls do nothing. Every accessor ignores
 * unknown or null ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	private static GameObject _listener;   // audio listener

	private static Dictionary<string, Sound> _sounds = new Dictionary<string, Sound>();  // stored sounds
	private static int _repeatID = 0;      // identify a repeated ID, not erase the sound
	/// <summary>
	/// Scales every volume passed to AddSound and AddSoundForOneLevel: AddSound("id4", 0.6f) gets
	/// 0.6 × 0.5 = 0.3.
	/// </summary>
	private static float _globalVolume = 0.5f;  // global volume

	// add a sound that will be played later
	public static void AddSound(string _id, float _volume = 1, bool _looping = false)
	{
		Sound s = new Sound(_id, _volume * _globalVolume, _looping);

		DontDestroyOnLoad(s._object);

		// A repeated id still creates a new Sound object, but the first one stays registered under
		// that id.
		if(!_sounds.ContainsKey(_id))
		{
			_sounds.Add(_id, s);
		}
	}

	// add sounds per level, this is also just a test
	public static string AddSoundForOneLevel(string _id, float _volume = 1, bool _looping = false)
	{
		string id = _id;

		// On a clash a counter is appended; it is shared by all ids and only grows, past keys already
		// taken. The first repeat of id5 is stored as id51, and the next repeat of any id gets 2. The
		// Sound still loads the original id's clip, and callers must use the returned key.
		while(_sounds.ContainsKey(id))
		{
			_repeatID ++;
			id = _id + _repeatID.ToString();
		}

		Sound s = new Sound(_id, _volume * _globalVolume, _looping);

		_sounds.Add(id, s);

		return id;
	}

	// Use this for initialization
	void Start()
	{
		_listener = new GameObject("Listener", new System.Type[]{typeof(AudioListener)});
		DontDestroyOnLoad(_listener);

		AddSound("id2");
		AddSound("id3");
		AddSound("id4", 0.6f);
		AddSound("id5");
		AddSound("id6a");
		AddSound("id6b");
		AddSound("id6c");
		AddSound("id7");
		AddSound("id8");
		AddSound("id9");
		AddSound("id10");
		AddSound("id11");
		AddSound("id12");
	}

	// play a sound
	public static void Play(string _id)
	{
		if(_id == null) return;
		
		if(_sounds.ContainsKey(_id))
		{
			Sound s = _sounds[_id];
			
			if(s != null)
				s.Play();
		}
	}

	// play once
	public static void PlayOnce(string _id)
	{
		if(_id == null) return;

		if(_sounds.ContainsKey(_id))
		{
			Sound s = _sounds[_id];

			if(s != null)
				s.PlayOnce();
		}
	}

	// is the sound playing?
	public static bool IsPlaying(string _id)
	{
		if(_id == null) return false;
		
		if(_sounds.ContainsKey(_id))
		{
			Sound s = _sounds[_id];
			
			if(s != null) return s.IsPlaying();
		}

		return false;
	}

	// stop a sound
	public static void Stop(string _id)
	{
		if(_id == null) return;

		if(_sounds.ContainsKey(_id))
		{
			Sound s = _sounds[_id];
			
			if(s != null)
				s.Stop();
		}
	}

	// set the volume local on sound
	public static void SetVolume(string _id, float _volume)
	{
		if(_id == null) return;

		if(_sounds.ContainsKey(_id))
		{
			Sound s = _sounds[_id];
			
			if(s != null)
				s.SetVolume(_volume);
		}
	}

	// mute the audio listener, it doesn't have a effect when the game pause
	public static void Mute(bool _status)
	{
		// Sets the global AudioListener volume, which silences every sound at once without
		// touching each Sound's own volume.
		AudioListener.volume = _status ? 0 : 1;
	}
}
