/*
 * A component whose Start is empty, so it adds no behaviour.
 */
using UnityEngine;

public class BackgroundScale : MonoBehaviour {

	void Start () {
	}
}
