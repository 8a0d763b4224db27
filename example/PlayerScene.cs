/*
 * Builds the player scene in code as a tree of named GameObjects, wires the scripts' fields to one
 * another and each button's onClick to its handler, then drives the running scene by setting the
 * engine's input state and running frames. Build calls Create, which makes every node through
 * Node, so every node is registered by name and every root starts inactive. Create switches the
 * roots on at the end, except the two overlays. The input methods Click, Tap, Drag, Look, Gaze,
 * Trigger and Escape each end by running at least one frame, and Show prints the live tree.
 */
using System.Collections.Generic;
using System.Text;
using talvirel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds what the player scene file would hold, with the scripts' fields wired and
/// each button hooked to its handler, and passes the user's input on to the engine frame by frame.
/// </summary>
public class PlayerScene
{
	/// <summary>
	/// Every node that Node creates, keyed by its name. A repeated name would replace the earlier
	/// entry, so lookups would find only the latest. An unknown name throws KeyNotFoundException
	/// from the indexer, Get, Click and Gaze.
	/// </summary>
	readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
	/// <summary>
	/// The parentless nodes in creation order, which the last loop of Create switches on.
	/// </summary>
	readonly List<GameObject> roots = new List<GameObject>();

	public GameObject this[string name] => objects[name];
	/// <summary>
	/// Gives GetComponent's result for the named node, so a missing component comes back as null,
	/// not as an error.
	/// </summary>
	public T Get<T>(string name) => objects[name].GetComponent<T>();

	/// <summary>Builds the scene with every object inactive until its fields are set.</summary>
	public static PlayerScene Build()
	{
		var scene = new PlayerScene();
		scene.Create();
		return scene;
	}

	/// <summary>
	/// Makes a named node. UI nodes get their RectTransform here, before SetParent, because adding
	/// a Transform type swaps out the object's transform, and the parent link is held by the
	/// transform.
	/// </summary>
	GameObject Node(string name, GameObject parent, bool ui = true)
	{
		var go = new GameObject(name);
		if (ui) go.AddComponent<RectTransform>();
		// A root is switched off before anything is added to it, so the scripts added under it get
		// no Awake or OnEnable until Create switches the root on with their fields already set.
		// Children keep activeSelf true and follow their root.
		if (parent == null) { go.SetActive(false); roots.Add(go); }
		else go.transform.SetParent(parent.transform);
		objects[name] = go;
		return go;
	}

	T Node<T>(string name, GameObject parent) where T : Component => Node(name, parent).AddComponent<T>();

