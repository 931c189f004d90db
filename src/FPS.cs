/*
 * Gives a frame rate averaged over each _updateInterval and a per-frame real-time delta. The delta
 * is multiplied by the time scale captured at Start.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	private static float _accum = 0; // FPS accumulated over the interval
	private static int _frames = 0; // Frames drawn over the interval
	private static float _timeleft; // Left time for current interval
	private static float _fps;
	public static float _updateInterval = 0.5f;

	/// <summary>
	/// Starts at 0, so the first deltaTime covers all the time since startup.
	/// </summary>
	private float _timeAtLastFrame = 0f;
	private float _timeAtCurrentFrame = 0f;
	private float _timeScale = 10f;
	public static float deltaTime;

	private float _startTime;

	void Start() {
		_timeScale = Time.timeScale;
	}

	void Update()
	{
		CalcFPS();

		_timeAtCurrentFrame = Time.realtimeSinceStartup;
		deltaTime = (_timeAtCurrentFrame - _timeAtLastFrame)*_timeScale;
		_timeAtLastFrame = _timeAtCurrentFrame;
	}

	public static void CalcFPS()
	{
		_timeleft -= Time.deltaTime;
		// Each frame adds its instant rate: at 60 frames per second with timeScale 1, each frame
		// adds 60, and 30 frames give 1800 / 30 = 60.
		_accum += Time.timeScale / Time.deltaTime;
		++_frames;

		// _timeleft starts at 0, so the first frame publishes at once.
		if(_timeleft <= 0.0f) {
			_fps = _accum/_frames;
			_timeleft = _updateInterval;
			_accum = 0.0f;
			_frames = 0;
		}
	}

	public static float GetFPS() {
		return _fps;
	}
}
