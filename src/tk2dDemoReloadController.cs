using UnityEngine;

/// <summary>
/// Reloads the currently loaded demo scene.
/// </summary>
[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour
{	
	private void Reload()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
}
