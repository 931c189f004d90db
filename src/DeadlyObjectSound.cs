/*
 * Registers a sound for the level and plays it once when a rigidbody faster than 4, not named
 * Deadly, hits this object.
 */
using System;

using UnityEngine;

public class DeadlyObjectSound : MonoBehaviour 
{
	private string _id;
	
	public string _soundID = "id1";
	
	void Start() 
	{
		_id = SoundManager.AddSoundForOneLevel(_soundID, 0.3f, false);
	}
	
	void OnCollisionEnter(Collision _c)
	{
		if(_c.rigidbody==null)
			return;
		
		if(_c.collider.name.Contains("Deadly"))
			return;
		
		if (_c.rigidbody.velocity.magnitude > 4.0f)
			SoundManager.PlayOnce(_id);
        }
}
