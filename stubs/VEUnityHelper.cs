// Stand-in for the Android app that hosts the player scene: its static Java helper, which Manager
// reaches through AndroidJavaClass. It holds the app's settings and playlist, answers the
// neighbouring videos around the one playing, and prints each call as "host: Name(arg, ...)".
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace com.solbedex.evdeza.unity
{
	public static class VEUnityHelper
	{
		public static int defaultResolution = 1080;
		public static int highestResolution = 1080;
		public static bool defaultVRMode = false;
		public static bool canHide2DUI = true;
		public static float screenWidth = 1920, screenHeight = 1080;

		/// <summary>The videos' JSON, in the app's order.</summary>
		public static List<string> playlist = new List<string>();

		static int playingVideoId = -1;

		static void Say(string name, params object[] args) => Console.WriteLine("host: " + name + "(" + string.Join(", ", args) + ")");

		static string Neighbour(int step)
		{
			int index = playlist.FindIndex(json => (int?)JObject.Parse(json)["video_id"] == playingVideoId);
			if (index < 0 || index + step < 0 || index + step >= playlist.Count) return "";
			return playlist[index + step];
		}

		public static string GetNextVideoInfo() { Say(nameof(GetNextVideoInfo)); return Neighbour(1); }
		public static string GetPrevVideoInfo() { Say(nameof(GetPrevVideoInfo)); return Neighbour(-1); }
		public static void OnPlayingBegin(int videoId) { Say(nameof(OnPlayingBegin), videoId); playingVideoId = videoId; }
		public static void ShowNativeWindow() => Say(nameof(ShowNativeWindow));
		public static void OnPlayingEnd() => Say(nameof(OnPlayingEnd));
		public static void OnPlayNext(bool user) => Say(nameof(OnPlayNext), user);
		public static void OnPlayPrev(bool user) => Say(nameof(OnPlayPrev), user);
		public static void OnPlayerInit() => Say(nameof(OnPlayerInit));
		public static void OnPlayButtonClick() => Say(nameof(OnPlayButtonClick));
		public static void OnPauseButtonClick() => Say(nameof(OnPauseButtonClick));
		public static void OnSeekingDrag(float from, float to) => Say(nameof(OnSeekingDrag), from, to);
		public static void OnVideoProgress(int percent, bool vr) => Say(nameof(OnVideoProgress), percent, vr);
		public static bool CanHide2DUI() { Say(nameof(CanHide2DUI)); return canHide2DUI; }
		public static bool GetDefaultVRMode() { Say(nameof(GetDefaultVRMode)); return defaultVRMode; }
		public static int GetHighestResolution() { Say(nameof(GetHighestResolution)); return highestResolution; }
		public static int GetDefaultResolution() { Say(nameof(GetDefaultResolution)); return defaultResolution; }
		public static float GetScreenWidth() { Say(nameof(GetScreenWidth)); return screenWidth; }
		public static float GetScreenHeight() { Say(nameof(GetScreenHeight)); return screenHeight; }
	}
}
