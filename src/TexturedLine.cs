/*
 * Draws a textured line between start and end as a two-triangle mesh on its own GameObject. The
 * first constructor creates the object, the material and white vertex colors. Render rebuilds the
 * mesh from the current points, width and texture offset on every call, so changing the offset
 * between renders scrolls the pattern.
 */
using UnityEngine;

public class TexturedLine
{
	public GameObject _line;
	
	public Vector3 start;
	public Vector3 end;
	public Vector3 dir;
	
	private MeshFilter _meshFilter;
	private Texture2D _texture;
	private Shader _shader;
	
	private float _lineWidth = 4;
	private float _texOffset = 0;
	
	private Color _color;
	
	private Color[] _colors;
	
	public SphereCollider sphereCollider;

	private static int _id = 0;	// custom name id

	public TexturedLine(string _objectName = "Line", string _texturePath = "sprites/dash", string _shaderName = "Particles/Alpha Blended")
	{
		_line = new GameObject(_objectName + " " + _id, new System.Type[]{typeof(MeshRenderer), typeof(MeshFilter)});
		
		_meshFilter = _line.GetComponent<MeshFilter>();

		_texture = (Texture2D)Resources.Load(_texturePath);

		if(_texture == null)
		{
			Debug.Log("Error, dashed texture not found!");
			return;
		}

		_shader = Shader.Find(_shaderName);

		_line.renderer.material.mainTexture = _texture;
		_line.renderer.material.shader = _shader;
		
		_colors = new Color[4];
			
			for(int i = 0; i < _colors.Length; i++)
			{
				_colors[i] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}

		_id ++;	// set different names for different instances
	}
	
	/// <summary>
	/// Sets only the endpoints. No GameObject or mesh filter is created, so Render returns at once
	/// for such a line.
	/// </summary>
	public TexturedLine(Vector3 _start, Vector3 _end)
	{
		start = _start;
		end = _end;
	}
	
	public void Render(bool _repeated = true)
	{
		if(_meshFilter == null) return;
		
		Mesh _mesh = _meshFilter.sharedMesh;
		
		if(_mesh == null)
		{
			_meshFilter.mesh = new Mesh();
			_mesh = _meshFilter.sharedMesh;
		}
		
		_mesh.Clear();
		
		Vector3[] newVertices = new Vector3[4];
		
		/*  Vertice index order
		 * 
		 *   0       2
		 *    o—————o
		 *        /
         *       /
		 *      /
		 *     o——— o
		 *   1    3
		 *
		 *
		 */
		
		newVertices[0] = new Vector3(start.x, start.y, 0);
		newVertices[1] = new Vector3(end.x, end.y, 0);
			
		// Width is added across the line's direction (along +x for a line going up), so the quad
		// has the same thickness whatever the line's direction.
		Vector3 side = new Vector3(end.y - start.y, start.x - end.x, 0).normalized * _lineWidth;
		newVertices[2] = new Vector3(start.x + side.x, start.y + side.y, 0);
		newVertices[3] = new Vector3(end.x + side.x, end.y + side.y, 0);
		
		Vector3 segment = start - end;
		
		float repeats = 1.0f;
		
		if(_repeated)
		{
			// One texture repeat per 30 units: a 90-unit line gets u from 0 to 3, plus the offset.
			repeats = segment.magnitude / 30;
		}
		
		Vector2[] newUV = new Vector2[4];
		
		newUV[0] = new Vector2(0 + _texOffset, 0);
		newUV[1] = new Vector2(repeats + _texOffset, 0);
		newUV[2] = new Vector2(0 + _texOffset, 1);
		newUV[3] = new Vector2(repeats + _texOffset, 1);
		
		int[] newTriangles = new int[6];
			
			newTriangles[0] = 0;
			newTriangles[1] = 1;
			newTriangles[2] = 2;
			newTriangles[3] = 2;
			newTriangles[4] = 1;
			newTriangles[5] = 3;

		//vertices
		_mesh.vertices = newVertices;
		
		//colors
		_mesh.colors = _colors;
		
		//uv
		_mesh.uv = newUV;
		
		//triangles
		_mesh.triangles = newTriangles;
		
		_mesh.RecalculateBounds();
		_mesh.Optimize();
	}
	
	public float GetTexOffset()
	{
		return _texOffset;
	}
	
	public void SetTexOffset(float _texOffset)
	{
		this._texOffset = _texOffset;
	}
	
	public void SetActive(bool _status)
	{
		SetAlpha(_status ? 1 : 0);
	}
	
	public void SetAlpha(float _alpha)
	{
		// _color is transparent black until SetColor runs, so SetActive on its own yields a black
		// tint.
		_color.a = _alpha;
		_line.renderer.material.SetColor("_TintColor", _color);
	}
	
	public void SetColor(Color _color)
	{
		this._color = _color;
		_line.renderer.material.SetColor("_TintColor", this._color);
	}
	
	public void SetLineWidth(float _width)
	{
		_lineWidth = _width;
	}
}
