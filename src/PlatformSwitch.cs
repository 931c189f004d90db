/*
 * Adds no behaviour: its only method, Awake, has an empty body.
 */
using UnityEngine;

public class PlatformSwitch : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
	
	}
}
