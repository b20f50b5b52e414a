// Stand-in for the engine's runtime services (UnityEngine: Time, Input, Random, Screen, Application,
// PlayerPrefs kept in a file, Debug, LayerMask) and its Android bridge, which compiles but does
// nothing, since Application.platform is never Android here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { A, D, Space, Escape }
	public enum TouchPhase { Began, Stationary }
	public enum RuntimePlatform { LinuxPlayer, Android }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1f;
		internal static void Reset() { deltaTime = time = 0f; timeScale = 1f; }
	}

	/// <summary>The host sets what the player holds; the scripts read it as the engine's Input.</summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKey(KeyCode key) => Held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>Lets go of a key, so that holding it again is a new press.</summary>
		public static void Release(KeyCode key)
		{
			Held.Remove(key);
			heldBefore.Remove(key);
		}

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(Held.Except(heldBefore));
			heldBefore.Clear();
			heldBefore.UnionWith(Held);
		}

		internal static void Reset()
		{
			Held.Clear(); heldBefore.Clear(); down.Clear();
			acceleration = Vector3.zero;
			touches = new Touch[0];
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static void InitState(int seed) => rng = new System.Random(seed);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static float value => (float)rng.NextDouble();
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}

	public static class Screen
	{
		public static int width = 1280, height = 800;
	}

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName => Engine.SceneName;
		/// <summary>Set by Quit; the host ends when it sees it.</summary>
		public static bool quitRequested;

		public static void LoadLevel(string name) => Engine.RequestScene(name);

		public static void Quit()
		{
			PlayerPrefs.Save();
			quitRequested = true;
		}
	}

	/// <summary>Saved values, kept as "key=value" lines in one file across runs.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		static string file;

		internal static void Open(string path)
		{
			file = path;
			values.Clear();
			if (File.Exists(path))
				foreach (string[] kv in File.ReadAllLines(path).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
					values[kv[0]] = int.Parse(kv[1]);
		}

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;

		public static void Save() => WriteLines(file, values.Select(kv => kv.Key + "=" + kv.Value));

		/// <summary>Writes a saved-values file, and the folder it goes in; nothing when no file is open.</summary>
		internal static void WriteLines(string path, IEnumerable<string> lines)
		{
			if (path == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, lines);
		}
	}

	public static class Debug
	{
		public static Action<string> Output = Console.WriteLine;
		public static void Log(object message) => Output(message?.ToString());
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "zombie", "barrier", "midDistanceObj" };
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => default(T);
		public T GetStatic<T>(string fieldName) => default(T);
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
