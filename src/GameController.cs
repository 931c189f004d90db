using UnityEngine;
using System.Collections.Generic;


public class GameController : MonoBehaviour {
	
	// singleton
	
	private static GameMenu _gameMenu = null;
	private static bool _isFirstRound = true;
	
	/* assigned only to the first instance created.
		this one is used for overall in-game setting (not game objects except scene) */
	/* workaround for mobile version, cannot store references between change of scenes */
	public bool _trueOne = false; 
	
	private Scene _scene = null;    
	
	// maintaining information about Snail instances in adventure mode	
	private static Snails _snails = null; 	
	// loaded level	
	private static AsyncOperation _asyncLevelLoad;
	
	// load scene
	private static bool _loadLevel = false;
	
	// game status	
	private static GameStatuses _status = GameStatuses.None;
	private static GameStatuses _oldStatus = GameStatuses.None;
	
	// snail was correctly rescued and gamefield is ended, all suvival boxes were checked and we want to update it
	private static bool _killingEnded = false;
	
	// object limit for draggable objects
	private static GameObject _objectLimit;
	
	// physics time scale
	private static float _timeScale;
	
	// current level ID
	private static int _levelIndex = 0;
	
	// number of collected super coins
	private static int _numStars = 0;
	
	// game time
	private static float _gameTime = 0;
	
	// wait until changing the gamemenu type in level transition
	// can be used in youtube tutorial so that we can show the game while curtain is shutting down
	// and show the menu after curtain is open again
	private static bool _continueInGame = false;
	
	// remaining game time at current level
	private static float _remainingGameTime = 0;
	
	// send events to google analytics
	private static Tracker _tracker;
	
	// so we dont call buy twice
	private static bool _buyStarted = false;
	
	private void Awake() {
		// it is necessary to keep properties alive
		// after the mobile version loads a new level
		if (gameObject != null)
			DontDestroyOnLoad(gameObject);
		
		// init singleton
		List<GameObject> gameObjects = Scene.GetGameObjectArray("GameController");
		if (gameObjects.Count > 1) {
			foreach (GameObject o in gameObjects) {
				GameController controller = o.GetComponent<GameController>();
				if (!controller._trueOne)
					Destroy(o);
			}
		}
		else {
			_trueOne = true; // first and only instance, dont ever delete
		}
	}
	
	private void InitScene() {
		if (gameObject.GetComponent<Scene>() == null)
			_scene = gameObject.AddComponent<Scene>();
		
		_objectLimit = GameObject.Find("ObjectLimit");
		if (_objectLimit == null) {
			Debug.Log("Error, ObjectLimit not found");
			return;
		}
		_snails = Scene._cam.GetComponent<Snails>();
	}
	
	private void Start() {
		// init all properties
		Localization.Load();
		gameObject.AddComponent<Startup>();
		gameObject.AddComponent<NetworkConfig>();
		_tracker = gameObject.AddComponent<Tracker>();
		_gameMenu = gameObject.AddComponent<GameMenu>();
		_gameMenu.ShowMainMenu();
		InitScene();
		gameObject.AddComponent<SoundManager>();
		_timeScale = Time.timeScale;
		ResetRemainingGameTime();
		Debug.Log("GameController START!");
	}
	
