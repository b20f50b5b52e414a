// Stand-in for the engine's built-in components (UnityEngine: Animator, Animation, AudioSource,
// Camera, Light, Material, Renderer, ParticleSystem, Gizmos). They keep what is set and give it
// back; Animation also plays clips over time and sends their events. Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int fullPathHash;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public static int StringToHash(string name) => name.GetHashCode();
		public void SetBool(string name, bool value) => parameters[name] = value;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
		public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
		// No state machine runs here, so no transition is ever under way.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public List<AnimationEvent> events = new List<AnimationEvent>();
	}

	/// <summary>Plays one clip at a time; its events go to the object's scripts as the clip passes them.</summary>
	public class Animation : Behaviour
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		AnimationClip playing;
		float clipTime;

		public bool isPlaying => playing != null;
		public void AddClip(AnimationClip clip, string newName) { clip.name = newName; clips.Add(clip); }
		public AnimationClip GetClip(string name) => clips.FirstOrDefault(c => c.name == name);

		public bool Play(string name)
		{
			AnimationClip clip = GetClip(name);
			if (clip == null) return false;
			playing = clip;
			clipTime = 0f;
			Fire(clip, -1f, 0f);
			return true;
		}

		public void Stop() => playing = null;

		internal void Tick(float dt)
		{
			AnimationClip clip = playing;
			if (clip == null || dt <= 0f) return;
			float from = clipTime;
			clipTime += dt;
			Fire(clip, from, clipTime);
			if (playing == clip && clipTime >= clip.length) playing = null;
		}

		void Fire(AnimationClip clip, float from, float to)
		{
			foreach (AnimationEvent e in clip.events.Where(e => e.time > from && e.time <= to).ToList())
				if (playing == clip) gameObject.SendMessage(e.functionName);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		// A one-shot sound mixes in and leaves the source's own clip and state alone.
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float[] layerCullDistances = new float[32];
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material(string name = "Material") { this.name = name; }
		public Material(Material source) : this(source.name + " (Instance)") { foreach (var kv in source.colors) colors[kv.Key] = kv.Value; }
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial = new Material();
		bool ownMaterial;

		/// <summary>The first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public int particleCount { get; private set; }
		public void Emit(int count) => particleCount += count;
		public void Clear() => particleCount = 0;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		internal static readonly List<(Color color, Vector3 from, Vector3 to)> lines = new List<(Color, Vector3, Vector3)>();
		public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((color, from, to));
	}
}
