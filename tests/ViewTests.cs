/*
 * xUnit scene tests for the player's view handling: switching between flat and VR modes, the
 * quality menu, the fading flat overlay, drag and head-look rotation, gaze-driven VR panels and
 * the seek preview. Each test calls Start, then advances the scene with Wait, Frame and input
 * helpers before asserting on named objects. Some tests set statics such as
 * VEUnityHelper.canHide2DUI and MediaPlayerCtrl.clipLength.
 */
using System.IO;
using com.solbedex.evdeza.unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = MediaPlayerCtrl.MEDIAPLAYER_STATE;

public class ViewTests : SceneTest
{
	/// <summary>
	/// Waits 0.3 s before switching and steps one frame afterwards, so the asserts see the mode
	/// already applied.
	/// </summary>
	void Toggle(string mode)
	{
		scene.Wait(0.3f);
		Manager.instance.ToggleVRMode(mode);
		scene.Frame();
	}

	void AssertVR(bool vr)
	{
		Assert.Equal(vr, Active("VRUI"));
		Assert.Equal(!vr, Active("2DUI"));
		Assert.Equal(vr, Active("Reticle"));
		// The culling mask is expected to be 0 in VR and -1, every layer bit set, in flat mode.
		Assert.Equal(vr ? 0 : -1, Camera.main.cullingMask);
	}

	void ShowControls()
	{
		scene.Trigger();
		scene.Wait(0.5f);
	}

	[Fact]
	public void SwitchesTheViewMode()
	{
		Start();
		// These first two switches come without Toggle's wait, and the test expects both to leave
		// the view flat.
		Manager.instance.ToggleVRMode("1");
		scene.Frame();
		AssertVR(false);
		Manager.instance.ToggleVRMode("2");
		scene.Frame();
		AssertVR(false);
		Toggle("2");
		AssertVR(true);
		Toggle("0");
		AssertVR(false);
		// An unrecognised mode string is expected to fall back to flat.
		Toggle("x");
		AssertVR(false);
		Toggle("0");
		Play(Video(1));
		scene.Wait(1);
		ShowControls();
		// Gazing at the VR-mode button for 2.2 s is expected to leave the flat view unchanged.
		scene.Gaze("ViewModeVR");
		scene.Wait(2.2f);
		AssertVR(false);
	}

	/// <summary>
	/// The list is not sorted, one entry has no name, and one is 2160. The next test expects a menu
	/// sorted by ascending resolution, "720p" for the nameless entry, and no item for 2160.
	/// </summary>
	const string Streams = """[{"resolution":1080,"name":"高清","name_short":"HD","url":"https://v.example/hd.mp4"},{"resolution":480,"name":"标清","name_short":"SD","url":"https://v.example/sd.mp4"},{"resolution":720,"url":"https://v.example/720.mp4"},{"resolution":2160,"name":"4K","url":"https://v.example/4k.mp4"}]""";

	[Fact]
	public void QualityMenuReloadsTheChosenStreamWhereItWas()
	{
		Start();
		Play(Video(1, media: Streams));
		scene.Wait(2.5f);
		scene.Click("Quality2D");
		scene.Wait(0.5f);
		// A y of 0 means the panel is fully open.
		Assert.Equal(0, Get<RectTransform>("QualityPanel").anchoredPosition.y);
		Assert.Equal(new[] { "标清", "720p", "高清" }, new[] { Text("Quality0"), Text("Quality1"), Text("Quality2") });
		Assert.False(Active("Quality3"));
		var highlight = Get<PlayerResolutionSelection2D>("QualityMenu").selectionTextColor;
		Assert.Equal(highlight, Get<Text>("Quality2").color);
		Assert.Equal("HD", Text("QualityLabel"));

		// The position is taken before the switch, and the new stream must resume within 100 of
		// it.
		int position = Player.GetSeekPosition();
		scene.Click("Quality1");
		Assert.Equal("https://v.example/720.mp4", Player.m_strFileName);
		Assert.InRange(Player.GetSeekPosition(), position, position + 100);
		// Texture updates stay paused at 0.4 s, when the menu has closed, and have resumed by 1.9
		// s.
		Assert.True(Player.m_bPauseUpdateTexture);
		Assert.Equal(highlight, Get<Text>("Quality1").color);
		Assert.Equal(Color.white, Get<Text>("Quality2").color);
		Assert.Equal("720p", Text("QualityLabel"));
		scene.Wait(0.4f);
		Assert.False(Active("QualityMenu"));
		Assert.True(Player.m_bPauseUpdateTexture);
		scene.Wait(1.5f);
		Assert.False(Player.m_bPauseUpdateTexture);

		Play(Video(2, media: Streams));
		// Switching right after a new Play is expected not to leave the texture paused.
		PlayerUIController.instance.ChangeVideoResolution(1);
		scene.Wait(1);
		Assert.False(Player.m_bPauseUpdateTexture);
		Assert.Equal("video", Get<MeshRenderer>("LeftSphere").material.mainTexture.name);
	}