	private void Update() {
		if (_killingEnded) { // someone killed the snail and we want to skip the animations
			if (_status.Equals(GameStatuses.Rescued)) {
				SoundManager.Play("id4");
				
				if (_levelIndex == 24) { // there are no more animated snails => load end of game menu display
					_gameMenu.ShowCredits();
				}
				else {
					_gameMenu.ShowEndMenu();
				}
				
				_gameMenu.HideStars();
				GameMenu.FadeOut();
				SetStatus(GameStatuses.None);
				
				// after each level the snail was correctly rescued so player collects one star
				_gameMenu.ShowStar(ScoreTypes.Snails);
				
				// variables to determine how many stars player collected all together on the level
				GameLevelConfig config = GameConfig.GetCurrentLevelConfig();
				bool hasGameTimeStar = GetRemainingGameTime() >= 0 || GetRemainingGameTime() >= -0.9f;
				bool hasStarsStar = _numStars == Scene.GetNumStars();
				
				// argument 1 is for snail count
				int numCollectedStars = 1;
				if (hasGameTimeStar) {
					_gameMenu.ShowStar(ScoreTypes.Hours);
					numCollectedStars++;
				}
				if (hasStarsStar) {
					_gameMenu.ShowStar(ScoreTypes.Stars);
					numCollectedStars++;
				}
				
				_gameMenu.SwitchStars(hasGameTimeStar, hasStarsStar);
				
				// save configuration to player preferences
				GameConfig.SetLevelScore(numCollectedStars, true);
				
				int levelID = _levelIndex + 1;
				string eventID = "Level " + levelID;
				
				Tracking.TrackEvent(eventID, "Dokoncen", string.Empty, 0);
				Tracking.TrackEvent(eventID, "Sebrano hvezd", string.Empty, _numStars);
				Tracking.TrackEvent(eventID, "Dokonceno vcas", string.Empty, hasGameTimeStar ? 1 : 0);
				
				int _newMaxLevel = _levelIndex + 1;
				if (_newMaxLevel > PlayerPrefs.GetInt("_maxLevel"))
					PlayerPrefs.SetInt("_maxLevel", _newMaxLevel);
				_tracker.SetMaxLevel(PlayerPrefs.GetInt("_maxLevel"));
				
				_tracker.TrackEventWithConnection(_newMaxLevel == 0 ? 1 : _newMaxLevel, GetNumAttempts(),
					hasStarsStar ? 1 : 0, hasGameTimeStar ? 1 : 0);
				
				_remainingGameTime = GameConfig.GetCurrentLevelConfig()._maxTime;
				_numStars = 0;
				_gameTime = 0;
				
				if (_levelIndex == 6 || _levelIndex == 9 || _levelIndex == 12 ||
					_levelIndex == 15 || _levelIndex == 19)
					AskForReview();
			}
			else { // snail was not rescued, reload current level
				Scene.ResetWithFadeInOut();
				_numStars = 0;
			}
			
			_killingEnded = false;
		}
		else if (_gameMenu.GetMenuStatus() == GameMenuTypes.LEVEL_HUD) {
			_gameTime += Time.deltaTime * 0.1f;
			_remainingGameTime -= Time.deltaTime * 0.1f;
		}
		
		// check if level is loaded
		if (_loadLevel && _asyncLevelLoad != null && _asyncLevelLoad.isDone) {
			Debug.Log("complete!");
			_loadLevel = false;
		}
	}
	
	public static void AskForReview() {
	}
	
	public static void TrackEvent(int _levelID, int _attempts, int _hasStars, int _hasHours) {
		_tracker.TrackEvent(_levelID, GetNumAttempts(), _hasStars, _hasHours);
	}
	
	public static void TrackAttempts() {
		TrackEvent(_levelIndex, GetNumAttempts(), 0, 0);
	}
	
	public static bool ShouldBuyProVersion(int _levelID = -1) {
		return false;
	}
	
	private void OnLevelWasLoaded() {
		InitScene();
		if (_levelIndex == 0)
			_gameMenu.ShowHelp();
		else
			_gameMenu.ShowHUD();
		GameMenu.FadeOut();
		ResetRemainingGameTime();
	}
	
	public static int GetNumAttempts() {
		string name = "_level" + _levelIndex + "atts";
		return PlayerPrefs.GetInt(name);
	}
	
	public static void IncreaseNumAttempts() {
		string name = "_level" + _levelIndex + "atts";
		int val = PlayerPrefs.GetInt(name);
		if (val < 1) {
			PlayerPrefs.SetInt(name, 1);
		}
		else {
			PlayerPrefs.SetInt(name, val + 1);
		}
	}
	
	public static int GetLevelIndex() {
		return _levelIndex;
	}
	
	public static void LoadNextLevel() {
		_levelIndex++;
		_levelIndex %= Application.levelCount;
		LoadNextLevel(_levelIndex);
	}
	
	public static void LoadNextLevel(int _index) {
		if (_index >= Application.levelCount)
			return;
		_levelIndex = _index;
		Application.LoadLevel(_levelIndex);
		_loadLevel = true;
		_gameMenu.SetLevel(_levelIndex);
	}
	
