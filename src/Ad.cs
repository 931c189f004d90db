/*
 * Loads and shows one clickable image ad. LoadAd records a start time and starts a coroutine that
 * waits up to 30 seconds for the network config's "ignoreWebs" value and stops if AdBlocker blocks
 * the page. Otherwise it parses the shared config text, downloading it first if needed. ParseData
 * reads this ad's image URL, link URL and show chance, rolls CanShow, and downloads the image into
 * a GUIRectButton. Draw, called per frame, re-fetches the config after 3600 accumulated seconds
 * while shown and opens the link on click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Class for handling ads.
/// </summary>
public class AdObject {

	private string _imageUrl;
	
	private int _rand;

	public AdObject(string _imageUrl, int _rand)
	{
		this._imageUrl = _imageUrl;
		this._rand = _rand;
	}
}

public class Ad : MonoBehaviour {
	
	private string _imgURL = string.Empty;
	private string _linkURL = string.Empty;

	private string _id;
	
	private Texture _texture = null;
	private bool _downloaded = false;	
	private Vector2 _position;
	private Vector2 _size;

	private float _updateTimer = 0;

	/// <summary>
	/// Static, so one downloaded config text is shared by every Ad; later LoadAd calls parse it
	/// without a new request.
	/// </summary>
	private static string _config = null;

	private int _rand = 0;

	private GUIRectButton _button = null;

	private float _adShowTimer = 0f;

	private bool _show = false;

	private float _startTime;

	public void LoadAd(string _id, Vector2 _position) {
		_startTime = Time.realtimeSinceStartup;
		this._id = _id;
		this._position = _position;
		StartCoroutine (LoadAd ());
	}
	
	private IEnumerator LoadAd(){

		float _time = Time.realtimeSinceStartup - _startTime;

		// Polls each frame so the block check can use the host list from the config, giving up
		// after 30 seconds of real time.
		while(NetworkConfig.GetValue("ignoreWebs") == null && _time < 30f)
		{
			yield return null;
			_time = Time.realtimeSinceStartup - _startTime;
		}

		if(AdBlocker.GetInstance().ShouldBlockAd())
		{
			yield break;
		}

		_downloaded = false;
		if(_config != null)
		{
			ParseData();
		}
		else
		{
			StartCoroutine(Download());
		}
	}

	private IEnumerator Download()
	{
		// The system language is appended to the config URL, for example the base URL followed by
		// "English".
		WWW _www = new WWW(NetworkConfig.GetConfigURL() + Application.systemLanguage);
		yield return _www;

		if (_www != null && _www.error == null)
		{
			_config = _www.text;
			ParseData();
		}
	}

	private IEnumerator DownloadImage(){
		WWW _www = new WWW(_imgURL);
		yield return _www;
		_texture = _www.texture;
		_size = new Vector2(_texture.width, _texture.height);
		_downloaded = true;
		_button = new GUIRectButton(_position + _size / 2, _size, _texture, true, false, true);
	}

	private void ParseData(){

		// Only lines of the exact form "name":"value", with quotes and no spaces, match; other
		// lines are skipped.
		var regexPattern = new Regex(@"^""(?<name>[^""]+)"":""(?<value>[^""]+)""$");

		using (var rdr = new StringReader(_config))
		{
			string line;
			while ((line = rdr.ReadLine()) != null)
			{
				var match = regexPattern.Match(line);
				if (match.Success)
				{
					var name  = match.Groups["name"].Value;
					// Among keys containing the id, the exact id gives the image URL, one with
					// "_rand" the show chance and one with "_url" the link; for id "banner",
					// "banner_rand":"5" sets _rand to 5.
					if(name.Contains(_id))
					{
						var value = match.Groups["value"].Value;
						
						if(name.Equals(_id))
						{
							_imgURL = value;
						}
						else if(name.Contains("_rand"))
						{
							_rand = int.Parse(value);
						}
						else if(name.Contains("_url"))
						{
							_linkURL = value;
						}
					}
				}
			}
		}

		// Both URLs are required; if either is missing, no chance is rolled and no image is
		// downloaded.
		if(string.IsNullOrEmpty(_imgURL) || string.IsNullOrEmpty(_linkURL))
		{
			_downloaded = false;
			return;
		}
		else
		{
			CanShow ();
			StartCoroutine(DownloadImage());
		}

	}

	/// <summary>
	/// 1 - 10 where 1 % will be = 10% 5 = 50% and 10 = 100%
	/// </summary>
	public void CanShow ()
	{
		if(_rand == 0)
		{
			_show = false;
		}
		else if (_rand == 10) 
		{
			_show = true;		
		}
		else
		{
			// Integer Random.Range excludes 11, giving 1 to 10, so _rand 3 passes on 1, 2 or 3, a
			// 30% chance.
			_show = Random.Range(1,11) <= _rand;
		}
	}

	public void Draw(){

		if (_show == false)
			return;
		
		if(_updateTimer < 3600f)
			_updateTimer += FPS.deltaTime;
		else
		{
			StartCoroutine(Download());
			_updateTimer = 0;
		}

		// _button exists only after DownloadImage has finished.
		if(!_downloaded)
			return;

		_button.Draw();

		if(_button.Clicked())
		{
			Application.OpenURL(_linkURL);
		}
	}

	public bool Clicked()
	{
		return _button.Clicked();
	}
}
