// Stand-in for the engine's UI and audio modules (UnityEngine.UI: Text, Image, Button, Toggle;
// UnityEngine.Audio: AudioMixer). They keep what is set; the host reads them to show the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class Toggle : Behaviour
	{
		public class ToggleEvent
		{
			readonly List<Action<bool>> listeners = new List<Action<bool>>();
			public void AddListener(Action<bool> call) => listeners.Add(call);
			public void Invoke(bool value) { foreach (Action<bool> l in listeners.ToArray()) l(value); }
		}

		bool on;
		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>A change of value is sent to onValueChanged, whoever makes it.</summary>
		public bool isOn
		{
			get => on;
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
