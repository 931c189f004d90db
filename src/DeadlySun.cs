using UnityEngine;

/*
 * The level's hazard in the place of the falling stones, with the phases of
 * InstantiateDeadlyObjects. Once started it flies at an even speed over the snail's position,
 * reached at half of _duration, and goes on past it.
 */
public class DeadlySun : MonoBehaviour {
	
	public float _duration = 2.0f;
	
	private Vector3 _initPos;
	private Vector3 _snailPos;
	
	private bool _start;
	private float _startTime;
	private bool _continueInGame;
	private bool _killingInLastPart;
	
	private void Start() {
		_initPos = transform.position;
	}
	
	private void Update() {
		if (_continueInGame || GameController.GetMenuStatus() != GameMenuTypes.LEVEL_HUD)
			return;	// paused
		
		if (!_start && DraggableObjects.GetNumActiveDraggableObjects() >= DraggableObjects.GetNumDraggableObjects())
			StartMoving();
		
		if (!_start)
			return;
		
		if (_startTime > (_duration - (_duration / 5.0f)) && GameController.GetStatus() != GameStatuses.Death &&
				!_killingInLastPart) {
			GameController.SetStatus(GameStatuses.Rescued);
			GameController.PausePhysics();
			_killingInLastPart = true;
		}
		
		if (_startTime <= _duration) {
			_startTime += FPS.deltaTime * 0.1f;
			transform.position = _initPos + (_snailPos - _initPos) * (2.0f * _startTime / _duration);
		}
		else { // moving ended, allow to Update GameMenu
			_continueInGame = true;
			GameController.KillingEnded(true);
		}
	}
	
	private void StartMoving() {
		if (GameController.GetStatus() != GameStatuses.Death)
			GameController.SetStatus(GameStatuses.KillingStart);
		
		// aim at the snail, keeping the sun's own depth
		_snailPos = _initPos;
		foreach (GameObject g in Scene.GetGameObjectArray("Snail")) {
			if (g.GetComponent<Snail>() != null) {
				_snailPos = new Vector3(g.transform.position.x, g.transform.position.y, _initPos.z);
				break;
			}
		}
		
		_start = true;
	}
	
	// start in case we do not want to wait until all objects are placed
	public void Activate() {
		if (_start)
			return;
		StartMoving();
	}
	
	private void Reset() {
		transform.position = _initPos;
		_start = false;
		_startTime = 0;
		_continueInGame = false;
		_killingInLastPart = false;
	}
}
