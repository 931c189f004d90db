/*
 * Wraps one AudioSource on its own GameObject and loads a clip from Resources, using a path looked
 * up for the given id. If the lookup fails, _source stays null and every method does nothing. If
 * only the clip load fails, the source exists without a clip and keeps its default volume and
 * loop. The source stays disabled until it is played and is disabled again on Stop.
 */
using UnityEngine;

public class Sound
{
	public GameObject _object;		// Audio source object
	private AudioClip _clip;		// audio file
	private AudioSource _source;	// audio source component
	private float _volume;			// original volume

	// sound constructor
	public Sound(string _id, float _volume, bool _loop = false)
	{
		string path = Localization.GetValue(_id);

		if(path == "not found")
		{
			Debug.Log("Error, invalid path to sound ID " + _id);
			return;
		}

		_object = new GameObject("Sound " + _id, new System.Type[]{typeof(AudioSource)});

		_source = _object.GetComponent<AudioSource>();
		_source.clip = Resources.Load(path) as AudioClip;

		if(_source.clip == null)
		{
			Debug.Log("Error, invalid path to sound " + path);
			return;
		}

		_source.enabled = false;
		_source.loop = _loop;
		this._volume = _volume;
		_source.volume = _volume;
	}

	// play this sound
	public void Play()
	{
		if(_source == null) return;

		_source.enabled = true;
		_source.Play();
	}

	// play only one time
	public void PlayOnce()
	{
		if(_source == null) return;

		// Unlike Play, which restarts the clip, this does nothing while the clip is already
		// playing.
		if(IsPlaying())return;

		_source.enabled = true;

		_source.PlayDelayed(0);
	}

	// are you playing?
	public bool IsPlaying()
	{
		if(_source == null) return false;

		return _source.isPlaying;
	}

	// set the volume to a local level
	public void SetVolume(float _volume)
	{
		if(_source == null) return;

		// A volume change applies only to a sound that is playing. It lasts until Stop puts back
		// the volume given to the constructor.
		if(IsPlaying())
			_source.volume = _volume;
	}

	// stop this sound
	public void Stop()
	{
		if(_source == null) return;

		_source.Stop();
		_source.enabled = false;

		_source.volume = _volume;	// reset the volume to the original volume
	}
}
