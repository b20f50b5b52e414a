// Stand-in for the engine's player loop: scene loading through the host's scene builders, the
// life-cycle messages, Invoke, Destroy, Instantiate and the frame order. It renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>The host's scene builders, by scene name: each makes that scene's objects.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static float FrameTime = 1f / 30f;
		public static string SceneName { get; private set; }
		/// <summary>The last exception a script threw; the frame goes on, as the engine's does.</summary>
		public static Exception LastException;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string pendingScene;
		static bool building;

		internal sealed class Pending
		{
			public readonly MonoBehaviour target;
			public readonly string method;
			public readonly float time;
			public Pending(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
		}

		/// <summary>Clears everything the engine holds, for a new run in the same process.</summary>
		public static void Reset(string prefsFile)
		{
			objects.Clear(); invokes.Clear(); destroys.Clear(); Scenes.Clear();
			pendingScene = SceneName = null; LastException = null;
			Time.Reset(); Input.Reset(); Random.InitState(Environment.TickCount);
			PlayerPrefs.Open(prefsFile); Application.quitRequested = false;
			Physics.touching.Clear(); Gizmos.lines.Clear();
			Facebook.FB.Reset(); PlayGameServices.Reset(prefsFile); GPGManager.Reset();
		}

		/// <summary>The scene's objects, active or not.</summary>
		public static IEnumerable<GameObject> Objects => Live();

		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.isPrefab).ToList();

		/// <summary>Marks a built object tree as a prefab: it stays out of the scene until instantiated.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.transform.Subtree(false)) { t.gameObject.isPrefab = true; objects.Remove(t.gameObject); }
			return go;
		}

		/// <summary>Sends the life-cycle messages that the objects' active and enabled states call for.</summary>
		internal static void Refresh(GameObject go)
		{
			if (building || go.isPrefab) return;
			foreach (Transform t in go.transform.Subtree(false))
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					bool active = !b.destroyed && b.gameObject.activeInHierarchy;
					if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
					bool shouldRun = active && b.isEnabled && !b.destroyed;
					if (shouldRun && !b.live) { b.live = true; Call(b, "OnEnable"); }
					else if (!shouldRun && b.live) { b.live = false; Call(b, "OnDisable"); }
				}
		}

		/// <summary>The script's own method of that name and argument count, public or not; null if none.</summary>
		internal static MethodInfo Method(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
				methods[key] = m;
			}
			return m;
		}

		internal static void Call(MonoBehaviour b, string name, object arg = null)
		{
			int argc = arg == null ? 0 : 1;
			MethodInfo m = Method(b.GetType(), name, argc);
			if (m == null) return;
			try { m.Invoke(b, argc == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e)
			{
				LastException = e.InnerException;
				Console.Error.WriteLine(e.InnerException);
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj) destroys.Add((obj, Time.time + t));
		}

		static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				go.transform.parent?.children.Remove(go.transform);
				List<Transform> tree = go.transform.Subtree(false).ToList();
				foreach (Transform t in tree)
					foreach (Component c in t.gameObject.components) c.destroyed = true;
				Refresh(go);
				foreach (Transform t in tree)
				{
					foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>())
						if (b.awoken) Call(b, "OnDestroy");
					t.gameObject.destroyed = true;
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				Refresh(c.gameObject);
				if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static GameObject Instantiate(GameObject src, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(src, map);
			copy.name = src.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			Refresh(copy);
			return copy;
		}

		static GameObject Clone(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic, active = src.active };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			foreach (Component c in src.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				Transform t = Clone(child.gameObject, map).transform;
				t.parent = go.transform;
				t.localPosition = child.localPosition;
				t.localRotation = child.localRotation;
			}
			return go;
		}

		// The engine copies a script's public fields and its own components' whole state; references
		// into the copied tree are pointed at the copies.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((engineType || f.IsPublic) && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is System.Collections.IList list && value.GetType().IsGenericType)
			{
				var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		/// <summary>Loads a scene at once: the objects not kept on load go, the builder makes the new ones.</summary>
		public static void LoadScene(string name)
		{
			pendingScene = null;
			foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.keptOnLoad)) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			invokes.RemoveAll(p => !p.target);
			SceneName = name;
			int first = objects.Count;
			building = true;
			try { Scenes[name](); }
			finally { building = false; }
			foreach (GameObject go in objects.Skip(first).Where(g => g.transform.parent == null).ToList()) Refresh(go);
		}

		internal static void RequestScene(string name) => pendingScene = name;

		/// <summary>Runs one frame in the engine's order.</summary>
		public static void Frame()
		{
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			StartPending();
			if (Time.timeScale > 0f)
			{
				Each("FixedUpdate");
				Physics.Step();
			}
			StartPending();
			Each("Update");
			foreach (Pending p in invokes.Where(p => p.time <= Time.time).ToList())
			{
				invokes.Remove(p);
				if (p.target) Call(p.target, p.method);
			}
			foreach (Animation a in Behaviours<Animation>()) a.Tick(Time.deltaTime);
			Each("LateUpdate");
			foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.obj);
			}
			objects.RemoveAll(g => g.destroyed);
			if (pendingScene != null) LoadScene(pendingScene);
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in Behaviours<MonoBehaviour>().Where(b => !b.started))
				if (b.live) { b.started = true; Call(b, "Start"); }
		}

		internal static List<T> Behaviours<T>() where T : Behaviour =>
			objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>())
				.Where(b => b.isEnabled && !b.destroyed).ToList();

		/// <summary>Sends a message to every running script, as the engine does for OnApplicationPause.</summary>
		public static void Broadcast(string message, object arg = null)
		{
			foreach (MonoBehaviour b in Behaviours<MonoBehaviour>()) if (b.live) Call(b, message, arg);
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Behaviours<MonoBehaviour>())
				if (b.live && b.started) Call(b, message);
		}

		/// <summary>Calls every running script's OnDrawGizmos, as the editor does, and gives back the lines.</summary>
		public static List<(Color color, Vector3 from, Vector3 to)> DrawGizmos()
		{
			Gizmos.lines.Clear();
			Broadcast("OnDrawGizmos");
			return Gizmos.lines;
		}
	}
}
