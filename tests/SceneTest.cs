/*
 * Gives each test a freshly built scene. Start resets the engine, the host helper's statics and
 * the clip length, and sends console output to a StringWriter so the helper's "host: ..." lines
 * can be counted. It then builds the scene and by default runs it one second. Parallel runs are
 * off because these statics and the console are shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using com.solbedex.evdeza.unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the scene as the program does, with the app's settings reset and its calls captured.</summary>
public abstract class SceneTest
{
	readonly StringWriter output = new StringWriter();
	protected PlayerScene scene;

	protected static string Video(int id, bool stereo = false, string media = null) =>
		$"{{\"video_id\":{id},\"title\":\"Video {id}\",\"is_stereo\":{(stereo ? "true" : "false")},\"media\":" +
		(media ?? $"[{{\"resolution\":1080,\"url\":\"https://v.example/{id}.mp4\"}}]") + "}";

	/// <summary>A scene whose app has videos 1..videos in its playlist, run for a second unless told not to.</summary>
	protected void Start(int videos = 1, bool vr = false, bool run = true)
	{
		Engine.Reset();
		VEUnityHelper.playlist = Enumerable.Range(1, videos).Select(i => Video(i)).ToList();
		VEUnityHelper.defaultResolution = VEUnityHelper.highestResolution = 1080;
		VEUnityHelper.defaultVRMode = vr;
		VEUnityHelper.canHide2DUI = true;
		MediaPlayerCtrl.clipLength = 10;
		Console.SetOut(output);
		scene = PlayerScene.Build();
		if (run) scene.Wait(1);
	}

	protected void Play(string json)
	{
		Manager.instance.PlayVideo(json);
		scene.Frame();
	}

	protected string Output => output.ToString();
	/// <summary>
	/// Counts substring matches, so "OnPlayingBegin" counts calls with any argument. xUnit makes a
	/// new instance per test, so counts start from an empty writer.
	/// </summary>
	protected int Calls(string call) => Regex.Matches(Output, Regex.Escape("host: " + call)).Count;
	protected T Get<T>(string name) => scene.Get<T>(name);
	protected bool Active(string name) => scene[name].activeInHierarchy;
	protected string Text(string name) => Get<Text>(name).text;
	protected MediaPlayerCtrl Player => Get<MediaPlayerCtrl>("VideoPlayer");
	protected float Alpha(string name) => Get<CanvasGroup>(name).alpha;
	protected Color SphereColor => Get<MeshRenderer>("LeftSphere").material.GetColor("_Color");
}
