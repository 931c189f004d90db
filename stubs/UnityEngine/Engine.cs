/*
 * Plain stand-in for the Unity 4 engine (not Unity itself): the player loop on a simulated clock
 * (starts, fixed steps with the bodies moved by their velocity, updates, coroutines, OnGUI, then
 * the end-of-frame destroys and level load), cloning, destroying and message calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> _objects = new List<GameObject>();
		internal static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> _coroutines = new List<Coroutine>();
		internal static List<Object> _destroyQueue = new List<Object>();
		internal static List<Action> _scenes = new List<Action>();
		internal static bool _buildingAsset;
		internal static List<MonoBehaviour> _deferredAwake;
		internal static int _levelToLoad = -1;
		private static float _fixedTime;
		private static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		internal static bool Running(MonoBehaviour mb)
		{
			return !mb._destroyed && !mb._dying && mb._awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string _key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo _found;
			if (_methods.TryGetValue(_key, out _found))
				return _found;
			for (Type _t = type; _t != null && _found == null; _t = _t.BaseType)
			{
				MethodInfo[] _candidates = _t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
				_found = _candidates.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? _candidates.FirstOrDefault();
			}
			_methods[_key] = _found;
			return _found;
		}

		// Calls a message method by name, with or without its parameter; exceptions are logged and the
		// frame goes on, as in Unity.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			MethodInfo _m = FindMethod(mb.GetType(), name, withArg);
			if (_m == null)
				return false;
			try
			{
				object _result = _m.Invoke(mb, _m.GetParameters().Length == 1 ? new object[] { arg } : null);
				if (_result is IEnumerator)
					StartCoroutine(mb, (IEnumerator)_result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError("Exception: " + e.InnerException);
			}
			return true;
		}

		internal static void Added(Component c)
		{
			MonoBehaviour _mb = c as MonoBehaviour;
			if (_mb == null || c.gameObject._asset)
				return;
			_behaviours.Add(_mb);
			if (_deferredAwake != null)
				_deferredAwake.Add(_mb);
			else if (c.gameObject.activeInHierarchy)
				Awake(_mb);
		}

		private static void Awake(MonoBehaviour mb)
		{
			if (mb._awoken || mb._destroyed)
				return;
			mb._awoken = true;
			Call(mb, "Awake", null, false);
			if (mb.enabled && mb.gameObject.activeInHierarchy)
				Call(mb, "OnEnable", null, false);
		}

		private static void FlushAwake(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour _mb in list)
				if (_mb.gameObject.activeInHierarchy)
					Awake(_mb);
		}

		// The object and those below it whose own active flag is set: the ones whose state changes.
		private static void Affected(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform _child in go.transform)
				if (_child.gameObject.activeSelf)
					Affected(_child.gameObject, list);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			List<GameObject> _affected = new List<GameObject>();
			Affected(go, _affected);
			foreach (GameObject _g in _affected)
			{
				foreach (MonoBehaviour _mb in _g.GetComponents<MonoBehaviour>())
				{
					if (_g._asset)
						continue;
					if (active && !_mb._awoken)
						Awake(_mb);
					else if (_mb._awoken && _mb.enabled)
						Call(_mb, active ? "OnEnable" : "OnDisable", null, false);
					if (!active)
						_coroutines.RemoveAll(c => c._owner == _mb);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine _c = new Coroutine { _routine = routine, _owner = owner };
			Step(_c);
			if (!_c._done)
				_coroutines.Add(_c);
			return _c;
		}

		private static void Step(Coroutine c)
		{
			try
			{
				c._frame = Time.frameCount;
				c._done = !c._routine.MoveNext();
				c._waitFor = c._done ? null : c._routine.Current;
				if (c._waitFor is WaitForSeconds)
					((WaitForSeconds)c._waitFor)._until = Time.time + ((WaitForSeconds)c._waitFor)._seconds;
			}
			catch (Exception e)
			{
				Debug.LogError("Exception: " + e);
				c._done = true;
			}
		}

		private static bool Ready(object waitFor)
		{
			if (waitFor is WaitForSeconds)
				return Time.time >= ((WaitForSeconds)waitFor)._until;
			if (waitFor is WWW)
				return ((WWW)waitFor).isDone;
			if (waitFor is Coroutine)
				return ((Coroutine)waitFor)._done;
			return true;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine _c in _coroutines.ToArray())
			{
				if (_c._done || _c._owner._destroyed || !_c._owner.gameObject.activeInHierarchy)
					_c._done = true;
				else if (_c._frame < Time.frameCount && Ready(_c._waitFor))
					Step(_c);
			}
			_coroutines.RemoveAll(c => c._done);
		}

		private static void Run(string message)
		{
			foreach (MonoBehaviour _mb in _behaviours.ToArray())
			{
				if (!Running(_mb))
					continue;
				if (!_mb._started)
				{
					_mb._started = true;
					Call(_mb, "Start", null, false);
					if (!Running(_mb))
						continue;
				}
				if (message != null)
					Call(_mb, message, null, false);
			}
		}

		/// <summary>
		/// Bodies move only by their velocity here, plus any ConstantForce. Unlike Unity, there is
		/// no gravity, drag or collision response, so a body keeps moving until its velocity is
		/// changed.
		/// </summary>
		private static void StepPhysics()
		{
			float _dt = Time.fixedDeltaTime;
			foreach (GameObject _go in _objects.ToArray())
			{
				Rigidbody _rb = _go.rigidbody;
				if (_rb == null || _rb.isKinematic || !_go.activeInHierarchy)
					continue;
				ConstantForce _force = _go.GetComponent<ConstantForce>();
				if (_force != null)
					_rb.AddForce(_force.force);
				Vector3 _move = _rb.velocity * _dt;
				if ((_rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) _move.x = 0;
				if ((_rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) _move.y = 0;
				if ((_rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) _move.z = 0;
				_go.transform.position += _move;
			}
		}

		internal static void Frame()
		{
			Time.Advance();
			Run(null);
			_fixedTime += Time.deltaTime;
			while (_fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				_fixedTime -= Time.fixedDeltaTime;
				Time._inFixedStep = true;
				Run("FixedUpdate");
				StepPhysics();
				Time._inFixedStep = false;
			}
			Run("Update");
			RunCoroutines();
			GUI.BeginFrame();
			Run("OnGUI");
			foreach (Object _o in _destroyQueue.ToArray())
				DestroyNow(_o);
			_destroyQueue.Clear();
			if (_levelToLoad >= 0)
				LoadLevel(_levelToLoad);
			Input.EndFrame();
		}

		internal static void LoadLevel(int index)
		{
			_levelToLoad = -1;
			foreach (GameObject _go in _objects.ToArray())
				if (_go.transform.parent == null && !_go.transform.root.gameObject._keep)
					DestroyNow(_go);
			List<MonoBehaviour> _kept = _behaviours.ToList();
			_deferredAwake = new List<MonoBehaviour>();
			_scenes[index]();
			List<MonoBehaviour> _loaded = _deferredAwake;
			_deferredAwake = null;
			FlushAwake(_loaded);
			Application._loadedLevel = index;
			if (_kept.Count > 0)
				foreach (MonoBehaviour _mb in _kept)
					if (Running(_mb))
						Call(_mb, "OnLevelWasLoaded", index, true);
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			// This stub ignores a Transform without a word, where Unity refuses to destroy it and
			// logs an error.
			if (obj == null || obj is Transform)
				return;
			if (immediate)
				DestroyNow(obj);
			else if (!_destroyQueue.Contains(obj))
			{
				// A script that is to be destroyed gets no more messages.
				obj._dying = true;
				_destroyQueue.Add(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject _go = obj as GameObject;
			if (_go == null)
			{
				DestroyComponent((Component)obj);
				return;
			}
			foreach (Transform _child in _go.transform)
				DestroyNow(_child.gameObject);
			foreach (Component _c in _go._components.ToArray())
				if (!(_c is Transform))
					DestroyComponent(_c);
			if (_go.transform.parent != null)
				_go.transform.parent._children.Remove(_go.transform);
			_objects.Remove(_go);
			_go.transform._destroyed = true;
			_go._destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour _mb = c as MonoBehaviour;
			if (_mb != null && _mb._awoken)
			{
				if (Running(_mb))
					Call(_mb, "OnDisable", null, false);
				Call(_mb, "OnDestroy", null, false);
			}
			if (_mb != null)
			{
				_behaviours.Remove(_mb);
				_coroutines.RemoveAll(co => co._owner == _mb);
			}
			c.gameObject._components.Remove(c);
			c._destroyed = true;
		}

		// Copies a whole hierarchy with its components: engine components whole, the game's scripts
		// by their public fields; references inside the hierarchy point at the copies. A destroyed
		// original is null to the game, as in Unity.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component _component = original as Component;
			GameObject _source = _component != null ? _component.gameObject : (GameObject)original;
			Dictionary<Object, Object> _map = new Dictionary<Object, Object>();
			List<MonoBehaviour> _outer = _deferredAwake;
			bool _asset = _buildingAsset;
			_buildingAsset = false;
			_deferredAwake = new List<MonoBehaviour>();
			GameObject _copy = Copy(_source, null, _map);
			foreach (KeyValuePair<Object, Object> _pair in _map)
				if (_pair.Key is Component && !(_pair.Key is Transform))
					CopyFields(_pair.Key, _pair.Value, _map);
			_copy.name = _source.name + "(Clone)";
			if (position.HasValue)
				_copy.transform.position = position.Value;
			if (rotation.HasValue)
				_copy.transform.rotation = rotation.Value;
			List<MonoBehaviour> _created = _deferredAwake;
			_deferredAwake = _outer;
			_buildingAsset = _asset;
			if (_outer != null)
				_outer.AddRange(_created);
			else
				FlushAwake(_created);
			return _component != null ? _map[_component] : _copy;
		}

		private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject _copy = new GameObject(source.name);
			_copy.layer = source.layer;
			_copy.tag = source.tag;
			if (!source.activeSelf)
				_copy.SetActive(false);
			_copy.transform.parent = parent;
			_copy.transform.localPosition = source.transform.localPosition;
			_copy.transform.localRotation = source.transform.localRotation;
			_copy.transform.localScale = source.transform.localScale;
			map[source] = _copy;
			map[source.transform] = _copy.transform;
			foreach (Component _c in source._components)
			{
				if (_c is Transform)
					continue;
				Component _new = (Component)Activator.CreateInstance(_c.GetType(), true);
				_new.gameObject = _copy;
				_copy._components.Add(_new);
				map[_c] = _new;
				Added(_new);
			}
			foreach (Transform _child in source.transform)
				Copy(_child.gameObject, _copy.transform, map);
			return _copy;
		}

		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type _t = from.GetType(); _t != typeof(Component); _t = _t.BaseType)
			{
				bool _engine = _t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo _f in _t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Only public fields of the game's scripts are copied, so a private field
					// marked SerializeField keeps its default, unlike in Unity. Other values, such
					// as lists, are shared by reference instead of being copied as Unity's
					// serialization does.
					if (!_engine && !_f.IsPublic || _t == typeof(Behaviour) && _f.Name != "_enabled")
						continue;
					object _value = _f.GetValue(from);
					Object _ref = _value as Object;
					if (!ReferenceEquals(_ref, null) && map.ContainsKey(_ref))
						_value = map[_ref];
					else if (_value is Material)
						_value = ((Material)_value).Copy();
					_f.SetValue(to, _value);
				}
			}
		}
	}

	public static class Time
	{
		internal const float _frameStep = 0.02f;
		private static float _time;
		private static float _realtime;
		internal static bool _inFixedStep;

		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;

		/// <summary>
		/// In this stub, deltaTime is a fixed 0.02 seconds times timeScale, where Unity measures
		/// the real length of the last frame. During a fixed step, both give fixedDeltaTime.
		/// </summary>
		public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _frameStep * timeScale; } }
		/// <summary>
		/// Within FixedUpdate this still gives the frame's time, where Unity gives the time of the
		/// fixed step.
		/// </summary>
		public static float time { get { return _time; } }
		/// <summary>
		/// This advances 0.02 seconds per frame with the simulated clock, not with the wall clock
		/// as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return _realtime; } }

		/// <summary>
		/// This is internal here, so the game cannot read it, while Unity offers Time.frameCount
		/// publicly.
		/// </summary>
		internal static int frameCount;

		internal static void Advance()
		{
			frameCount++;
			_realtime += _frameStep;
			_time += _frameStep * timeScale;
		}
	}

	public class WaitForSeconds
	{
		internal float _seconds;
		internal float _until;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public class AsyncOperation
	{
		/// <summary>
		/// This stub always reports done, while in Unity isDone stays false until the operation
		/// finishes.
		/// </summary>
		public bool isDone { get { return true; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Errors go to standard output like any other log line, with no separate error level as in
		/// Unity's console.
		/// </summary>
		public static void LogError(object message) { Console.WriteLine(message); }
	}
}
