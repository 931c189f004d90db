/*
 * Wraps one template drop. It records the drop's starting position and hides it on construction,
 * then later shows it, or puts it back hidden at that position on Reset.
 */
using UnityEngine;

public class StormDrop
{
	public GameObject _object;
	private Vector3 _initPos;
	
	private ConstantForce _force;
	
	public StormDrop(GameObject _object)
	{
		this._object = _object;
		_initPos = this._object.transform.position;
		this._object.SetActive(false);
		_force = this._object.GetComponent<ConstantForce>();
	}
	
	public void Activate()
	{
		_object.SetActive(true);
	}

	public Vector3 GetInitPos()
	{
		return _initPos;
	}

	public void Translate(Vector3 _pos)
	{
		_object.transform.position = _pos;
	}
	
	public Vector3 GetTranslate()
	{
		return _object.transform.position;
	}

	public void Reset()
	{
		_object.transform.position = _initPos;
		_object.SetActive(false);		
	}
}
