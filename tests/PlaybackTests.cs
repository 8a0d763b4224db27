/*
 * Each test plays JSON built by Video through Manager.PlayVideo and advances the frame clock with
 * scene.Wait or scene.Frame. It then checks the stub player's file and state, named UI objects,
 * and how often each host call was printed. Start comes first in every test and rebuilds the scene
 * with the host's settings and clip length reset.
 */
using System.IO;
using System.Linq;
using com.solbedex.evdeza.unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = MediaPlayerCtrl.MEDIAPLAYER_STATE;

public class PlaybackTests : SceneTest
{
	[Fact]
	public void PlaysTheAppsVideoAtTheDefaultResolution()
	{
		Start(3, vr: false);
		// Video 2 is stereo and lists its streams out of order. Its 1080 URL has backslashes
		// before its slashes, yet the file name asserted below has none.
		Play(Video(2, true, """[{"resolution":720,"url":"https://v.example/2-720.mp4"},{"resolution":1080,"url":"https:\\/\\/v.example\\/2-1080.mp4"},{"resolution":480,"url":"https://v.example/2-480.mp4"}]"""));
		Assert.False(GvrViewer.Instance.VRModeEnabled);
		Assert.Equal("https://v.example/2-1080.mp4", Player.m_strFileName);
		Assert.Equal(new[] { 480, 720, 1080 }, PlayerUIController.instance.GetResolutionList().Select(m => m.resolution));
		Assert.Equal(1, Calls("OnPlayingBegin(2)"));
		Assert.Equal("left", Get<MeshRenderer>("LeftSphere").material.name);
		Assert.Equal("right", Get<MeshRenderer>("RightSphere").material.name);
		Assert.Equal("Video 2", Text("Title2D"));
		Assert.Equal("Video 2", Text("TitleVR"));
		scene.Wait(0.3f);
		Assert.Equal(State.PLAYING, Player.GetCurrentState());

		// The default VR mode changes between the two plays, and the second play is expected to
		// turn the viewer's VR mode on.
		VEUnityHelper.defaultVRMode = true;
		Play(Video(3));
		Assert.True(GvrViewer.Instance.VRModeEnabled);
		Assert.Equal("normal", Get<MeshRenderer>("LeftSphere").material.name);
		Assert.Equal("normal", Get<MeshRenderer>("RightSphere").material.name);
	}

	[Fact]
	public void PlaysNothingWithoutAStreamItCanChoose()
	{
		Start();
		// Three inputs must each load nothing: truncated JSON, a video with no media, and one
		// whose only stream (2160) is over the highest resolution. Play calls PlayVideo directly,
		// so an exception from it would fail the test.
		Play("{\"video_id\":1,");
		Play("{\"video_id\":1,\"title\":\"no media\"}");
		Play(Video(1, media: """[{"resolution":2160,"url":"https://v.example/4k.mp4"}]"""));
		scene.Frame();
		Assert.Equal("", Player.m_strFileName);
		Assert.Equal(0, Calls("OnPlayingBegin"));

		// With 1080 as default and highest, 2160 is out, and 720 is expected as the larger of the
		// two streams left.
		Play(Video(1, media: """[{"resolution":2160,"url":"https://v.example/4k.mp4"},{"resolution":720,"url":"https://v.example/720.mp4"},{"resolution":480,"url":"https://v.example/480.mp4"}]"""));
		Assert.Equal("https://v.example/720.mp4", Player.m_strFileName);
	}

	[Fact]
	public void PlaysALocalEntryOverEveryStream()
	{
		Start();
		string file = Path.GetTempFileName();
		Play(Video(1, media: $$"""[{"resolution":1080,"url":"https://v.example/1.mp4"},{"resolution":0,"name":"local","url":"{{file}}"},{"resolution":480,"url":"https://v.example/480.mp4"},{"resolution":720,"url":"https://v.example/720.mp4"},{"resolution":360,"url":"https://v.example/360.mp4"}]"""));
		scene.Wait(0.5f);
		Assert.Equal("file://" + file, Player.m_strFileName);
		Assert.Equal(State.PLAYING, Player.GetCurrentState());
		Assert.False(Active("Quality2D"));
		Assert.False(Active("Loading2D"));
		Assert.Equal("1080p", Text("Quality3"));
	}

	[Fact]
	public void OverlaysShowThePlayback()
	{
		Start(2);
		Play(Video(1));
		// One frame after PlayVideo the stub is still NOT_READY, so GetDuration gives 0.
		Assert.Equal("--:--", Text("Duration2D"));
		Assert.Equal("00:00", Text("Time2D"));
		scene.Wait(2.5f);
		Assert.Equal("00:10", Text("Duration2D"));
		Assert.Equal("00:02", Text("Time2D"));
		Assert.InRange(Get<Slider>("SeekBar2D").value, 0.2f, 0.3f);
		Assert.Equal("pause", Get<Image>("PlayPause2D").sprite.name);
		Assert.False(Get<Button>("Prev2D").interactable);
		Assert.True(Get<Button>("Next2D").interactable);
		Assert.False(Active("Loading2D"));

		// The stub buffers 3 s per second, so the 2.5 s wait left about 7.5 s buffered. Seeking to
		// 8 s jumps past that. Half a second later about 9 s is buffered, ahead of the 8.5 s
		// position.
		Player.SeekTo(8000);
		scene.Frame();
		Assert.True(Active("Loading2D"));
		scene.Wait(0.5f);
		Assert.False(Active("Loading2D"));
	}

