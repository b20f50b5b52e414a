// Stand-in for the social sign-in SDK (namespace Facebook: FB, FBResult). Init calls back at once,
// Login logs in, Feed records the post; nothing is fetched or sent.
using System;
using System.Collections.Generic;

namespace Facebook
{
	public class FBResult
	{
		public string Error;
	}

	public static class FB
	{
		public static bool IsLoggedIn { get; private set; }
		/// <summary>The posts made through Feed, newest last.</summary>
		public static readonly List<string> Posts = new List<string>();

		internal static void Reset() { IsLoggedIn = false; Posts.Clear(); }

		public static void Init(Action onInitComplete, Action<bool> onHideUnity, string authResponse) => onInitComplete();
		public static void ActivateApp() { }

		public static void Login(string scope, Action<FBResult> callback)
		{
			IsLoggedIn = true;
			callback(new FBResult());
		}

		public static void Feed(string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
			string picture = "", Action<FBResult> callback = null)
		{
			Posts.Add(linkName + " | " + linkCaption + " | " + linkDescription + " | " + link);
			UnityEngine.Debug.Log("[social] posted: " + linkDescription);
			callback?.Invoke(new FBResult());
		}
	}
}
