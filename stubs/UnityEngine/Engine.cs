// Stand-in for the Unity engine: the scene's objects and components, and the player loop that
// Unity runs (Awake, Start, Update, coroutines). Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, an object of a cleared scene compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>GameObjects, or components, of active objects; the array is of the asked type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return Resources.Find(type, true);
		}
	}

	public static class Resources
	{
		/// <summary>Also finds the objects that are inactive.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Find(type, false);
		}

		internal static Object[] Find(Type type, bool activeOnly)
		{
			var objects = GameObject.all.Where(go => !activeOnly || go.activeInHierarchy);
			var found = typeof(GameObject).IsAssignableFrom(type) ? objects.Cast<Object>()
				: objects.SelectMany(go => go.components).Where(type.IsInstanceOfType);
			var array = found.ToArray();
			var typed = Array.CreateInstance(type, array.Length);
			Array.Copy(array, typed, array.Length);
			return (Object[])typed;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this, name = name };
			all.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this, name = name };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public static GameObject Find(string name)
		{
			return all.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public void SendMessage(string methodName) { Broadcast(methodName); }

		public void SendMessage(string methodName, object value) { Broadcast(methodName, value); }

		/// <summary>Calls the method, private ones too, on every component of this object that has it.</summary>
		internal void Broadcast(string methodName, params object[] args)
		{
			foreach (Component component in components.ToArray())
			{
				component.Call(methodName, args);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal object Call(string methodName, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method == null ? null : method.Invoke(this, args);
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 position;
		public Vector3 forward = Vector3.forward;
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Runs the routine up to its first yield; the player loop resumes it.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			PlayerLoop.Resume(routine);
		}

		public void StartCoroutine(string methodName)
		{
			if (Call(methodName) is IEnumerator routine)
			{
				StartCoroutine(routine);
			}
		}
	}

	/// <summary>
	/// What Unity does between the host's inputs: frames of 1/16 s, each waking and starting new
	/// behaviours of active objects, updating the enabled ones and resuming due coroutines.
	/// </summary>
	public static class PlayerLoop
	{
		public const float FrameTime = 1f / 16;
		static List<KeyValuePair<IEnumerator, float>> routines = new List<KeyValuePair<IEnumerator, float>>();

		/// <summary>Runs the frames of that many seconds, and at least one.</summary>
		public static void Run(float seconds)
		{
			do
			{
				Time.time += FrameTime;
				Time.deltaTime = FrameTime;
				var live = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToArray();
				foreach (var b in live.Where(b => !b.awoken)) { b.awoken = true; b.Call("Awake"); }
				foreach (var b in live.Where(b => b.enabled && !b.started)) { b.started = true; b.Call("Start"); }
				foreach (var b in live.Where(b => b.enabled)) b.Call("Update");
				var due = routines.Where(r => r.Value <= Time.time).ToList();
				routines.RemoveAll(due.Contains);
				due.ForEach(r => Resume(r.Key));
				seconds -= FrameTime;
			}
			while (seconds > 0.001f);
		}

		internal static void Resume(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				var wait = routine.Current as WaitForSeconds;
				routines.Add(new KeyValuePair<IEnumerator, float>(routine, Time.time + (wait == null ? 0 : wait.seconds)));
			}
		}

		public static void Quit()
		{
			foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject)))
			{
				go.SendMessage("OnApplicationQuit");
			}
		}

		/// <summary>Destroys every object of the scene and stops its coroutines.</summary>
		public static void Clear()
		{
			foreach (GameObject go in GameObject.all)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			GameObject.all.Clear();
			routines.Clear();
			Time.time = 0;
		}
	}
}