	/// <summary>
	/// The Image comes first and sits on the same object, since EventSystem.Hits needs a
	/// raycast-target Graphic there for Click to reach the Button.
	/// </summary>
	Button ButtonNode(string name, GameObject parent)
	{
		var go = Node(name, parent);
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	/// <summary>
	/// A ButtonNode that also carries a GazeActionUIButton; every button of the VR overlay is made
	/// this way.
	/// </summary>
	Button GazeButton(string name, GameObject parent)
	{
		var button = ButtonNode(name, parent);
		button.gameObject.AddComponent<GazeActionUIButton>();
		return button;
	}

	Slider SliderNode(string name, GameObject parent)
	{
		var go = Node(name, parent);
		go.AddComponent<Image>();
		return go.AddComponent<Slider>();
	}

	/// <summary>
	/// Both sprites are set before the component can wake, since its object is still under an
	/// inactive root, and its OnClick is hooked to the button's click.
	/// </summary>
	PlayerPlayPauseButton PlayPause(Button button, Sprite play, Sprite pause)
	{
		var playPause = button.gameObject.AddComponent<PlayerPlayPauseButton>();
		playPause.playSprite = play;
		playPause.pauseSprite = pause;
		button.onClick.AddListener(playPause.OnClick);
		return playPause;
	}

	void Create()
	{
		var managerObject = Node("Manager", null, false);
		var manager = managerObject.AddComponent<Manager>();
		manager.overlay = managerObject.AddComponent<FadeOverlay>();
		// Manager is switched on at once, after its overlay is set, so its Awake and OnEnable run
		// before any other node exists. The other roots wait for the loop at the end.
		managerObject.SetActive(true);

		var eventSystem = Node("EventSystem", null, false);
		// EventSystem.current is set by this component's OnEnable, so it is only set once the
		// final loop switches this root on. Click, Tap, Drag and Trigger all use it.
		eventSystem.AddComponent<EventSystem>();
		eventSystem.AddComponent<GazeInputModule>();

		var head = Node("Head", null, false);
		head.AddComponent<GvrHead>();
		Node("Main Camera", head, false).AddComponent<Camera>();

		// One pair of sprites is shared by both play-pause buttons; Show prints an image's sprite
		// by these names.
		var play = new Sprite { name = "play" };
		var pause = new Sprite { name = "pause" };

		// The player: the media player and the two inside-out spheres it draws on.
		var playerObject = Node("Player", null, false);
		var player = playerObject.AddComponent<PlayerUIController>();
		var video = Node("VideoPlayer", playerObject, false).AddComponent<MediaPlayerCtrl>();
		player.playerCtrl = video;
		player.leftMaterial = Lit("left");
		player.rightMaterial = Lit("right");
		player.normalMaterial = Lit("normal");
		player.defaultVideoTexture = new Texture2D { name = "default" };
		// Both spheres start with the normal material, and Sphere hands back each renderer through
		// the out field.
		player.leftSphere = Sphere("LeftSphere", playerObject, player.normalMaterial, out player.leftSphereRenderer);
		player.rightSphere = Sphere("RightSphere", playerObject, player.normalMaterial, out player.rightSphereRenderer);
		// The video component is given the two sphere objects, left first.
		video.m_TargetMaterial = new[] { player.leftSphere.gameObject, player.rightSphere.gameObject };

		// The flat overlay.
		var ui2D = Node("2DUI", null);
		var overlay2D = ui2D.AddComponent<Player2DUI>();
		overlay2D.mainCanvas = ui2D.AddComponent<CanvasGroup>();
		overlay2D.ActiveIn2DMode = true;
		// TouchBG gets no listener, so a Click on it only selects it and presses.
		ButtonNode("TouchBG", ui2D);
		var back2D = ButtonNode("Back2D", ui2D);
		// The back handler lives on the button's own object and is hooked in the same statement.
		back2D.onClick.AddListener(back2D.gameObject.AddComponent<PlayerBackButton>().OnClick);
		var viewMode2D = ButtonNode("ViewMode2D", ui2D);
		overlay2D.buttonViewMode = viewMode2D.gameObject.AddComponent<PlayerViewModeButton>();
		viewMode2D.onClick.AddListener(overlay2D.buttonViewMode.OnClick);
		overlay2D.buttonPlayPause = PlayPause(ButtonNode("PlayPause2D", ui2D), play, pause);
		overlay2D.buttonPrevVideo = ButtonNode("Prev2D", ui2D);
		overlay2D.buttonPrevVideo.onClick.AddListener(overlay2D.PrevButtonClick);
		overlay2D.buttonNextVideo = ButtonNode("Next2D", ui2D);
		overlay2D.buttonNextVideo.onClick.AddListener(overlay2D.NextButtonClick);
		var seekSlider2D = SliderNode("SeekBar2D", ui2D);
		overlay2D.seekBar = seekSlider2D.gameObject.AddComponent<SeekBarCtrl>();
		overlay2D.seekBar.m_srcVideo = video;
		overlay2D.seekBar.m_srcSlider = seekSlider2D;
		var titleBar = Node("TitleBar2D", ui2D);
		titleBar.AddComponent<LayoutElement>();
		var titleBarTools = titleBar.AddComponent<LayoutElementTools>();
		overlay2D.currentTitle = Node<Text>("Title2D", titleBar);
		// The title gets its 600 by 40 size before the layout tools take its RectTransform as
		// their source, with height control and an offset of 10.
		overlay2D.currentTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 40);
		titleBarTools.source = overlay2D.currentTitle.GetComponent<RectTransform>();
		titleBarTools.controlHeight = true;
		titleBarTools.heightOffset = 10;
		overlay2D.currentTime = Node<Text>("Time2D", ui2D);
		overlay2D.durationTime = Node<Text>("Duration2D", ui2D);
		overlay2D.imageLoading = Node<Image>("Loading2D", ui2D).gameObject;
		overlay2D.nextTitle = Node<Text>("NextTitle2D", ui2D);
		overlay2D.nextProgress = SliderNode("NextProgress2D", ui2D);
		overlay2D.resolutionSelectButton = ButtonNode("Quality2D", ui2D);

		// The quality menu: a panel of four items that slides in.
		var menuObject = Node("QualityMenu", ui2D);
		var menu = menuObject.AddComponent<PlayerResolutionSelection2D>();
		overlay2D.resolutionSelectPanel = menu;
		overlay2D.resolutionSelectButton.onClick.AddListener(menu.Open);
		var panel = Node("QualityPanel", menuObject);
		menu.panel = panel.GetComponent<RectTransform>();
		menu.panel.sizeDelta = new Vector2(200, 160);
		menu.selectionTextColor = new Color(1, 0.8f, 0, 1);
		menu.allItems = new PlayerResolutionSelectItem[4];
		// Each of the four items is a Text with a Button on the same node and no Image. Text is a
		// Graphic, so Hits still lets Click reach these buttons.
		for (int i = 0; i < 4; i++)
		{
			var item = Node("Quality" + i, panel);
			item.AddComponent<Text>();
			item.AddComponent<Button>();
			menu.allItems[i] = item.AddComponent<PlayerResolutionSelectItem>();
		}
		// The label for the current quality sits under 2DUI, not under the menu, so it stays in
		// place when the menu is switched off.
		menu.currentRes = Node<Text>("QualityLabel", ui2D);
		// Switched off once built. Its activeSelf is false, so activating 2DUI later leaves the
		// menu and its items asleep until something turns the menu on.
		menuObject.SetActive(false);

		// The gaze-driven overlay: the controls and the action panel on the sphere around the head.
		var uiVR = Node("VRUI", null);
		var overlayVR = uiVR.AddComponent<PlayerVRUI>();
		overlayVR.ActiveInVRMode = true;
		var controls = Node("Controls", uiVR);
		// Hidden sets alpha 0 and turns raycasts off, so EventSystem.Hits refuses every button
		// under Controls. A Click there selects the object and presses, but sends no click until
		// the group is changed.
		overlayVR.controllerCanvas = Hidden(controls);
		// SphereTransform's distance and the local z position are given the same 250.
		controls.AddComponent<SphereTransform>().distance = 250;
		controls.transform.localPosition = new Vector3(0, 0, 250);
		overlayVR.buttonPlayPause = PlayPause(GazeButton("PlayPauseVR", controls), play, pause);
		overlayVR.buttonPrevVideo = GazeButton("PrevVR", controls);
		overlayVR.buttonPrevVideo.onClick.AddListener(overlayVR.PrevButtonClick);
		overlayVR.buttonNextVideo = GazeButton("NextVR", controls);
		overlayVR.buttonNextVideo.onClick.AddListener(overlayVR.NextButtonClick);
		var viewModeVR = GazeButton("ViewModeVR", controls);
		overlayVR.buttonViewMode = viewModeVR.gameObject.AddComponent<PlayerViewModeButton>();
		viewModeVR.onClick.AddListener(overlayVR.buttonViewMode.OnClick);
		var seekBarObject = Node("SeekBarVR", controls);
		seekBarObject.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 20);
		seekBarObject.AddComponent<Image>();
		var seekBar = seekBarObject.AddComponent<SeekBarCtrlVR>();
		overlayVR.seekBar = seekBar;
		seekBar.m_srcVideo = video;
		seekBar.seekSlider = SliderNode("SeekSliderVR", seekBarObject);
		seekBar.previewSlider = SliderNode("PreviewSliderVR", seekBarObject);
		// The preview slider's handle is a child node with its own Image.
		seekBar.previewSlider.handleRect = Node("PreviewHandleVR", seekBar.previewSlider.gameObject).GetComponent<RectTransform>();
		seekBar.previewSlider.handleRect.gameObject.AddComponent<Image>();
		seekBar.previewTime = Node<Text>("PreviewTimeVR", seekBarObject);
		overlayVR.currentTitle = Node<Text>("TitleVR", controls);
		overlayVR.currentTime = Node<Text>("TimeVR", controls);
		overlayVR.durationTime = Node<Text>("DurationVR", controls);
		overlayVR.nextProgress = SliderNode("NextProgressVR", controls);
		var actions = Node("Actions", uiVR);
		// The action panel starts hidden the same way and at the same distance.
		overlayVR.actionCanvas = Hidden(actions);
		actions.AddComponent<SphereTransform>().distance = 250;
		actions.transform.localPosition = new Vector3(0, 0, 250);
		GazeButton("ShowControlsVR", actions).onClick.AddListener(overlayVR.ShowActionButtonClick);
		var backVR = GazeButton("BackVR", actions);
		backVR.onClick.AddListener(backVR.gameObject.AddComponent<PlayerBackButton>().OnClick);
		var homeVR = GazeButton("HomeVR", actions);
		homeVR.onClick.AddListener(homeVR.gameObject.AddComponent<PlayerHomeButton>().OnClick);

