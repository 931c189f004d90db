using UnityEngine;

public class BarObjects : MonoBehaviour {

	private static GameObject[] _list = null;

	void Start () 
	{
		DraggableObject[] _draggableObjects;
		DraggableObjects.GetDraggableObjects(out _draggableObjects);
		
		//if no Dragable objects do not instatiate bar
		if(_draggableObjects == null)
			return;
		
		if(_draggableObjects.Length < 1)
		{
			Debug.Log("Error, must be one or more DraggableObjects!");
			return;
		}
		
		//retrieve pivot position
		float _width = 0f;
		
		// get max height of all objects
		float _maxHeight = 0f;

		float _offset = 20f;

		foreach(DraggableObject _obj in _draggableObjects)
		{
			float _height = _obj._bounds.height;
			if(_height > _maxHeight)
				_maxHeight = _height;
		}
		
		//calculate position in the middle of the bar
		_maxHeight = (_maxHeight * 0.5f) + 5;
		
		//initialise _list of gameobjects
		_list = new GameObject[_draggableObjects.Length];
		
		//initialise pivot game object
		GameObject _barObjects = new GameObject("BarObjects Pivot");

		for(int i = 0; i < _draggableObjects.Length; i++)
		{
			//initialize object
			GameObject _object = Instantiate(_draggableObjects[i]._object, Vector3.zero, _draggableObjects[i]._object.transform.rotation) as GameObject;
			
			var _components = _object.GetComponents<Component>();
			foreach(var _comp in _components)
			{
				if(_comp.GetType() == null)
							continue;
				var _name = _comp.GetType().ToString();
				if(!_name.Contains("UnityEngine.MeshFilter") &&
					!_name.Contains("UnityEngine.Transform") &&
					!_name.Contains("UnityEngine.MeshRenderer") &&
					!_name.Contains("tk2dSprite"))
				{
					Destroy(_comp);
				}
			}
			
			foreach(Transform _child in _object.transform)
			{
				if(_child != null)
				{
					Destroy(_child.gameObject);
				}
			}

			//add to list
			_list[i] = _object;
			
			_object.name = "BarObject " + i;
			_object.layer = 10;
			_object.SetActive(true);
			_object.transform.parent = _barObjects.transform;
			_object.transform.localScale = new Vector3(0.5f, 0.5f, 1f);	//scale down

			//disable physics for showcase objects
			if(_object.rigidbody != null)
			{
				_object.rigidbody.isKinematic = true;			
			}
			
			//remove collider from object
			if(_object.collider)
			{
				Destroy(_object.collider);
			}
			
			_width = _object.renderer.bounds.extents.x;
			
			//place objects in rectangle of the screen
			var _barObjectPos	 = Scene.GetWorldPosFromScreenPos(new Vector3(0, Screen.height - _maxHeight, 0));
			
			if(i == 0)
			{
				_barObjectPos.x = _width;
			}
			else {
				_barObjectPos.x = _width + _list[i - 1].transform.position.x + _list[i - 1].renderer.bounds.extents.x;
			}

			//little offset for good look
			_barObjectPos.x += _offset;
			
			//place
			_object.renderer.enabled = true;
			_object.transform.position = _barObjectPos;
			
		}
		
		//deactivate first
		_list[0].SetActive(false);
		
		var _lastObject = _list[_list.Length - 1];

		if(_lastObject != null)
		{
			//center rectangle container horizontally
			var _lastPos = _lastObject.transform.position + new Vector3(_lastObject.renderer.bounds.extents.x, 0, 0);
			var _screenRightCorner = Scene.GetWorldPosFromScreenPos(new Vector2(Screen.width, 0));
			_barObjects.transform.position = new Vector3(_screenRightCorner.x - _lastPos.x - _offset, 0, -0.01f);	// -.01 so the objects are rendered above shaded squares
		}
	}
	
	public static void DeactivateObject(int _id)
	{
		if(_list == null)
		{
			return;
		}

		if(_id < 0 || _id >= _list.Length)
		{
			return;
		}
		
		var _object = _list[_id];
		
		if(_object == null)
		{
			return;
		}
		
		_object.SetActive(false);
	}

	/// <summary>
	/// Resets the bar of collected objects.
	/// </summary>
	public static void Reset()
	{
		if(_list == null)
		{
			return;
		}

		int i = 0;
		foreach(var _object in _list)
		{
			if(_object == null)
			{
				continue;
			}
			
			if(i > 0)
			{
				_object.SetActive(true);
			}
			i++;
		}
	}
}
