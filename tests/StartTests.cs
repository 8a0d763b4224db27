/*
 * The first frame sizes the viewer from the host and shows the VR UI. OnPlayerInit comes a frame
 * later, and a second Manager is destroyed.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void StartsInVRAndTellsTheAppItIsReadyOnce()
	{
		Start(run: false);
		scene.Frame();
		Assert.Equal(1920, GvrViewer.Instance.screenWidth);
		Assert.Equal(1080, GvrViewer.Instance.screenHeight);
		Assert.True(Active("VRUI"));
		Assert.False(Active("2DUI"));
		Assert.True(Active("Reticle"));
		Assert.Equal(CameraClearFlags.Nothing, Camera.main.clearFlags);
		Assert.Equal(0, Calls("OnPlayerInit()"));
		scene.Frame();
		Assert.Equal(1, Calls("OnPlayerInit()"));

		var first = Manager.instance;
		var second = new GameObject("Manager").AddComponent<Manager>();
		scene.Wait(1);
		// Unity's == reports a destroyed object as null.
		Assert.True(second == null);
		Assert.Same(first, Manager.instance);
		Assert.Equal(1, Calls("OnPlayerInit()"));
	}
}