	[Fact]
	public void QualityMenuRefusesHiddenPlayingAndLocalStreams()
	{
		Start();
		Play(Video(1, media: Streams));
		scene.Wait(1);
		// Index 3 has no menu item and index 2 is the stream already playing, so neither call
		// should reload.
		PlayerUIController.instance.ChangeVideoResolution(3);
		PlayerUIController.instance.ChangeVideoResolution(2);
		scene.Frame();
		Assert.Equal("https://v.example/hd.mp4", Player.m_strFileName);
		Assert.Equal(State.PLAYING, Player.GetCurrentState());

		string file = Path.GetTempFileName();
		Play(Video(2, media: $$"""[{"resolution":0,"name":"local","url":"{{file}}"},{"resolution":720,"url":"https://v.example/720.mp4"}]"""));
		PlayerUIController.instance.ChangeVideoResolution(0);
		Assert.Equal("file://" + file, Player.m_strFileName);
	}

	[Fact]
	public void FlatOverlayFadesWhenIdleAndATapBringsItBack()
	{
		Start(2);
		Play(Video(1));
		// Once the overlay is faded, Next2D stops taking raycasts and only TouchBG does, so the
		// click below reaches nothing until a tap restores it.
		scene.Wait(3.6f);
		Assert.Equal(0, Alpha("2DUI"));
		Assert.False(Get<Image>("Next2D").raycastTarget);
		Assert.True(Get<Image>("TouchBG").raycastTarget);
		scene.Click("Next2D");
		Assert.Equal(0, Calls("OnPlayNext"));
		scene.Tap();
		scene.Wait(0.5f);
		Assert.Equal(1, Alpha("2DUI"));
		Assert.True(Get<Image>("Next2D").raycastTarget);
	}

	[Fact]
	public void FlatOverlayStaysWhereTheAppRefuses()
	{
		Start();
		VEUnityHelper.canHide2DUI = false;
		Play(Video(1));
		scene.Wait(3.6f);
		// The overlay stays visible, but the app must still have been asked.
		Assert.True(Calls("CanHide2DUI()") > 0);
		Assert.Equal(1, Alpha("2DUI"));
	}

	[Fact]
	public void DragTurnsTheFlatView()
	{
		Start(2);
		scene.Look(0, 30);
		Play(Video(1));
		// From yaw 30, a drag of (100, 50) gives pitch 5 and yaw 40, which implies 0.1 degree per
		// pixel.
		scene.Drag(100, 50);
		var view = scene["Head"].transform.localRotation.eulerAngles;
		Assert.Equal(5, view.x, 2);
		Assert.Equal(40, view.y, 2);
		// A new video is expected to drop the drag offset and return to yaw 30.
		Play(Video(2));
		scene.Frame();
		Assert.Equal(30, scene["Head"].transform.localRotation.eulerAngles.y, 2);
		Assert.Equal(180, scene["LeftSphere"].transform.rotation.eulerAngles.y, 2);

		scene.Drag(100, 0);
		Toggle("2");
		Assert.Equal(30, scene["Head"].transform.localRotation.eulerAngles.y, 2);
	}

