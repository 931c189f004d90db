/*
 * Plain stand-in for the Unity 4 engine (not Unity itself): the built-in components the game uses.
 * Physics is not simulated: bodies keep their values and move by their velocity at each fixed step;
 * collisions and triggers come from the host. Rendering is a list of what would be drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;

		public void AddForce(Vector3 force)
		{
			if (!isKinematic)
				velocity += force / mass * Time.fixedDeltaTime;
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 _away = transform.position - explosionPosition;
			float _distance = _away.magnitude;
			if (_distance <= explosionRadius)
				AddForce(_away.normalized * explosionForce * (1 - _distance / explosionRadius));
		}

		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class ConstantForce : Component
	{
		public Vector3 force;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform _t = transform; _t != null; _t = _t.parent)
					if (_t.rigidbody != null)
						return _t.rigidbody;
				return null;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public struct ContactPoint
	{
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		internal static HashSet<int> _ignored = new HashSet<int>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int _pair = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore)
				_ignored.Add(_pair);
			else
				_ignored.Remove(_pair);
		}

		internal static bool Ignored(int layer1, int layer2)
		{
			return _ignored.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}
	}

	// Orthographic, the camera's position at the screen's centre; orthographicSize is half the
	// screen's height in world units, and at 0 (not set) a world unit is a screen pixel.
	public class Camera : Behaviour
	{
		public float orthographicSize;

		private float Scale { get { return orthographicSize > 0 ? Screen.height / (2 * orthographicSize) : 1; } }

		public static Camera main
		{
			get
			{
				return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 _cam = transform.position;
			return new Vector3((position.x - _cam.x) * Scale + Screen.width / 2f, (position.y - _cam.y) * Scale + Screen.height / 2f, position.z - _cam.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 _cam = transform.position;
			return new Vector3((position.x - Screen.width / 2f) / Scale + _cam.x, (position.y - Screen.height / 2f) / Scale + _cam.y, position.z + _cam.z);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		private Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Texture mainTexture;
		public Shader shader;

		public Color color
		{
			get { Color _c; return _colors.TryGetValue("_Color", out _c) ? _c : Color.white; }
			set { _colors["_Color"] = value; }
		}

		public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }

		internal Material Copy()
		{
			Material _copy = (Material)MemberwiseClone();
			_copy._colors = new Dictionary<string, Color>(_colors);
			return _copy;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		// The host's side: the drawn size that a scene gives the object, before its scale.
		public Vector3 size;

		public Bounds bounds
		{
			get
			{
				Vector3 _scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * _scale.x), Math.Abs(size.y * _scale.y), Math.Abs(size.z * _scale.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Color[] colors;
		public Vector2[] uv;
		public int[] triangles;

		public void Clear() { vertices = null; colors = null; uv = null; triangles = null; }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
	}

	// Plays for its duration on the game clock, longer when its playback speed is lower.
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
		}

		private const int _maxParticles = 10;
		private bool _playing;
		private float _startTime;
		private Particle[] _particles = new Particle[_maxParticles];

		public float duration = 5;
		public float playbackSpeed = 1;
		public bool enableEmission = true;

		public bool isPlaying
		{
			get
			{
				if (_playing && (Time.time - _startTime) * playbackSpeed >= duration)
					_playing = false;
				return _playing;
			}
		}

		public int particleCount { get { return isPlaying && enableEmission ? _maxParticles : 0; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem _ps in Systems(withChildren))
			{
				_ps._playing = true;
				_ps._startTime = Time.time;
			}
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem _ps in Systems(withChildren))
				_ps._playing = false;
		}

		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { return Systems(withChildren).Any(ps => ps.isPlaying); }

		public int GetParticles(Particle[] particles)
		{
			int _count = Math.Min(particleCount, particles.Length);
			Array.Copy(_particles, particles, _count);
			return _count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Array.Copy(particles, _particles, Math.Min(size, _maxParticles));
		}

		private IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}
	}

	// Plays until stopped or until its clip's length has passed on the real clock.
	public class AudioSource : Behaviour
	{
		private bool _playing;
		private float _startTime;

		public AudioClip clip;
		public bool loop;
		public float volume = 1;

		public bool isPlaying
		{
			get { return _playing && enabled && clip != null && (loop || Time.realtimeSinceStartup - _startTime < clip.length); }
		}

		public void Play() { PlayDelayed(0); }

		public void PlayDelayed(float delay)
		{
			if (!enabled)
				return;
			_playing = true;
			_startTime = Time.realtimeSinceStartup + delay;
		}

		public void Stop() { _playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAlignment { Left, Center, Right }

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();

		// An estimate: half the font size for each character of the longest line, 1.2 of it a line.
		public Vector2 CalcSize(GUIContent content)
		{
			int _size = fontSize > 0 ? fontSize : 13;
			string[] _lines = (content.text ?? "").Split('\n');
			return new Vector2(_lines.Max(l => l.Length) * _size * 0.5f, _lines.Length * _size * 1.2f);
		}
	}

	// What OnGUI draws this frame is recorded as the frame's screen.
	public static class GUI
	{
		internal static List<string> _drawn = new List<string>();

		public static Color color = Color.white;

		internal static void BeginFrame()
		{
			_drawn.Clear();
			color = Color.white;
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			_drawn.Add(string.Format(Format.Invariant, "gui {0} {1} uv {2:0.##} {3:0.##} alpha {4:0.##}", image == null ? "(none)" : image.name, position, texCoords.x, texCoords.y, color.a));
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			_drawn.Add(string.Format(Format.Invariant, "gui \"{0}\" {1} size {2}", (text ?? "").Replace("\n", "\\n"), position, style == null ? 0 : style.fontSize));
		}
	}

	public static class Gizmos
	{
		internal static List<string> _lines = new List<string>();

		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			_lines.Add("gizmo " + from + " " + to + " " + color);
		}
	}
}
