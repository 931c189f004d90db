using UnityEngine;
using System.Collections.Generic;

// one object the player places into the level
public class DraggableObject {
	
	public GameObject _object;
	public Rect _bounds;	// rectangle on screen
	public Vector3 _initPos;
	public Quaternion _initRot;
	
	public DraggableObject(GameObject _o) {
		_object = _o;
		_bounds = GameController.BoundsToScreenRect(_o.renderer.bounds);
		_initPos = _o.transform.position;
		_initRot = _o.transform.rotation;
	}
}

/*
 * The level's placing phase: the objects whose names contain "Draggable", in name order, are placed
 * one at a time. The current one waits at its start position, the others are hidden and stand in
 * the bar. The statics answer for the DraggableObjects that started last, and only that one
 * handles the mouse.
 */
public class DraggableObjects : MonoBehaviour {
	
	private static DraggableObjects _owner = null;
	
	// null where the level has none
	private static DraggableObject[] _objects = null;
	
	private static int _current = 0;
	private static int _numActive = 0;
	private static bool _dragging = false;
	
	// the mouse is ignored until the click that closed the help is over
	private static bool _waitForActivate = false;
	
	private void Start() {
		_owner = this;
		
		// objects of a level still loaded were hidden by its first DraggableObjects, so keep them
		if (_objects == null || !_objects[0]._object) {
			List<GameObject> list = Scene.GetGameObjectArray("Draggable");
			list.Sort((_a, _b) => string.CompareOrdinal(_a.name, _b.name));
			
			_objects = null;
			if (list.Count > 0) {
				_objects = new DraggableObject[list.Count];
				for (int i = 0; i < list.Count; i++)
					_objects[i] = new DraggableObject(list[i]);
			}
		}
		
		Reset();
	}
	
	private void Update() {
		if (_owner != this || _objects == null || _current >= _objects.Length)
			return;
		
		// the click that closed the help: wait until its button is up
		if (_waitForActivate) {
			_waitForActivate = Input.GetMouseButton(0);
			return;
		}
		
		DraggableObject d = _objects[_current];
		
		// pick up
		if (!_dragging && Input.GetMouseButtonDown(0) && GameController.GetMenuStatus() == GameMenuTypes.LEVEL_HUD) {
			Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			Rect rect = GameController.BoundsToScreenRect(d._object.renderer.bounds);
			_dragging = rect.Contains(mousePosition) && GameController.IsInDraggableArea();
		}
		
		if (!_dragging)
			return;
		
		Vector3 pos = Scene.GetWorldPosFromScreenPos(Input.mousePosition);
		pos.z = d._object.transform.position.z;
		d._object.transform.position = pos;
		
		// drop
		if (Input.GetMouseButtonUp(0)) {
			_dragging = false;
			
			if (GameController.IsObjectInDraggableArea(d._object))
				d._object.transform.position = d._initPos;	// not allowed here
			else
				Activate(d._object);
		}
	}
	
	// the placed object comes alive and the next one becomes current
	private static void Activate(GameObject _o) {
		if (_o.rigidbody != null)
			_o.rigidbody.isKinematic = false;
		
		Bomb bomb = _o.GetComponent<Bomb>();
		if (bomb != null)
			bomb.Activate();
		
		_numActive++;
		
		// the level's end states are kept
		GameStatuses status = GameController.GetStatus();
		if (_numActive == 1 && status != GameStatuses.Death && status != GameStatuses.Rescued) {
			GameController.SetStatus(GameStatuses.FirstObject);
			
			foreach (GameObject g in Scene.GetGameObjectArray("Snail")) {
				Snail snail = g.GetComponent<Snail>();
				if (snail != null) {
					snail.ShowBubble(GameStatuses.FirstObject);
					break;
				}
			}
		}
		
		_current++;
		if (_current < _objects.Length) {
			_objects[_current]._object.SetActive(true);
			BarObjects.DeactivateObject(_current);
		}
	}
	
	public static int GetNumDraggableObjects() {
		return _objects == null ? 0 : _objects.Length;
	}
	
	public static int GetNumActiveDraggableObjects() {
		return _numActive;
	}
	
	public static void GetDraggableObjects(out DraggableObject[] _draggableObjects) {
		_draggableObjects = _objects;
	}
	
	public static void WaitForActivate(bool _wait) {
		_waitForActivate = _wait;
	}
	
	// every object back at its start, still and kinematic, the first one current again
	public static void Reset() {
		_current = 0;
		_numActive = 0;
		_dragging = false;
		
		if (_objects == null)
			return;
		
		for (int i = 0; i < _objects.Length; i++) {
			GameObject o = _objects[i]._object;
			if (!o)
				continue;
			
			o.transform.position = _objects[i]._initPos;
			o.transform.rotation = _objects[i]._initRot;
			
			if (o.rigidbody != null) {
				o.rigidbody.velocity = o.rigidbody.angularVelocity = Vector3.zero;
				o.rigidbody.isKinematic = true;
			}
			
			o.SetActive(i == 0);
		}
		
		BarObjects.DeactivateObject(0);
	}
}
