// A plain stand-in for the few 2D Toolkit (tk2d) members that the game's scripts call, not the real package.
// Sprites only keep their color (mirrored to the renderer's material so the host can show its alpha);
// an animated sprite only counts its clip's time and reports when the clip has run.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	private Color _color = new Color(1f, 1f, 1f, 1f);

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			Renderer r = renderer;
			if (r != null && r.material != null)
				r.material.color = value;
		}
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	/// <summary>Called with (this, 0) when the clip has run to its end.</summary>
	public AnimationCompleteDelegate animationCompleteDelegate;

	/// <summary>Seconds the clip lasts; the host may set it.</summary>
	public float clipTime = 1f;

	private bool _playing;
	private float _elapsed;

	/// <summary>Plays the clip from its start.</summary>
	public void Play()
	{
		_elapsed = 0f;
		_playing = true;
	}

	/// <summary>Stops where the clip is.</summary>
	public void Stop()
	{
		_playing = false;
	}

	/// <summary>Stops and goes back to the clip's first frame.</summary>
	public void StopAndResetFrame()
	{
		_playing = false;
		_elapsed = 0f;
	}

	void Update()
	{
		if (!_playing)
			return;
		_elapsed += Time.deltaTime;
		if (_elapsed < clipTime)
			return;
		_playing = false;
		if (animationCompleteDelegate != null)
			animationCompleteDelegate(this, 0);
	}
}

// Drives its camera's projection each frame, as tk2d does: a world unit (a native pixel) shows as the
// first override's scale in screen pixels in mode None, else (FitVisible) the native resolution
// fitted into the screen.
public class tk2dCamera : MonoBehaviour
{
	public int nativeResolutionWidth;
	public int nativeResolutionHeight;
	public tk2dCameraResolutionOverride[] resolutionOverride;

	void Awake() { UpdateProjection(); }
	void Update() { UpdateProjection(); }

	private void UpdateProjection()
	{
		tk2dCameraResolutionOverride _first = resolutionOverride != null && resolutionOverride.Length > 0 ? resolutionOverride[0] : null;
		float _scale = _first == null ? 1 : _first.autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.None ? _first.scale
			: System.Math.Min(Screen.width / (float)nativeResolutionWidth, Screen.height / (float)nativeResolutionHeight);
		GetComponent<Camera>().orthographicSize = Screen.height / (2 * _scale);
	}
}

public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode { None, FitWidth, FitHeight, FitVisible, StretchToFit, ClosestMultipleOfTwo, PixelPerfect, Fill }
	public enum FitMode { Constant, Center }

	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
	public float scale = 1f;
	public FitMode fitMode = FitMode.Constant;
	public int width;
	public int height;
}

/// <summary>Named by tk2dRuntime.ISpriteCollectionForceBuild; holds nothing here.</summary>
public class tk2dSpriteCollectionData
{
}
