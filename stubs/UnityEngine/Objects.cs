/*
 * Plain stand-in for the Unity 4 engine (not Unity itself): objects, game objects, components and
 * transforms, with Unity's lifecycle (Awake and OnEnable at once, Start before the first Update,
 * Destroy at the end of the frame, messages found by name whatever their access).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type _type) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string _menuName) { }
	}

	public class Object
	{
		private string _name = "";
		internal bool _destroyed;
		internal bool _dying;

		public virtual string name { get { return _name; } set { _name = value; } }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject _go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (_go != null)
				_go.transform.root.gameObject._keep = true;
		}

		// Active objects only, as Unity finds them; the array is of the asked type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> _found = new List<Object>();
			foreach (GameObject _go in Engine._objects.ToArray())
			{
				if (_go._destroyed || !_go.activeInHierarchy)
					continue;
				if (type == typeof(GameObject))
					_found.Add(_go);
				else
					_found.AddRange(_go._components.Where(c => !c._destroyed && type.IsInstanceOfType(c)));
			}
			Array _array = Array.CreateInstance(type, _found.Count);
			for (int i = 0; i < _found.Count; i++)
				_array.SetValue(_found[i], i);
			return (Object[])_array;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _asset;
		internal bool _keep;
		private bool _active = true;
		private Transform _transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_asset = Engine._buildingAsset;
			_transform = new Transform();
			_transform.gameObject = this;
			_components.Add(_transform);
			if (!_asset)
				Engine._objects.Add(this);
			foreach (Type _t in components)
				AddComponent(_t);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return _active && !_destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_active == value)
				return;
			bool _was = activeInHierarchy;
			_active = value;
			if (_was != activeInHierarchy)
				Engine.ActivationChanged(this, !_was);
		}

		public Component AddComponent(Type componentType)
		{
			// Any RequireComponent attribute on the type is ignored here, unlike Unity, which also
			// adds each required component that is missing.
			Component _c = (Component)Activator.CreateInstance(componentType, true);
			_c.gameObject = this;
			_components.Add(_c);
			Engine.Added(_c);
			return _c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component
		{
			return _components.Where(c => !c._destroyed).OfType<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> _found = new List<T>(GetComponents<T>());
			foreach (Transform _child in _transform)
				if (_child.gameObject.activeInHierarchy)
					_found.AddRange(_child.gameObject.GetComponentsInChildren<T>());
			return _found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool _received = false;
			foreach (Component _c in _components.ToArray())
				if (_c is MonoBehaviour && Engine.Running((MonoBehaviour)_c))
					_received |= Engine.Call((MonoBehaviour)_c, methodName, value, true);
			if (!_received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find(string name)
		{
			// Only exact names are matched in this stub, unlike Unity, where a name containing '/'
			// is followed as a path down the hierarchy.
			return Engine._objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that matches nothing gives null here, even one that was never defined, unlike
			// Unity, which throws for an undefined tag.
			return Engine._objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		private GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public ParticleSystem particleSystem { get { return _gameObject.particleSystem; } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return _gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return _gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;
		internal bool _awoken;
		internal bool _started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour && _awoken && gameObject.activeInHierarchy)
					Engine.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo _m = Engine.FindMethod(GetType(), methodName, false);
			return StartCoroutine((IEnumerator)_m.Invoke(this, null));
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator _routine;
		internal MonoBehaviour _owner;
		internal object _waitFor;
		internal int _frame;
		internal bool _done;
	}

	public sealed class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal List<Transform> _children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// World position and rotation are kept across the change of parent, as in Unity.
				// localScale is left as it is, though, so the world scale follows the new
				// parent's, unlike Unity, which keeps the world scale too.
				Vector3 _position = position;
				Quaternion _rotation = rotation;
				if (_parent != null)
					_parent._children.Remove(this);
				_parent = value;
				if (_parent != null)
					_parent._children.Add(this);
				position = _position;
				rotation = _rotation;
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
			set
			{
				if (_parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 _local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
				Vector3 _scale = _parent.lossyScale;
				localPosition = new Vector3(Divide(_local.x, _scale.x), Divide(_local.y, _scale.y), Divide(_local.z, _scale.z));
			}
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public int GetChildCount() { return _children.Count; }

		/// <summary>
		/// Only direct children are searched, by exact name, unlike Unity, which also takes a path
		/// such as a/b to reach deeper children.
		/// </summary>
		public Transform Find(string name) { return _children.FirstOrDefault(c => c.name == name); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.Euler(eulerAngles);
			else
				rotation = Quaternion.Euler(eulerAngles) * rotation;
		}

		// The Unity 4 form: turns about a world axis through the object's own position, the angle
		// in radians.
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}

		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		private static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }
	}
}
