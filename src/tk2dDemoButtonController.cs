using UnityEngine;

/// <summary>
/// Manages the state of the demo scene's menu and the user's object manipulation actions.
/// </summary>
[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour
{	
	private float spinSpeed;
	
	void Update()
	{
		transform.RotateAround(Vector3.up, spinSpeed * Time.deltaTime);
	}
	
	private void SpinLeft()
	{
		spinSpeed = 4f;
	}
	
	private void SpinRight()
	{
		spinSpeed = -4f;
	}
	
	private void StopSpinning()
	{
		spinSpeed = 0f;
	}
}
