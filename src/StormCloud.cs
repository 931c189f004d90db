/*
 * Runs a rain cloud that starts once every draggable object is active or a manual start is
 * requested. It then waits, slides right across the screen and drops copies of its child drops at
 * a fixed interval. All state is static, so every instance shares it. Start wraps the cloud's
 * children as StormDrop templates, Update drives the timers and the movement, InstantiateDrops
 * clones the templates relative to the cloud, and RemoveDrops and ResetDrops clear the clones.
 * When the cloud leaves the screen the scene is reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class StormCloud : MonoBehaviour
{
	private static GameObject _stormCloud;    // cloud that will run the screen while raining
	private static Vector3 _initPos;          // initial storm cloud's pos

	private static bool _startRain = false;   // start raining on current level?
	private static float _rainWait = 0;       // timer for raining
	public float _waitBeforeStart = 4;        // start raining after secs
	private static float _rainFrequency = 0;  // interval counter between each drop
	public float _rainInterval = 2.5f;        // interval between each drop

	private static List<StormDrop> _drops = new List<StormDrop>();   // cloud drops

	private static bool _continueInGame = false;

	// Use this for initialization
	void Start()
	{
		_stormCloud = GameObject.Find("StormCloud");
		_initPos = _stormCloud.transform.position; // get initial pos

		_drops.Clear(); // templates of an earlier scene's cloud are gone
		// store all drops for fast instantiatiation while cloud is running
		foreach(Transform t in _stormCloud.GetComponent<Transform>())
		{
			if(t == null) continue;

			// The StormDrop constructor deactivates each child, so the templates stay hidden until
			// ActivateDrops runs.
			_drops.Add(new StormDrop(t.gameObject));
		}

		if(_stormCloud == null)
		{
			Debug.LogError("Error, StormCloud not found!");
			enabled = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(_continueInGame) return;

		if(!_startRain)
		{
			if(DraggableObjects.GetNumActiveDraggableObjects() >= DraggableObjects.GetNumDraggableObjects() || Scene.ManualStart())
			{
				ActivateDrops();

				_startRain = true;

				// Clears the manual start request so that the next pass does not pick it up again.
				Scene.ManualStart(false);
			}
		}
		else
		{
			_rainWait += Time.deltaTime;	// timer

			if(_rainWait > _waitBeforeStart)
			{
				// move cloud
				_stormCloud.transform.position = new Vector3(_stormCloud.transform.position.x +  30 * Time.deltaTime, _stormCloud.transform.position.y, _stormCloud.transform.position.z);

				// With _rainInterval 2.5, a batch spawns on the first frame after 2.5 s have
				// accumulated, and the counter then restarts at zero.
				if(_rainFrequency < _rainInterval)
				{
					_rainFrequency += Time.deltaTime;
				}
				else
				{
					InstantiateDrops();
					_rainFrequency = 0;
				}

				// reset the rain with cloud back to initial pos when raining is off
				if(Scene.GetScreenPosFromWorldPos(_stormCloud.transform.position).x > Screen.width + 100)
				{
					_rainWait = 0;
					_startRain = false;
					// Once the cloud is 100 pixels past the right edge, the timers restart and the
					// scene is reset.
					Scene.Reset();
				}
			}
		}
	}

	public static void ActivateDrops()
	{
		foreach(StormDrop drop in _drops)
		{
			if(drop == null) continue;

			drop.Activate();
		}
	}

	public static void InstantiateDrops()
	{
		foreach(StormDrop drop in _drops)
		{
			if(drop == null) continue;

			// Keeps each drop's original offset from the cloud. A drop at (110,200) with the cloud
			// starting at (100,250) has offset (10,-50); with the cloud now at (400,250), the
			// clone appears at (410,200).
			Vector3 pos = _stormCloud.transform.position + (drop.GetInitPos() - _initPos);

			GameObject instance = Instantiate(drop._object, pos, Quaternion.identity) as GameObject;

			// Parenting makes the clones move with the cloud after they spawn.
			instance.transform.parent = _stormCloud.transform;
		}
	}

	public static void RemoveDrops()
	{
		GameObject[] instances = (GameObject[])FindObjectsOfType(typeof(GameObject));  // this iteration is more safe, GameObject.FindObjectsWithTag("DeadlyObject") crash the game

		for(int i = 0; i < instances.Length; i++)
		{
			// Instantiate appends (Clone) to names, so this removes spawned copies whose names
			// contain DeadlyObject and leaves the templates.
			if(instances[i].name.Contains("DeadlyObject") && instances[i].name.Contains("(Clone)"))
			{
				DestroyObject(instances[i]);
			}
		}
	}

	// remove all instantiated drops
	public void ResetDrops()
	{
		foreach(StormDrop drop in _drops)
		{
			if(drop == null) continue;

			drop.Reset();
		}

		RemoveDrops();
	}

	// storm cloud reset, back to initial situation
	public void Reset()
	{
		Debug.Log("Reset Storm Cloud");
		ResetDrops();

		_stormCloud.transform.position = _initPos;
		
		_startRain = false;
		_rainWait = 0;
		_rainFrequency = 0;

		_continueInGame = false;
	}
}
