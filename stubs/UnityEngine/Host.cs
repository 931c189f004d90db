/*
 * The host's side of the Unity stand-in (Unity has no such class): what the Unity player does
 * around the game's scripts, for a host program and tests to drive. It registers the scenes and
 * prefabs, sets the screen, runs frames on the simulated clock, gives the mouse and keys, delivers
 * collisions and triggers, moves objects as the physics would, and lists the frame's screen.
 * Positions on the screen are GUI pixels, y down from the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		// A scene is code that creates its objects; Application.LoadLevel(i) runs the i-th.
		public static void AddScene(Action build) { Engine._scenes.Add(build); }

		// A prefab for Resources.Load: its objects are assets, outside every scene.
		public static void AddPrefab(string path, Action<GameObject> build)
		{
			Engine._buildingAsset = true;
			GameObject _prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			build(_prefab);
			Engine._buildingAsset = false;
			Resources._assets[path] = _prefab;
		}

		public static void SetScreen(int width, int height)
		{
			Screen._width = width;
			Screen._height = height;
		}

		public static void SetAbsoluteURL(string url) { Application._absoluteURL = url; }

		// Loads scene 0 and runs the first frame.
		public static void Start()
		{
			Engine.LoadLevel(0);
			Frame();
		}

		public static void Frame() { Engine.Frame(); }

		public static void Wait(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time._frameStep); i++)
				Frame();
		}

		public static void MoveMouse(float x, float y) { Input._mouse = new Vector3(x, Screen.height - y, 0); }

		public static void PressMouse()
		{
			Input._held = true;
			Input._down = true;
		}

		public static void ReleaseMouse()
		{
			Input._held = false;
			Input._up = true;
		}

		public static void PressKey(KeyCode key) { Input._keysDown.Add(key); }
		public static void ReleaseKey(KeyCode key) { Input._keysUp.Add(key); }

		// An active object by name, else an inactive one.
		public static GameObject Find(string name)
		{
			return GameObject.Find(name) ?? Engine._objects.FirstOrDefault(o => o.name == name);
		}

		// The message goes to the object that holds the rigidbody, as in Unity; the other side's
		// body takes the given speed towards this one, and each normal points from the other.
		public static string Collide(string name, string otherName, float speed)
		{
			GameObject _a = GameObject.Find(name), _b = GameObject.Find(otherName);
			if (_a == null || _b == null)
				return "no active object " + (_a == null ? name : otherName);
			Collider _ca = _a.collider, _cb = _b.collider;
			if (_ca == null || _cb == null || !_ca.enabled || !_cb.enabled)
				return "no enabled collider on " + (_ca == null || !_ca.enabled ? name : otherName);
			if (Physics.Ignored(_a.layer, _b.layer))
				return "layers " + _a.layer + " and " + _b.layer + " ignore each other";
			Rigidbody _ra = _ca.attachedRigidbody, _rb = _cb.attachedRigidbody;
			Vector3 _normal = (_a.transform.position - _b.transform.position).normalized;
			if (_rb != null)
				_rb.velocity = _normal * speed;
			Collision _toA = Contact(_ca, _cb, _rb, _normal), _toB = Contact(_cb, _ca, _ra, -_normal);
			GameObject _ta = _ra != null ? _ra.gameObject : _a, _tb = _rb != null ? _rb.gameObject : _b;
			_ta.SendMessage("OnCollisionEnter", _toA, SendMessageOptions.DontRequireReceiver);
			_tb.SendMessage("OnCollisionEnter", _toB, SendMessageOptions.DontRequireReceiver);
			_ta.SendMessage("OnCollisionExit", _toA, SendMessageOptions.DontRequireReceiver);
			_tb.SendMessage("OnCollisionExit", _toB, SendMessageOptions.DontRequireReceiver);
			return null;
		}

		private static Collision Contact(Collider self, Collider other, Rigidbody otherBody, Vector3 normal)
		{
			return new Collision
			{
				gameObject = otherBody != null ? otherBody.gameObject : other.gameObject,
				rigidbody = otherBody,
				collider = other,
				contacts = new[] { new ContactPoint { normal = normal, thisCollider = self, otherCollider = other } }
			};
		}

		// OnTriggerEnter to both objects, each with the other's collider.
		public static string Trigger(string name, string otherName)
		{
			GameObject _a = GameObject.Find(name), _b = GameObject.Find(otherName);
			if (_a == null || _b == null)
				return "no active object " + (_a == null ? name : otherName);
			if (_a.collider == null || _b.collider == null)
				return "no collider on " + (_a.collider == null ? name : otherName);
			_a.SendMessage("OnTriggerEnter", _b.collider, SendMessageOptions.DontRequireReceiver);
			_b.SendMessage("OnTriggerEnter", _a.collider, SendMessageOptions.DontRequireReceiver);
			return null;
		}

		public static void Quit()
		{
			foreach (MonoBehaviour _mb in Engine._behaviours.ToArray())
				if (Engine.Running(_mb))
					Engine.Call(_mb, "OnApplicationQuit", null, false);
		}

		// The last frame's GUI draws, each active object with an enabled renderer where the main
		// camera shows it (and by how many degrees it is turned), the editor gizmos and the sounds
		// playing.
		public static List<string> ListScreen()
		{
			List<string> _lines = new List<string> { "screen " + Screen.width + "x" + Screen.height };
			_lines.AddRange(GUI._drawn);
			Camera _cam = Camera.main;
			foreach (GameObject _go in Engine._objects.Where(o => o.activeInHierarchy && o.renderer != null && o.renderer.enabled))
			{
				Vector3 _p = _cam != null ? _cam.WorldToScreenPoint(_go.transform.position) : _go.transform.position;
				TextMesh _text = _go.GetComponent<TextMesh>();
				double _turn = 2 * Math.Acos(Math.Min(1, Math.Abs(_go.transform.rotation.w))) * Mathf.Rad2Deg;
				_lines.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "object {0} {1:F0} {2:F0} alpha {3:0.##}{4}{5}", _go.name, _p.x, Screen.height - _p.y, _go.renderer.material.color.a,
					_turn >= 0.5 ? " turned " + Math.Round(_turn) : "", _text != null ? " \"" + _text.text.Replace("\n", " ") + "\"" : ""));
			}
			Gizmos._lines.Clear();
			foreach (MonoBehaviour _mb in Engine._behaviours.ToArray())
				if (Engine.Running(_mb))
					Engine.Call(_mb, "OnDrawGizmos", null, false);
			_lines.AddRange(Gizmos._lines);
			foreach (AudioSource _source in Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying))
				_lines.Add("sound " + _source.clip.name + (AudioListener.volume == 0 ? " muted" : ""));
			return _lines;
		}
	}
}