	[Fact]
	public void ReportsEachFivePercentOnce()
	{
		Start();
		Play(Video(1));
		scene.Wait(11);
		// 11 s covers the 10 s clip, and each multiple of five must be printed exactly once. The
		// closing ", False)" keeps 5 from also matching 50 or 55.
		for (int percent = 0; percent <= 100; percent += 5)
			Assert.Equal(1, Calls($"OnVideoProgress({percent}, False)"));
	}

	[Fact]
	public void CountsDownToTheNextVideoThenSaysAllIsWatched()
	{
		Start(3);
		Play(Video(1));
		scene.Wait(10.5f);
		Assert.Equal(1, Calls("OnPlayingEnd()"));
		Assert.Equal("Video 2", Text("NextTitle2D"));
		Assert.True(Active("NextTitle2D"));
		Assert.True(Active("NextProgress2D"));
		scene.Wait(3);
		Assert.InRange(Get<Slider>("NextProgress2D").value, 0.3f, 0.7f);
		// Clicking Next2D during the countdown plays video 2, and no automatic OnPlayNext(False)
		// is expected from it.
		scene.Click("Next2D");
		scene.Wait(1);
		scene.Click("Quality2D");
		scene.Wait(7);
		Assert.Equal(0, Calls("OnPlayNext(False)"));
		Assert.Equal("https://v.example/2.mp4", Player.m_strFileName);
		// Video 2 started about 8 s ago, so this wait covers the rest of its 10 s clip and its
		// countdown, after which video 3 starts automatically.
		scene.Wait(8.5f);
		Assert.Equal(1, Calls("OnPlayNext(False)"));
		Assert.Equal("https://v.example/3.mp4", Player.m_strFileName);

		scene.Wait(11);
		Assert.Equal(3, Calls("OnPlayingEnd()"));
		Assert.Equal("已经都看完啦", Text("NextTitle2D"));
		Assert.True(Active("NextTitle2D"));
		Assert.False(Active("PlayPause2D"));
		Assert.False(Active("Next2D"));
		Assert.False(Active("Prev2D"));
	}

	[Fact]
	public void GazeOnAnObjectHoldsTheCountdownInVR()
	{
		Start(2, vr: true);
		Play(Video(1));
		scene.Wait(11);
		// Gazing keeps the player in END for 7 s, although 6 s without a gaze is enough to reach
		// the next video.
		scene.Gaze("TitleVR");
		scene.Wait(7);
		Assert.Equal(State.END, Player.GetCurrentState());
		scene.Gaze(null);
		scene.Wait(6);
		Assert.Equal(1, Calls("OnPlayNext(False)"));
		scene.Wait(11);
		Assert.Equal("已经都看完啦", Text("TitleVR"));
		Assert.Equal(1, Alpha("Actions"));
	}

	[Fact]
	public void NextAndPreviousPlayTheNeighbours()
	{
		Start(3);
		Play(Video(2));
		scene.Wait(1);
		scene.Click("Next2D");
		Assert.Equal(1, Calls("OnPlayNext(True)"));
		Assert.Equal("https://v.example/3.mp4", Player.m_strFileName);
		// A Prev click in the same frame as the switch is expected to do nothing. A second later
		// Next is disabled, since video 3 is last, and Prev plays video 2.
		scene.Click("Prev2D");
		Assert.Equal(0, Calls("OnPlayPrev"));
		scene.Wait(1);
		Assert.False(Get<Button>("Next2D").interactable);
		scene.Click("Prev2D");
		Assert.Equal(1, Calls("OnPlayPrev(True)"));
		Assert.Equal("https://v.example/2.mp4", Player.m_strFileName);
	}

	[Fact]
	public void PlayPausePausesResumesAndPlaysTheNextAtTheEnd()
	{
		Start(2);
		Play(Video(1));
		scene.Wait(1);
		scene.Click("PlayPause2D");
		Assert.Equal(State.PAUSED, Player.GetCurrentState());
		Assert.Equal(1, Calls("OnPauseButtonClick()"));
		Assert.Equal("play", Get<Image>("PlayPause2D").sprite.name);
		scene.Click("PlayPause2D");
		Assert.Equal(State.PLAYING, Player.GetCurrentState());
		Assert.Equal(1, Calls("OnPlayButtonClick()"));
		Assert.Equal("pause", Get<Image>("PlayPause2D").sprite.name);
		scene.Wait(10);
		scene.Click("PlayPause2D");
		Assert.Equal("https://v.example/2.mp4", Player.m_strFileName);
	}

	[Theory]
	[InlineData("button"), InlineData("message"), InlineData("key")]
	public void BackStopsThePlaybackAndShowsTheApp(string way)
	{
		Start();
		Play(Video(1));
		scene.Wait(1);
		Assert.Equal("video", Get<MeshRenderer>("LeftSphere").material.mainTexture.name);
		if (way == "button") scene.Click("Back2D");
		else if (way == "message") Manager.instance.BackToNativeUI();
		else scene.Escape();
		// An empty name and zero duration are what the stub's UnLoad leaves; its Stop would keep
		// both.
		Assert.Equal("", Player.m_strFileName);
		Assert.Equal(0, Player.GetDuration());
		Assert.Equal("default", Get<MeshRenderer>("LeftSphere").material.mainTexture.name);
		Assert.Equal("default", Get<MeshRenderer>("RightSphere").material.mainTexture.name);
		Assert.Equal(1, Calls("ShowNativeWindow()"));
	}
}
