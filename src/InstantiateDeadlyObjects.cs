/*
 * Lays out a row of copies of its own object and drops them one at a time once every draggable
 * object is active, or once Activate is called. Falling moves GameController's status to
 * KillingStart, then to Rescued with physics paused near the end of _duration, and finally reports
 * KillingEnded. Reset restores the layout so the run can repeat.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstantiateDeadlyObjects : MonoBehaviour {
	
	public int _numObjects = 10;
	public float _timeBeforeFalling = 0.1f;
	public float _duration = 2.0f;
	public float _interval = 0.2f;
	public float _distanceBetweenObjects = 120.0f;
	public float _randomDistance = 60.0f;
	public Vector3 _fallForce = new Vector3(0, 1, 0);
	
	private GameObject _object;
	private Vector3 _initPos;
	
	private bool _instantiate;
	private float _startTime;
	private float _objectTime;
	private int _objectIndex;
	
	// instantiated objects so we can reset their position and velocity
	private List<GameObject> _instantiatedObjects = new List<GameObject>();
	
	private bool _continueInGame;
	private bool _waitBeforeInstantiate;
	private float _waitBeforeInstantiateTimer;
	private bool _killingInLastPart;
	
	private void CreateInstances() {
		for (int i = 0; i < _numObjects; i++) {
			GameObject newObject;
			// Slot 0 is this object itself, made kinematic in place. Each other slot is a clone i
			// steps to the right, raised by a random amount. With the defaults, slot 3 with a
			// random y of 0.5 lands at _initPos plus (360, 30, 0).
			if (i == 0) { // first is always presented and cannot be changed
				newObject = _object;
				newObject.rigidbody.isKinematic = true;
				newObject.layer = 8;
			}
			else {
				Vector3 randomVec = Random.onUnitSphere;
				Vector3 pos = _initPos + new Vector3(i * _distanceBetweenObjects, Mathf.Abs(randomVec.y * _randomDistance), 0);
				// Clones are made after Start adds InstantiatedDeadlyObjectCollision, so every
				// copy carries it for Reset to call. The copied spawner script is destroyed so
				// only the original drives the sequence.
				newObject = Instantiate(_object, pos, Quaternion.identity) as GameObject;
				newObject.layer = 8;
				newObject.collider.isTrigger = true;
				newObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, randomVec.z) * _randomDistance);
				InstantiateDeadlyObjects script = newObject.GetComponent<InstantiateDeadlyObjects>();
				Destroy(script);
			}
			_instantiatedObjects.Add(newObject);
		}
	}
	
	private void FallInstance(int _id) {
		if (_id < 0 || _id >= _instantiatedObjects.Count)
			return;
		
		GameObject o = _instantiatedObjects[_id];
		if (o == null)
			return;
		
		// Makes the copy solid and dynamic, and clears leftover velocity before applying the
		// one-off _fallForce.
		o.collider.isTrigger = false;
		o.rigidbody.isKinematic = false;
		o.rigidbody.velocity = Vector3.zero;
		o.rigidbody.AddForce(_fallForce);
	}
	
	private void ResetInstancePosition(int _id) {
		GameObject instance = _instantiatedObjects[_id];
		// Slot 0 gets a zero vector, so it returns exactly to _initPos with no rotation.
		Vector3 randomVec = _id > 0 ? Random.onUnitSphere : Vector3.zero; // first is always presented and cannot be changed
		instance.transform.position = _initPos + new Vector3(_id * _distanceBetweenObjects,
			Mathf.Abs(randomVec.y * _randomDistance), 0);
		instance.transform.rotation = Quaternion.Euler(new Vector3(0, 0, randomVec.z) * _randomDistance);
		if (_id > 0)
			instance.collider.isTrigger = true;
	}
	
	private void Start() {
		_object = gameObject;
		if (_object.rigidbody == null) {
			Debug.LogError("Error, instanced deadly object needs to have a Rigidbody component!");
			enabled = false;
			return;
		}
		
		// do not distract buffer for next round if we are already in level 2
		if (BackgroundSwitch.IsSwitched()) {
			Vector3 pos = _object.transform.position;
			// Applied before _initPos is captured, so the whole row is laid out from the shifted
			// position.
			pos.x -= 345.0f;
			_object.transform.position = pos;
		}
		
		// prepare for deadly objects
		_object.AddComponent<InstantiatedDeadlyObjectCollision>();
		
		// cannot jump into Reset() because of coroutines
		if (_object.collider == null) {
			Debug.LogError("Error, instanced deadly object needs to have any Collider component!");
			enabled = false;
			return;
		}
		
		_initPos = gameObject.transform.position;
		CreateInstances();
		// All copies use layer 8, so they pass through objects on layers 10 and 11.
		Physics.IgnoreLayerCollision(8, 10, true);
		Physics.IgnoreLayerCollision(8, 11, true);
	}
	
	private void Update() {
		if (_continueInGame || GameController.GetMenuStatus() != GameMenuTypes.LEVEL_HUD)
			return;	// paused
		
		// Falling is armed only once per run, because _instantiate stays set until Reset.
		if (DraggableObjects.GetNumActiveDraggableObjects() >= DraggableObjects.GetNumDraggableObjects()
			&& !_instantiate)
			_waitBeforeInstantiate = true;
		
		if (_waitBeforeInstantiate) {
			if (_waitBeforeInstantiateTimer >= _timeBeforeFalling) {
				// A Death status is left in place, which also blocks the later Rescued step, so
				// GameController reloads the level instead of scoring it.
				if (GameController.GetStatus() != GameStatuses.Death) {
					GameController.SetStatus(GameStatuses.KillingStart);
				}
				_instantiate = true;
				_waitBeforeInstantiate = false;
				_waitBeforeInstantiateTimer = 0;
			}
			else {
				_waitBeforeInstantiateTimer += Time.deltaTime * 0.1f;
			}
		}
		
		if (_instantiate) {
			// Fires once, when elapsed time passes four fifths of _duration (1.6 with the default
			// 2.0), marking the rescue and freezing physics.
			if (_startTime > (_duration - (_duration / 5.0f)) && GameController.GetStatus() != GameStatuses.Death &&
					!_killingInLastPart) { // wait until snail is in the glass
				GameController.SetStatus(GameStatuses.Rescued);
				GameController.PausePhysics();
				_killingInLastPart = true;
			}
			
			if (_startTime <= _duration) { // let falling continue
				_startTime += FPS.deltaTime * 0.1f;
				_objectTime += FPS.deltaTime * 0.1f;
				// instead of Update(), because of two frames difference at least
				for (int j = 0; j < 3; j++) {
					if (_objectTime >= _interval) {
						// Returning only ends this frame; _startTime keeps advancing on later
						// frames until the else branch reports the end.
						if (_objectIndex >= _numObjects)
							return; // no fallen objects
						FallInstance(_objectIndex); // stop if no more
						_objectIndex++;
						_objectTime = 0;
					}
				}
			}
			else { // falling ended, allow to Update GameMenu
				_continueInGame = true;
				GameController.KillingEnded(true);
			}
		}
	}
	
	// start falling in case we do not want to wait until all boxes are active
	public void Activate() {
		if (_instantiate)
			return;
		Debug.Log("manual start falling");
		Scene.ManualStart(true);
		_waitBeforeInstantiate = true;
		// Presetting the timer to the threshold makes the next Update pass the wait check at once.
		_waitBeforeInstantiateTimer = _timeBeforeFalling;
	}
	
	/// <summary>
	/// Returns every field to its starting value and each copy to its layout position so the
	/// sequence can run again. Destroyed copies are skipped.
	/// </summary>
	private void Reset() {
		SoundManager.Stop("id12");
		_killingInLastPart = false;
		_continueInGame = false;
		_instantiate = false;
		_objectTime = 0;
		_objectIndex = 0;
		_startTime = 0;
		_waitBeforeInstantiate = false;
		_waitBeforeInstantiateTimer = 0;
		Scene.ManualStart(false);
		// reset positions
		for (int i = 0; i < _instantiatedObjects.Count; i++) {
			GameObject instance = _instantiatedObjects[i];
			if (instance == null)
				continue;
			instance.GetComponent<InstantiatedDeadlyObjectCollision>().Reset();
			ResetInstancePosition(i);
		}
	}
}
