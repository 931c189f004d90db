/*
 * Shows a downloaded full-screen trailer image with a countdown, and ends it early when ads are
 * blocked, its URLs are missing or the image fails to load. Init starts LoadTrailer, which waits
 * for network config and then starts DownloadImg. Draw, called every frame, runs the countdown,
 * fades out at zero and opens the link on a click. Shown reports whether the countdown is still
 * above zero.
 */
using UnityEngine;
using System.Collections;
public class Trailer : MonoBehaviour
{
	const float _trailerDuration = 5.0f;
	const float _skipTrailerIfNotAvailableTime = 3.0f;

	GUIRectButton _trailer;
	GUIScaledText _text;
	string _url;
	string _imgUrl;
	WWW _www;
	float _skipTrailer;
	bool _coroutineStarted;
	float _startTime;
	/// <summary>
	/// Setting this to 0 anywhere ends the trailer, because Shown tests for a value above zero.
	/// </summary>
	float _trailerTimer = _trailerDuration;

	public void Init()
	{
		_startTime = Time.realtimeSinceStartup;
        StartCoroutine(LoadTrailer());
	}

    IEnumerator LoadTrailer()
    {
        float _time = Time.realtimeSinceStartup - _startTime;

        // Waits up to 30 real seconds for this config value to appear, then goes on either way.
        while (NetworkConfig.GetValue("ignoreWebs") == null && _time < 30f)
        {
            yield return null;
            _time = Time.realtimeSinceStartup - _startTime;
        }

        if (AdBlocker.GetInstance().ShouldBlockAd())
        {
            _trailerTimer = 0f;
            yield break;
        }

        _url = NetworkConfig.GetValue("ads_preupload_url");
        _imgUrl = NetworkConfig.GetValue("ads_preupload");
        Debug.Log(_url + " - " + _imgUrl);

        if (_url == null || _imgUrl == null)
        {
            Debug.Log("Error, invalid trailer URLs!");
            _trailerTimer = 0f;
            yield break;
        }

        StartCoroutine(DownloadImg());
        // Draw starts its skip timer only after this flag is set, so a slow config wait does not
        // count against the image.
        _coroutineStarted = true;
    }

	IEnumerator DownloadImg()
	{
		_www = new WWW(_imgUrl);
		yield return _www;

        if (_www != null && string.IsNullOrEmpty(_www.error))
        {
            _trailer = new GUIRectButton(new Vector2(GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()), new Vector2(GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()), _www.texture, false, false, false);
            _text = new GUIScaledText(new Vector2(GUISprite.GetGUIWidth() - 100.0f,
		                                  GUISprite.GetGUIHeight() - 100.0f),
		                                  "5s",
		                                  "fonts/PatrickHand-Regular",
		                                  100,
		                                  new Color(0.5f, 0.5f, 0.5f, 1.0f),
		                                  TextAnchor.MiddleCenter,
		                                  FontStyle.Normal,
		                                  true);
        }
        else
        {
            _trailerTimer = 0f;
        }
	}

	public void Draw()
	{
		if(_trailer == null)
		{
			if(_coroutineStarted == true)
			{
				if (_skipTrailer < _skipTrailerIfNotAvailableTime)
				{
					// Adds a tenth of the frame time, so the 3.0 limit is reached after about 30
					// seconds without a loaded image.
					_skipTrailer += (Time.deltaTime * 0.1f);
				}
				else
				{
					_skipTrailer = 0.0f;
					if(_trailer == null)
					{
						_trailerTimer = 0.0f;
						Debug.Log("skip unloaded trailer");
					}			
				}
			}

			return;
		}

		_text.SetText(Mathf.Floor(_trailerTimer) + "s");

		// At 0.05 per second, the 5.0 countdown lasts about 100 seconds, and the shown number
		// drops about every 20 seconds.
		_trailerTimer -= Time.deltaTime * 0.05f;
		if(_trailerTimer <= 0.0f)
		{
			_trailerTimer = 0f;
            GameMenu.FadeOut();
			return;
		}

		// Drawing happens only after the zero check, so the image is not drawn on the frame the
		// countdown ends.
		_trailer.Draw();
		_text.Draw();
		
		if(Input.GetMouseButtonDown(0)) {
			if(_url != null)
				Application.OpenURL(_url);
		}
	}

	public bool Shown()
	{
		return _trailerTimer > 0.0f;
	
	}

	public void Resize()
	{
		// DownloadImg creates both objects together, so before that there is nothing to resize.
		if (_trailer == null || _text == null)
			return;
		_trailer.Resize();
		_text.Resize();
	}
}
