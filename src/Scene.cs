/*
 * Sets up a level: Awake finds the object named Camera and adds the helper components. Start
 * counts stars and collects the hazard objects that ActivateDeadlyObjects later uses. All state is
 * static, so the static helpers see what the last Scene instance stored. Reset handles a retry and
 * then blocks further retries until Update's timer runs out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene : MonoBehaviour
{
	public static GameObject _cam = null;

	private static bool _manualStart = false;
	private static List<GameObject> _bubbleList;
	private static List<GameObject> _stars;
	private static int _numStars = 0;
	private static List<GameObject> _deadlyObjects;

	private static bool _waitForReset = false;
	private static float _resetTimer = 0f;

	/// <summary>
	/// Sets the native resolution and the first resolution override, if there is one, to the
	/// current screen size. Needs _cam to have been set by Awake.
	/// </summary>
	public static void Resize() {
		if(_cam == null) {
			Debug.Log("Error, scene needs at least one camera!");
			return;
		}

		tk2dCamera cam = _cam.GetComponent<tk2dCamera>();
		int w = Screen.width;
		int h = Screen.height;

		cam.nativeResolutionWidth = w;
		cam.nativeResolutionHeight = h;

		tk2dCameraResolutionOverride[] resolutionOverrideList = cam.resolutionOverride;

		if(resolutionOverrideList != null) {
			if(resolutionOverrideList.Length > 0) {
				resolutionOverrideList[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.None;
				resolutionOverrideList[0].scale = GUISprite.GetScale().x;
				resolutionOverrideList[0].fitMode = tk2dCameraResolutionOverride.FitMode.Constant;
				resolutionOverrideList[0].width = w;
				resolutionOverrideList[0].height = h;
			}
		}
	}
	
	void Awake()
	{
		_cam = GameObject.Find("Camera");

		gameObject.AddComponent<BackgroundSwitch>();
		gameObject.AddComponent<FPS>();
		gameObject.AddComponent<GameConfig>();
		gameObject.AddComponent<Snails>();
		gameObject.AddComponent<DraggableObjects>();
		gameObject.AddComponent<BarObjects>();
		gameObject.AddComponent<BubbleMessages>();
		gameObject.AddComponent<BubblesTimed>();
	}
	
	void Start()
	{
		// Counts one entry per Star component found.
		_numStars = GetObjectsByComponent("Star").Count;

		_deadlyObjects = GetGameObjectArray("DeadlyStone");

		// The hazards are the objects whose names contain DeadlyStone; objects named DeadlySun are
		// used only when there are none.
		if(_deadlyObjects.Count < 1)
			_deadlyObjects = GetGameObjectArray("DeadlySun");
	}
	
	void Update()
	{
		// The timer grows at a tenth of game time, so resets stay blocked for about 5 seconds (0.5
		// / 0.1).
		if(_waitForReset) {
			if(_resetTimer < 0.5f)
				_resetTimer += Time.deltaTime*0.1f;
			else {
				_resetTimer = 0f;
				_waitForReset = false;
			}
		}
	}

	public static Vector3 GetScreenPosFromWorldPos(Vector2 _pos)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(_pos.x, _pos.y, -Camera.main.transform.position.z));
	}

	public static Vector3 GetWorldPosFromScreenPos(Vector2 _pos)
	{
		// The z is a distance from the camera, so with the camera at z = -10 the point lands on
		// the z = 0 plane.
		return Camera.main.ScreenToWorldPoint(new Vector3(_pos.x, _pos.y, -Camera.main.transform.position.z));
	}

	// get active game objects whose name contains _name
	public static List<GameObject> GetGameObjectArray(string _name)
	{
		// Matching is a case-sensitive substring test, so "Star" also matches "StarHolder".
		GameObject[] gameObjects = (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject));
		List<GameObject> gameObjectList = new List<GameObject>(10);

		for(int i=0; i<gameObjects.Length; i++)
		{
			if(gameObjects[i].name.Contains(_name))
				gameObjectList.Add(gameObjects[i]);
		}
		return gameObjectList;
	}

	public static void ActivateDeadlyObjects()
	{
		// DeadlySun takes priority over InstantiateDeadlyObjects; objects with neither are
		// skipped.
		foreach(GameObject g in _deadlyObjects) {
			DeadlySun d = g.GetComponent<DeadlySun>();
			if(d != null)
				d.Activate();
			else {
				InstantiateDeadlyObjects i = g.GetComponent<InstantiateDeadlyObjects>();
				if(i != null)
					i.Activate();
			}
		}
	}

	// GAMEPLAY
	public static bool ManualStart()
	{
		return _manualStart;
	}

	public static void ManualStart(bool _start)
	{
		_manualStart = _start;
	}

	public static bool KillingStarted()
	{
		// With no draggable objects this is true at once (0 >= 0).
		return DraggableObjects.GetNumActiveDraggableObjects() >= DraggableObjects.GetNumDraggableObjects();
	}

	public static int GetNumStars()
	{
		return _numStars;
	}
	// END

	private static bool ContainsNumbers(String text)
	{
		// Any single digit anywhere gives true; an empty string gives false.
		int i=0;
		foreach (char c in text) {
			if (int.TryParse(c.ToString(), out i))
				return true;
		}
		return false;
	}

	public static List<GameObject> GetObjectsByComponent(string _component)
	{
		List<GameObject> objectList = new List<GameObject>();

		AppDomain currentDomain = AppDomain.CurrentDomain;

		Type unityComponent = typeof(Component);

		foreach (var item in currentDomain.GetAssemblies()) {
			if(ContainsNumbers(item.FullName)) {
				Type[] mainTypes = item.GetExportedTypes();
				for (int i = 0; i < mainTypes.Length; i ++) {
					Type t = mainTypes[i];
					// ToString gives the name with its namespace, so the argument must match that
					// name exactly.
					if (unityComponent.IsAssignableFrom(t) && t.ToString().Equals(_component)) {
						UnityEngine.Object[] c = UnityEngine.Object.FindObjectsOfType(t);
						for (int j = 0; j < c.Length; j ++) {
							Component component = c[j] as Component;
							if(component != null)
								objectList.Add(component.gameObject);
						}
					}
				}
			}
		}

		return objectList;
	}

	public static void Reset()
	{
		// Calls that arrive while the Update timer runs are ignored.
		if(_waitForReset)
			return;

		_waitForReset = true;
		_resetTimer = 0f;

		// Objects are reset first; the attempt is counted and tracked before GameController.Reset,
		// and the event sent last reads the new count.
		DraggableObjects.Reset();
		ResetComponents();
		BarObjects.Reset();

		// tracking
		GameController.IncreaseNumAttempts();
		GameController.TrackAttempts();

		// reset GameController params
		GameController.Reset();

		Snails.SnailDead(false);

		string eventName = "Level " + GameController.GetLevelIndex();
		Tracking.TrackEvent(eventName, "Pocet pokusu", string.Empty, GameController.GetNumAttempts());
	}

	public static void ResetWithFadeInOut()
	{
		GameMenu.FadeIn();
		Reset();
		GameMenu.FadeOut();
	}

	private static void ResetComponents()
	{
		AppDomain currentDomain = AppDomain.CurrentDomain;

		Type unityComponent = typeof(Component);
		// Only components whose type names match these exactly receive Reset.
		string[] types = {"Bomb", "Platform", "Snail", "StormCloud","InstantiateDeadlyObjects","DynamicObject","SiphonBottle","Star", "DeadlySun"};

		foreach (var item in currentDomain.GetAssemblies()) {
			if(ContainsNumbers(item.FullName)) {
				Type[] mainTypes = item.GetExportedTypes();
				for (int i = 0; i < mainTypes.Length; i ++) {
					Type t = mainTypes[i];
					if (unityComponent.IsAssignableFrom(t)) {
						foreach(string b in types) {
							if(t.ToString().Equals(b))
							{
								UnityEngine.Object[] c = UnityEngine.Object.FindObjectsOfType(t);
								for (int j = 0; j < c.Length; j ++) {
									Component component = c[j] as Component;
									// SendMessage reaches every component on the object, so an
									// object with two listed components gets Reset twice.
									if(component != null)
										component.gameObject.SendMessage("Reset");
								}
							}
						}
					}
				}
			}
		}
	}
}
