using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, with its own saved-values file and the scripts' statics as at first load.</summary>
public abstract class GameTest : IDisposable
{
	static Dictionary<FieldInfo, object> initialStatics;
	protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
	protected readonly List<string> Log = new List<string>();

	protected GameTest()
	{
		Assembly scripts = typeof(GameData).Assembly;
		var statics = scripts.GetTypes().Where(t => !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		if (initialStatics == null)
			initialStatics = statics.ToDictionary(f => f, f => Copy(f.GetValue(null)));
		foreach (var kv in initialStatics) kv.Key.SetValue(null, Copy(kv.Value));
		UnityEngine.Debug.Output = Log.Add;
	}

	static object Copy(object value) => value is IList list ? Activator.CreateInstance(value.GetType(), list) : value;

	public void Dispose()
	{
		File.Delete(Prefs);
		File.Delete(PlayGameServices.FileFor(Prefs));
	}

	/// <summary>Starts the game with these saved values ("key=value").</summary>
	protected void Start(params string[] saved)
	{
		File.WriteAllLines(Prefs, saved);
		Host.Start(Prefs);
		UnityEngine.Random.InitState(7);
	}

	/// <summary>A later launch, in the main menu; the first visit's sign-in is done unless asked.</summary>
	protected void MainMenu(params string[] saved)
	{
		Start(new[] { "isFirstStart=1", "IsFirstMainMenu=1" }.Concat(saved).ToArray());
		Do("run 1");
	}

	/// <summary>From the main menu into a run, with no boosts.</summary>
	protected void Playing(params string[] saved)
	{
		MainMenu(saved);
		Do("click MainMenu loadGame", "run 2", "click PlaySelectionsPanel startButtonClick", "run 1");
	}

	protected static bool Shown(string panel) => Host.Show().Split('\n').Contains(panel);

	protected void Do(params string[] commands)
	{
		foreach (string c in commands) Host.Execute(c);
		Assert.Null(Engine.LastException);
	}

	protected static GameObject Obj(string name) => Engine.Objects.First(g => g.name == name);
	protected static T Get<T>(string name) => Obj(name).GetComponent<T>();
	protected static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;

	protected static float Mixer(string name)
	{
		Scenes.Mixer.GetFloat(name, out float value);
		return value;
	}

	protected static string Saved(string prefs, string key) =>
		File.ReadAllLines(prefs).Select(l => l.Split('=')).Where(kv => kv[0] == key).Select(kv => kv[1]).FirstOrDefault();
}