	[Fact]
	public void TriggerAndHeadPitchShowTheVRPanels()
	{
		Start(vr: true);
		MediaPlayerCtrl.clipLength = 60;
		Play(Video(1));
		scene.Look(0, 90);
		ShowControls();
		Assert.Equal(1, Alpha("Controls"));
		// Looking at yaw 90 is expected to put the panel 250 out along +x, the same radius that
		// Recalculate uses below.
		Assert.Equal(250, scene["Controls"].transform.position.x, 2);
		Assert.Equal(0, scene["Controls"].transform.position.z, 2);
		// The sphere dims to 0.25 grey while the panel shows and returns to 0.5 once it hides.
		Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 1), SphereColor);
		scene.Wait(3);
		Assert.Equal(0, Alpha("Controls"));
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), SphereColor);

		ShowControls();
		scene.Trigger();
		scene.Wait(0.5f);
		Assert.Equal(0, Alpha("Controls"));

		ShowControls();
		// A 4 s gaze plus a trigger on the title is expected to keep the panel up; it hides 3.6 s
		// after the gaze leaves.
		scene.Gaze("TitleVR");
		scene.Wait(4);
		scene.Trigger();
		scene.Wait(0.5f);
		Assert.Equal(1, Alpha("Controls"));
		scene.Gaze(null);
		scene.Wait(3.6f);
		Assert.Equal(0, Alpha("Controls"));

		// Actions show at pitch 20 but not at 0 or 50.
		scene.Look(20, 0);
		scene.Wait(0.5f);
		Assert.Equal(1, Alpha("Actions"));
		scene.Gaze("ShowControlsVR");
		scene.Wait(2.5f);
		Assert.Equal(1, Alpha("Controls"));
		scene.Gaze(null);
		scene.Look(0, 0);
		scene.Wait(0.5f);
		Assert.Equal(0, Alpha("Actions"));
		scene.Look(50, 0);
		scene.Wait(0.5f);
		Assert.Equal(0, Alpha("Actions"));
	}

	[Fact]
	public void GazeClicksAnInteractableButtonOnceTheFillIsFull()
	{
		Start(2, vr: true);
		Play(Video(2));
		scene.Wait(1);
		ShowControls();
		scene.Gaze("PrevVR");
		scene.Wait(1);
		// After 1 s the fill is about half, so a click needs roughly 2 s of gaze; looking away
		// resets the fill to 0.
		Assert.InRange(Get<Image>("ReticleGaze").fillAmount, 0.3f, 0.7f);
		scene.Gaze(null);
		Assert.Equal(0, Get<Image>("ReticleGaze").fillAmount);
		scene.Gaze("PrevVR");
		scene.Wait(2.2f);
		Assert.Equal(1, Calls("OnPlayPrev(True)"));
		Assert.Equal("https://v.example/1.mp4", Player.m_strFileName);

		scene.Gaze(null);
		scene.Wait(1);
		ShowControls();
		scene.Gaze("PrevVR");
		scene.Wait(1);
		// Once the first video is showing, Prev is expected to be non-interactable, so the fill
		// stays at 0.
		Assert.Equal(0, Get<Image>("ReticleGaze").fillAmount);
	}

	[Fact]
	public void GazeAlongTheSeekBarPreviewsAndTheTriggerSeeks()
	{
		Start(vr: true);
		Play(Video(1));
		scene.Wait(1);
		ShowControls();
		scene.Gaze("SeekBarVR", 0.8f);
		scene.Wait(0.5f);
		Assert.Equal(0.8f, Get<Slider>("PreviewSliderVR").value, 3);
		// 0.8 of the bar is expected to read 00:08, and the seek below lands at 8000.
		Assert.Equal("00:08", Text("PreviewTimeVR"));
		Assert.False(Get<Image>("PreviewHandleVR").raycastTarget);
		scene.Wait(1.7f);
		// The handle starts taking raycasts only after about 2.2 s of gaze.
		Assert.True(Get<Image>("PreviewHandleVR").raycastTarget);
		scene.Trigger();
		Assert.InRange(Player.GetSeekPosition(), 8000, 8100);
		Assert.Equal(1, Calls("OnSeekingDrag("));
		Assert.Contains(", 0.8)", Output);
		scene.Wait(0.5f);
		scene.Gaze(null);
		// When the gaze leaves, the preview slider is expected to snap back to the seek slider's
		// value.
		Assert.Equal(Get<Slider>("SeekSliderVR").value, Get<Slider>("PreviewSliderVR").value, 2);
	}

	[Fact]
	public void SceneHelpersPlaceAndSizeTheirObjects()
	{
		Start();
		Assert.Equal(-1, scene["LeftSphere"].transform.localScale.x);
		var flip = Get<talvirel.MPMPScaleFlip>("LeftSphere");
		flip.axisMode = talvirel.MPMPScaleFlip.Axis.Y;
		flip.DoFlip();
		Assert.Equal(-1, scene["LeftSphere"].transform.localScale.y);

		var panel = Get<SphereTransform>("Controls");
		panel.transform.position = new Vector3(100, 0, 0);
		// Recalculate is expected to push the panel out to radius 250 along its direction and turn
		// it to yaw 90.
		panel.Recalculate();
		Assert.Equal(250, panel.transform.position.x, 2);
		Assert.Equal(90, panel.transform.rotation.eulerAngles.y, 2);

		Toggle("1");
		scene.Frame();
		Assert.Equal(50, Get<LayoutElement>("TitleBar2D").minHeight);
		Assert.Equal(50, Get<LayoutElement>("TitleBar2D").preferredHeight);
		Assert.Equal("onTop", Get<Image>("Reticle").material.name);
	}
}
