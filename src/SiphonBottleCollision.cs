/*
 * On any trigger entry, logs the parent's name and explodes the parent's SiphonBottle, if it has
 * one.
 */
using UnityEngine;

public class SiphonBottleCollision : MonoBehaviour
{
	void Start()
	{
	}

	void OnTriggerEnter()
	{
		Debug.Log(transform.parent.name);
		SiphonBottle b = transform.parent.GetComponent<SiphonBottle>();
		if(b != null)
			b.Explode();
	}
}
