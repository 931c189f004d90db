/*
 * Ends the tracking session when the application quits.
 */
using UnityEngine;

public class Startup : MonoBehaviour
{
	void Start()
	{
	}

	void OnApplicationQuit()
	{
		Tracking.EndSession();
	}
}
