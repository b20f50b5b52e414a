// The host's part: loads the first scene, runs frames and reads typed commands as the player's input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public const string Help = "commands: run N | key A|D|Space|Escape N | touch X N | tilt X N | click OBJECT METHOD [ARG] | toggle OBJECT on|off | pause | resume | show | gizmos | quit";
	/// <summary>What a click on each toggle calls, besides the toggle's own onValueChanged.</summary>
	public static readonly Dictionary<Toggle, Action> ToggleClicks = new Dictionary<Toggle, Action>();
	/// <summary>
	/// Execute writes the shown screen, the gizmo counts and the help text here; Main writes to the
	/// console directly.
	/// </summary>
	public static TextWriter Out = Console.Out;

	/// <summary>
	/// The PLAYERPREFS_FILE environment variable, when set, replaces the default path under the
	/// user's profile folder.
	/// </summary>
	public static string DefaultPrefsFile =>
		Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
		Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombie-runner", "PlayerPrefs.txt");

	/// <summary>
	/// Order matters here. Reset clears Engine.Scenes and the saved values, so Register must follow
	/// it, and ToggleClicks is emptied before the first scene's toggles register into it.
	/// </summary>
	public static void Start(string prefsFile)
	{
		Engine.Reset(prefsFile);
		ToggleClicks.Clear();
		Scenes.Register();
		Engine.LoadScene(Scenes.First);
		// The first scene's Start picks the next scene; one more frame starts that one too.
		Run(2);
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame();
	}

	/// <summary>
	/// Calls set with the frame index before each frame and calls release once afterwards, so the
	/// first frame can differ, as touch's Began phase does. It stops early if quit is requested but
	/// still releases.
	/// </summary>
	static void Hold(int frames, Action<int> set, Action release)
	{
		for (int i = 0; i < frames && !Application.quitRequested; i++) { set(i); Engine.Frame(); }
		release();
	}

	/// <summary>Runs one command line; false once the game has ended.</summary>
	public static bool Execute(string line)
	{
		// Words are split on spaces with empty ones dropped; a blank line does nothing and keeps
		// the loop going.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		// N(i) defaults to 1 when the word is absent, and a non-number throws FormatException,
		// which Main reports. F parses with the invariant culture so "0.5" reads the same in any
		// locale.
		int N(int i) => w.Length > i ? int.Parse(w[i]) : 1;
		float F(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
		switch (w[0])
		{
			case "run": Run(N(1)); break;
			case "key":
				KeyCode key = Enum.Parse<KeyCode>(w[1], true);
				Hold(N(2), i => Input.Held.Add(key), () => Input.Release(key));
				break;
			case "touch":
				// X is a fraction of the screen width: 0.25 on an 800-wide screen touches x 200 at
				// mid-height. The phase is Began only on the first frame.
				Hold(N(2), i => Input.touches = new[] { new Touch { position = new Vector2(F(1) * Screen.width, Screen.height / 2f), phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary } },
					() => Input.touches = new Touch[0]);
				break;
			case "tilt": Hold(N(2), i => Input.acceleration = new Vector3(F(1), 0f, 0f), () => Input.acceleration = Vector3.zero); break;
			case "click": Click(w[1], w[2], w.Length > 3 ? w[3] : null); Run(1); break;
			case "toggle":
				// Only an active object is found. The value changes and the registered click
				// action runs only when the requested state differs; either way one frame runs.
				Toggle t = GameObject.Find(w[1])?.GetComponent<Toggle>() ?? throw new ArgumentException("no active toggle " + w[1]);
				bool on = w[2] == "on";
				if (t.isOn != on)
				{
					t.isOn = on;
					if (ToggleClicks.TryGetValue(t, out Action click)) click();
				}
				Run(1);
				break;
			case "pause": Engine.Broadcast("OnApplicationPause", true); Run(1); break;
			case "resume": Engine.Broadcast("OnApplicationPause", false); Run(1); break;
			case "show": Out.Write(Show()); break;
			case "gizmos":
				foreach (var g in Engine.DrawGizmos().GroupBy(l => l.color.ToString())) Out.WriteLine("gizmo lines " + g.Key + ": " + g.Count());
				break;
			case "quit": Application.Quit(); break;
			default: Out.WriteLine(Help); break;
		}
		// Returns false once quit is requested, which ends Main's loop.
		return !Application.quitRequested;
	}

	/// <summary>Calls a public method of a script on an active object, as a UI button does.</summary>
	public static void Click(string objectName, string method, string arg)
	{
		GameObject go = GameObject.Find(objectName) ?? throw new ArgumentException("no active object " + objectName);
		foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == go))
		{
			MethodInfo m = b.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) continue;
			object value = null;
			if (arg != null)
			{
				Type type = m.GetParameters()[0].ParameterType;
				value = type == typeof(int) ? int.Parse(arg)
					: type == typeof(GameObject) ? Engine.Objects.First(g => g.name == arg)
					: (object)arg;
			}
			// Exceptions thrown by the called method arrive wrapped in TargetInvocationException,
			// and Main prints the inner message.
			m.Invoke(b, value == null ? null : new[] { value });
			return;
		}
		throw new ArgumentException("no public " + method + " on " + objectName);
	}

	/// <summary>
	/// An object counts as visible when it is active itself and, if it has an Animator, its IsShow
	/// is true. So a Panel built with shown false stays hidden even while active.
	/// </summary>
	static bool Visible(GameObject g)
	{
		Animator a = g.GetComponent<Animator>();
		return g.activeSelf && (a == null || a.GetBool("IsShow"));
	}

	/// <summary>The scene, the game state and what the screen shows.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene " + Application.loadedLevelName + " | state " + GameStates.currentState + " | credit " + GameData.getCredit());
		foreach (GameObject canvas in Engine.Objects.Where(g => g.name == "Canvas" && g.activeSelf))
			Describe(canvas.transform, 0, sb);
		return sb.ToString();
	}

	static void Describe(Transform t, int depth, StringBuilder sb)
	{
		// A hidden object is skipped along with its whole subtree. The first of Text, Toggle,
		// Button or Image found sets the suffix, so a Btn, which also has an Image, reports
		// enabled or disabled. Each level indents two more spaces.
		foreach (Transform child in Enumerable.Range(0, t.childCount).Select(t.GetChild))
		{
			GameObject g = child.gameObject;
			if (!Visible(g)) continue;
			string what = g.GetComponent<Text>() is Text text ? ": " + text.text
				: g.GetComponent<Toggle>() is Toggle tog ? " [" + (tog.isOn ? "on" : "off") + "]"
				: g.GetComponent<Button>() is Button b ? " [" + (b.interactable ? "enabled" : "disabled") + "]"
				: g.GetComponent<Image>() is Image img ? (img.enabled ? " [shown]" : " [hidden]")
				: "";
			sb.AppendLine(new string(' ', 2 * depth) + g.name + what);
			Describe(child, depth + 1, sb);
		}
	}
}

public static class Program
{
	public static void Main()
	{
		string prefs = Host.DefaultPrefsFile;
		Console.WriteLine("saved values: " + prefs);
		Console.WriteLine(Host.Help);
		Host.Start(prefs);
		Console.Write(Host.Show());
		string line;
		// Reads until end of input or quit. The listed exception types print a "? " line,
		// preferring the inner exception; any other exception ends the program before
		// PlayerPrefs.Save runs.
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				if (!Host.Execute(line)) break;
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException || e is TargetInvocationException)
			{
				Console.WriteLine("? " + (e.InnerException ?? e).Message);
			}
		}
		PlayerPrefs.Save();
	}
}