	public static GameStatuses GetStatus() {
		return _status;
	}
	
	public static GameStatuses GetOldStatus() {
		return _oldStatus;
	}
	
	public static void SetStatus(GameStatuses _s) {
		_oldStatus = _status;
		_status = _s;
	}
	
	public static void ResetGameTime() {
		_gameTime = 0;
	}
	
	public static float GetGameTime() {
		return _gameTime;
	}
	
	public static void ResetRemainingGameTime() {
		_remainingGameTime = GameConfig.GetCurrentLevelConfig()._maxTime;
	}
	
	public static float GetRemainingGameTime() {
		return _remainingGameTime;
	}
	
	public static void AddStar() {
		_numStars++;
	}
	
	public static void ResetStars() {
		_numStars = 0;
	}
	
	public static void KillingEnded(bool _killingStatus) {
		_killingEnded = _killingStatus;
	}
	
	public static bool KillingEnded() {
		return _gameMenu.GetMenuStatus() == GameMenuTypes.LEVEL_END_MENU;
	}
	
	public static GameMenuTypes GetMenuStatus() {
		return _gameMenu.GetMenuStatus();
	}
	
	public static Vector2 GetDraggableObjectLimit() {
		if (_objectLimit == null)
			return new Vector2(0, 0);
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(_objectLimit.transform.position);
		return new Vector2(Screen.width, screenPos.y);
	}
	
	public static Rect BoundsToScreenRect(Bounds bounds) {
		Vector3 topLeft = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0));
		Vector3 bottomRight = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0));
		return new Rect(topLeft.x, Screen.height - topLeft.y, bottomRight.x - topLeft.x, topLeft.y - bottomRight.y);
	}
	
	public static Vector3 BoundsToSize(Bounds bounds) {
		Vector3 topLeft = new Vector3(bounds.min.x, bounds.max.y, 0);
		Vector3 bottomRight = new Vector3(bounds.max.x, bounds.min.y, 0);
		return new Vector3(bottomRight.x - topLeft.x, topLeft.y - bottomRight.y);
	}
	
	// this rect limits draggable object from HUD area
	public static bool IsInDraggableArea() {
		Vector2 mousePosition = new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y));
		return mousePosition.x >= 0 && mousePosition.x <= Screen.width &&
			mousePosition.y >= 0 && mousePosition.y <= Screen.height - 200 * GUISprite.GetScale().y;
	}
	
	// so that we cannot scroll the button off the screen with object limit
	public static bool IsObjectInDraggableArea(GameObject _o) {
		Vector2 objectLimit = GetDraggableObjectLimit();
		Vector3 pos = Camera.main.WorldToScreenPoint(_o.transform.position);
		Rect rect = BoundsToScreenRect(_o.renderer.bounds);
		return !(pos.x >= 0 && pos.x <= Screen.width && pos.y >= 0 && pos.y <= objectLimit.y - rect.height / 2);
	}
	
	// if object is hidden in scene or not at screen
	public static bool IsObjectAtScreen(GameObject _o) {
		Vector3 pos = Camera.main.WorldToScreenPoint(_o.transform.position);
		Rect rect = BoundsToScreenRect(_o.renderer.bounds);
		return pos.x >= -rect.width && pos.x <= Screen.width + rect.width
			&& pos.y >= -rect.height && pos.y <= Screen.height + rect.height;
	}
	
	public static Snails GetSnails() {
		return _snails;
	}
	
	// ingame pausing physics because there is no need
	// to update it when buttons are inactive
	public static void PausePhysics() {
		Time.timeScale = 0;
	}
	
	public static void PlayPhysics() {
		Time.timeScale = _timeScale;
	}

	public static void IsFirstRound(bool _status) {
		_isFirstRound = _status;
	}
	
	public static bool IsFirstRound() {
		return _isFirstRound;
	}
	
	public static void Reset() {
		ResetRemainingGameTime();
		SetStatus(GameStatuses.None);
		KillingEnded(false);
		PlayPhysics();
		ResetStars();
	}
}
