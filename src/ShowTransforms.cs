/*
 * Draws editor gizmo lines from the object's position. Its local up, forward and right axes are
 * drawn 2 units long, and the world axes 1 unit long in a darker shade of the same color.
 */
using UnityEngine;

public class ShowTransforms : MonoBehaviour
{
	// draw the axis helpers in the editor
	void OnDrawGizmos()
	{
		Color c = Color.green;						// green color for y axis
		DrawHelperAtCenter(transform.up, c, 2);		// local direction: double scale, full color
		// Lowering the axis channel by 0.5 turns full green (0,1,0) into (0,0.5,0) for the world
		// axis.
		c.g -= 0.5f;
		DrawHelperAtCenter(Vector3.up, c, 1);		// world direction: single scale, darker color
		
		c = Color.blue;
		DrawHelperAtCenter(transform.forward, c, 2);
		c.b -= 0.5f;
		DrawHelperAtCenter(Vector3.forward, c, 1);
		
		c = Color.red;
		DrawHelperAtCenter(transform.right, c, 2);
		c.r -= 0.5f;
		DrawHelperAtCenter(Vector3.right, c, 1);
	}	

	// draw a line from the object center in the given direction and color
	void DrawHelperAtCenter(Vector3 direction, Color color, float scale)
	{
		Gizmos.color = color;
		Vector3 to = transform.position + direction * scale;
		Gizmos.DrawLine(transform.position , to);
	}
}