		// The heads-up display: the reticle with its gaze fill, and the loading image.
		var hudObject = Node("HUD", null);
		var hud = hudObject.AddComponent<HUDCanvas>();
		var reticleObject = Node("Reticle", hudObject);
		reticleObject.AddComponent<Image>();
		hud.reticle = reticleObject.AddComponent<PlayerReticle>();
		reticleObject.AddComponent<UIAlwaysOnTop>().onTopMaterial = new Material { name = "onTop" };
		var reticleGaze = Node("ReticleGaze", hudObject);
		reticleGaze.AddComponent<Image>();
		// A chained assignment stores one PlayerReticleGaze both in the HUD and in the reticle.
		hud.reticleGaze = hud.reticle.gaze = reticleGaze.AddComponent<PlayerReticleGaze>();
		hud.loadingImage = Node<Image>("Loading", hudObject).gameObject;

		player.reticle = hud.reticle;
		player.reticleGaze = hud.reticleGaze;
		player.imageLoading = hud.loadingImage;
		// The player gets the same reticle, gaze and loading objects as the HUD, and both
		// overlays, with the 2D one first.
		player.playerUI = new PlayerUI[] { overlay2D, overlayVR };

		// The overlays stay off: the player turns on the one for the VR mode.
		foreach (var root in roots)
			if (root != ui2D && root != uiVR) root.SetActive(true);
	}

	static CanvasGroup Hidden(GameObject panel)
	{
		var group = panel.AddComponent<CanvasGroup>();
		group.alpha = 0;
		group.blocksRaycasts = false;
		return group;
	}

	static Material Lit(string name)
	{
		var material = new Material { name = name };
		// The grey has red 0.5, which Show prints as color=0.50 for each sphere.
		material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1));
		return material;
	}

	MeshFilter Sphere(string name, GameObject parent, Material material, out MeshRenderer renderer)
	{
		// A node with a plain Transform. The MeshFilter is returned, and the renderer goes out
		// through the out argument.
		var go = Node(name, parent, false);
		renderer = go.AddComponent<MeshRenderer>();
		renderer.material = material;
		go.AddComponent<MPMPScaleFlip>().axisMode = MPMPScaleFlip.Axis.X;
		return go.AddComponent<MeshFilter>();
	}

	public void Frame() => Engine.RunFrame();
	/// <summary>
	/// Runs whole frames until the clock passes the given time. At the default 60 frames a second,
	/// Wait(1) is about 60 frames.
	/// </summary>
	public void Wait(float seconds) => Engine.Run(seconds);

	/// <summary>
	/// Holds the button for one frame, in which GetMouseButtonDown is true, then releases it for a
	/// second frame, in which GetMouseButtonUp is true. The engine clears both flags after each
	/// frame.
	/// </summary>
	void Press()
	{
		Input.SetMouseButton(true);
		Frame();
		Input.SetMouseButton(false);
		Frame();
	}

	/// <summary>A tap on the object: it is selected, and gets the click when a pointer can hit it.</summary>
	public void Click(string name)
	{
		var go = objects[name];
		// The selection is set before the click and the press, so both the handlers and any script
		// polling the tap see this object as selected.
		EventSystem.current.currentSelectedGameObject = go;
		// The click is sent at once, outside any frame, and only when Hits passes. A hidden VR
		// button is selected and pressed but gets no click.
		if (EventSystem.Hits(go)) EventSystem.Send<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData()));
		Press();
	}

	/// <summary>A tap where nothing is selected.</summary>
	public void Tap()
	{
		EventSystem.current.currentSelectedGameObject = null;
		Press();
	}

	/// <summary>Press, move by (dx, dy) pixels over ten frames, release.</summary>
	public void Drag(float dx, float dy)
	{
		// Starts at (500, 500) and moves a tenth of the way each frame. For example, dx 100 gives
		// x of 510, 520 and so on up to 600, which is twelve frames in all with the press and the
		// release.
		EventSystem.current.currentSelectedGameObject = null;
		var start = new Vector3(500, 500, 0);
		Input.mousePosition = start;
		Input.SetMouseButton(true);
		Frame();
		for (int i = 1; i <= 10; i++)
		{
			Input.mousePosition = start + new Vector3(dx, dy, 0) * (i / 10f);
			Frame();
		}
		Input.SetMouseButton(false);
		Frame();
	}

	public void Look(float pitch, float yaw)
	{
		// Pitch turns about X and yaw about Y, with no roll; one frame lets the scripts see the
		// new pose.
		GvrViewer.Instance.HeadPose.Orientation = Quaternion.Euler(pitch, yaw, 0);
		Frame();
	}

	/// <summary>The gaze on the object, at a fraction of its width from its left edge; null: on nothing.</summary>
	public void Gaze(string name, float fraction = 0.5f)
	{
		var module = objects["EventSystem"].GetComponent<GazeInputModule>();
		// A null name clears the target but leaves the old gaze point in place.
		module.gazeTarget = name == null ? null : objects[name];
		if (name != null)
		{
			var rect = objects[name].GetComponent<RectTransform>();
			// rect.x is the left edge measured from the pivot. A 400-wide rect with the centre
			// pivot has x of -200, so fraction 0.25 gives local x of -100 before it is moved to
			// world space.
			module.gazePoint = rect.TransformPoint(new Vector3(rect.rect.x + fraction * rect.rect.width, 0, 0));
		}
		Frame();
	}

	/// <summary>The headset's trigger; it selects nothing on the screen.</summary>
	public void Trigger()
	{
		EventSystem.current.currentSelectedGameObject = null;
		GvrViewer.Instance.PullTrigger();
		Frame();
	}

	/// <summary>The device's back key.</summary>
	public void Escape()
	{
		// The key counts as pressed for this one frame only, because the engine clears keys at the
		// end of each frame.
		Input.PressKey(KeyCode.Escape);
		Frame();
	}

	/// <summary>Every object of the scene, indented under its parent, with what it shows.</summary>
	public string Show()
	{
		var text = new StringBuilder();
		// Engine.Roots lists every parentless object the engine holds, in creation order,
		// including any made by the scripts and not only those from Create.
		foreach (var root in Engine.Roots) Describe(root.transform, 0, text);
		return text.ToString();
	}

	static void Describe(Transform t, int depth, StringBuilder text)
	{
		var go = t.gameObject;
		// Two spaces of indent per level. "(off)" follows activeSelf, so a node under an off
		// parent shows no mark of its own.
		text.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " (off)");
		var label = go.GetComponent<Text>();
		if (label != null) text.Append(" text=\"").Append(label.text).Append('"');
		var slider = go.GetComponent<Slider>();
		if (slider != null) text.Append($" slider={slider.value:0.00}");
		var button = go.GetComponent<Button>();
		if (button != null) text.Append(button.interactable ? " button" : " button(not interactable)");
		var group = go.GetComponent<CanvasGroup>();
		if (group != null) text.Append($" alpha={group.alpha:0.00}").Append(group.blocksRaycasts ? "" : " (no raycasts)");
		var image = go.GetComponent<Image>();
		// fill is printed only below 1, so a full image shows no fill.
		if (image != null) text.Append(" image").Append(image.sprite != null ? "=" + image.sprite.name : "").Append(image.fillAmount < 1 ? $" fill={image.fillAmount:0.00}" : "").Append(image.raycastTarget ? "" : " (no raycast)").Append(image.material != null ? " material=" + image.material.name : "");
		var renderer = go.GetComponent<MeshRenderer>();
		if (renderer != null) text.Append($" material={renderer.material.name} texture={(renderer.material.mainTexture != null ? renderer.material.mainTexture.name : "none")} color={renderer.material.GetColor("_Color").r:0.00}");
		var layout = go.GetComponent<LayoutElement>();
		if (layout != null) text.Append($" preferredHeight={layout.preferredHeight:0.##}");
		var camera = go.GetComponent<Camera>();
		if (camera != null) text.Append($" cullingMask={camera.cullingMask} clearFlags={camera.clearFlags}");
		// Rotation and scale appear only when they differ from zero and from (1, 1, 1).
		if (t.localRotation.eulerAngles != Vector3.zero) text.Append(" rotation=").Append(t.localRotation.eulerAngles);
		if (t.localScale != new Vector3(1, 1, 1)) text.Append(" scale=").Append(t.localScale);
		var video = go.GetComponent<MediaPlayerCtrl>();
		// The seek position is divided by 1000, so 12500 prints as "at 12.5s".
		if (video != null) text.Append($" player={video.GetCurrentState()} url=\"{video.m_strFileName}\" at {video.GetSeekPosition() / 1000f:0.0}s");
		text.AppendLine();
		// Children follow depth-first, each one level deeper.
		for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, text);
	}
}
