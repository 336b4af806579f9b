// The host's scene builders, part three: the UI's layout for the screen (HD/SHD art, scaling, anchors) and the world's visual helpers.
using System.Collections.Generic;
using UnityEngine;
using static Wiring;

public static partial class Scenes
{
	static readonly string[] AtlasNames = { "Standard", "Overlays", "Misc" };
	static readonly string[] FontNames = { "Roboto130", "Roboto64", "Roboto50", "RobotoBold74", "RobotoBold48", "Digital80", "BlackDirty", "BlackBoxx" };

	/// <summary>The NGUI reference atlases and fonts the widgets use (AtlasNames, FontNames order).</summary>
	static UIAtlas[] ReferenceAtlases;
	static UIFont[] ReferenceFonts;

	/// <summary>
	/// The game's GUI art as blank placeholder assets: the reference atlases and fonts, and each atlas
	/// and font prefab in HD and SHD under Resources/GUI/{HD|SHD}/{atlas|fonts}/NAME{HD|SHD}.
	/// </summary>
	static void RegisterArt()
	{
		ReferenceAtlases = new UIAtlas[AtlasNames.Length];
		ReferenceFonts = new UIFont[FontNames.Length];
		for (int i = 0; i < AtlasNames.Length; i++)
		{
			ReferenceAtlases[i] = Asset<UIAtlas>(AtlasNames[i]);
		}
		for (int i = 0; i < FontNames.Length; i++)
		{
			ReferenceFonts[i] = Asset<UIFont>(FontNames[i]);
		}
		foreach (string size in new[] { "HD", "SHD" })
		{
			foreach (string atlas in AtlasNames)
			{
				EngineHost.RegisterAsset("GUI/" + size + "/atlas/" + atlas + size, Asset<UIAtlas>(atlas + size).gameObject);
			}
			foreach (string font in FontNames)
			{
				EngineHost.RegisterAsset("GUI/" + size + "/fonts/" + font + size, Asset<UIFont>(font + size).gameObject);
			}
		}
	}

	/// <summary>A blank prefab asset: an inactive object outside the scenes, kept across level loads.</summary>
	static T Asset<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.active = false;
		Object.DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}

	/// <summary>The loader's ResolutionSwitchController: the reference art and the names of its HD and SHD assets.</summary>
	static void ResolutionSwitch(GameObject loader)
	{
		ResolutionSwitchController art = loader.AddComponent<ResolutionSwitchController>();
		art.ReferenceAtlasStandard = ReferenceAtlases[0];
		art.ReferenceAtlasOverlays = ReferenceAtlases[1];
		art.ReferenceAtlasMisc = ReferenceAtlases[2];
		art.HDAtlasStandard = "StandardHD";
		art.SHDAtlasStandard = "StandardSHD";
		art.HDAtlasOverlays = "OverlaysHD";
		art.SHDAtlasOverlays = "OverlaysSHD";
		art.HDAtlasMisc = "MiscHD";
		art.SHDAtlasMisc = "MiscSHD";
		art.ReferenceFontRoboto130 = ReferenceFonts[0];
		art.ReferenceFontRoboto64 = ReferenceFonts[1];
		art.ReferenceFontRoboto50 = ReferenceFonts[2];
		art.ReferenceFontRobotoBold74 = ReferenceFonts[3];
		art.ReferenceFontRobotoBold48 = ReferenceFonts[4];
		art.ReferenceFontDigital80 = ReferenceFonts[5];
		art.ReferenceFontBlackDirty = ReferenceFonts[6];
		art.ReferenceFontBlackBoxx = ReferenceFonts[7];
		art.roboto130HD = "Roboto130HD";
		art.roboto130SHD = "Roboto130SHD";
		art.roboto64HD = "Roboto64HD";
		art.roboto64SHD = "Roboto64SHD";
		art.roboto50HD = "Roboto50HD";
		art.roboto50SHD = "Roboto50SHD";
		art.robotoBold74HD = "RobotoBold74HD";
		art.robotoBold74SHD = "RobotoBold74SHD";
		art.robotoBold48HD = "RobotoBold48HD";
		art.robotoBold48SHD = "RobotoBold48SHD";
		art.digital80HD = "Digital80HD";
		art.digital80SHD = "Digital80SHD";
		art.blackDirtyHD = "BlackDirtyHD";
		art.blackDirtySHD = "BlackDirtySHD";
		art.blackBoxxHD = "BlackBoxxHD";
		art.blackBoxxSHD = "BlackBoxxSHD";
	}

	/// <summary>
	/// The game UI's layout helpers: ScaleGUI sizes the root for the device, UIFactors measures the
	/// screen between two corner anchors, the badge list's clip follows the root height, the comic page
	/// moves to the top with a caption bar stretched across the screen and its caption wrapped to the
	/// bar, the UI camera sees the UI only, and the HUD's pause button anchor is put back at each game.
	/// </summary>
	static void Layout(GameObject root)
	{
		UIRoot ui = root.GetComponent<UIRoot>();
		ScaleGUI scale = root.AddComponent<ScaleGUI>();
		// The menus and the HUD share the one root.
		scale.HUDRoot = scale.MenuRoot = ui;
		scale.Settings = new DeviceSettings
		{
			DeviceResolutions = new List<DeviceResolutionComponent>
			{
				new DeviceResolutionComponent { Name = "Phone", Width = 800, Height = 480, HUDMultiplier = 2, MenuMultiplier = 2 },
				new DeviceResolutionComponent { Name = "Tablet", Width = 1024, Height = 768, HUDMultiplier = 1.5f, MenuMultiplier = 1.5f },
			},
		};

		UIAnchor topLeft = Obj("TopLeft", root).AddComponent<UIAnchor>();
		topLeft.relativeOffset = new Vector2(-0.5f, 0.5f);
		UIAnchor bottomRight = Obj("BottomRight", root).AddComponent<UIAnchor>();
		bottomRight.relativeOffset = new Vector2(0.5f, -0.5f);
		UIFactors factors = root.AddComponent<UIFactors>();
		factors.TopLeft = topLeft.transform;
		factors.BottomRight = bottomRight.transform;
		// The corners of the phone screen the UI was laid out on: 2 units high, 800/480 of that wide.
		factors.Default = new Vector2(2 * 800 / 480f, 2);

		GameObject badges = root.transform.Find("MenuManager/Badges/BadgesTarget").gameObject;
		setRootRes clip = badges.AddComponent<setRootRes>();
		clip.myUIRoot = ui;
		clip.panel = badges.AddComponent<UIPanel>();

		Transform comics = root.transform.Find("MenuManager/Comics");
		GameObject pages = comics.Find("ComicPages").gameObject;
		ComicPosition position = comics.gameObject.AddComponent<ComicPosition>();
		position.ObjectToMove = pages.transform;
		position.UIRoot = ui;
		GameObject bar = Obj("ComicCaptionBar", pages);
		bar.AddComponent<UISprite>();
		AnchoredComponent stretch = bar.AddComponent<AnchoredComponent>();
		stretch.Left = topLeft.transform;
		stretch.Right = bottomRight.transform;
		DynamicLineWidth wrap = pages.transform.Find("ComicPage1").gameObject.AddComponent<DynamicLineWidth>();
		wrap.Target = bar;
		wrap.Label = wrap.GetComponent<UILabel>();

		// The UI camera draws the UI only: its far plane ends just past the UI, short of the world.
		root.transform.Find("GUICamera").camera.farClipPlane = 2;

		Transform hud = root.transform.Find("MenuManager/HUD");
		UIAnchor pause = hud.Find("PauseButton").gameObject.AddComponent<UIAnchor>();
		pause.relativeOffset = new Vector2(0.42f, 0.42f);
		hud.gameObject.AddComponent<ResetAnchors>().Anchors = new[] { pause };
	}

	/// <summary>
	/// The track's visual helpers: a roadside billboard turned to the camera, arrows scrolling over the
	/// speed pads, a flip-book energy field on the barrier, a building that rises into view, and the
	/// sections' road surfaces combined for static batching.
	/// </summary>
	static void Visuals(GameObject sections)
	{
		Transform street1 = sections.transform.Find("Street1");
		GameObject sign = Obj("Billboard", street1.gameObject, new Vector3(5, 3, 20));
		Visual(sign, "BillboardFace", new Material()).AddComponent<CameraFacing>();

		Material arrows = new Material();
		foreach (SpeedPad pad in street1.GetComponentsInChildren<SpeedPad>())
		{
			Visual(pad.gameObject, "PadArrows", arrows).AddComponent<ScrollingUVs>();
		}

		GameObject door = sections.transform.Find("End/barrierDoor").gameObject;
		Visual(door, "BarrierField", new Material()).AddComponent(typeof(GameManager).Assembly.GetType("DesignPatterns.Observer.AnimateTiledTexture"));

		GameObject building = Visual(sections.transform.Find("Street2").gameObject, "Building", new Material());
		building.transform.localPosition = new Vector3(9, 0, 30);
		building.transform.localScale = new Vector3(4, 12, 4);
		building.AddComponent<VolumeScale>();

		BatchingManager batching = sections.AddComponent<BatchingManager>();
		batching.BatchingRoots = new List<GameObject>();
		foreach (TrackSection section in sections.GetComponentsInChildren<TrackSection>())
		{
			batching.BatchingRoots.Add(section.transform.Find("Ground").gameObject);
		}
	}

	/// <summary>A placeholder drawn part: a child with a renderer of the given shared material.</summary>
	static GameObject Visual(GameObject parent, string name, Material material)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Renderer>().sharedMaterial = material;
		return go;
	}

	/// <summary>
	/// The speed effects before the game camera: a placeholder particle effect for each speed level (the
	/// boost level too, as SpeedEffects looks them up by level index) and additive lights, whose opacity
	/// SpeedEffects sets from the speed.
	/// </summary>
	static void SpeedVisuals(GameCamera camera, SpeedSettings settings)
	{
		GameObject root = Obj("SpeedEffects", camera.CameraTransform.gameObject);
		SpeedEffects effects = root.AddComponent<SpeedEffects>();
		effects.Effects = new SpeedLevelEffect[settings.SpeedLevels.Length];
		for (int i = 0; i < effects.Effects.Length; i++)
		{
			string name = settings.SpeedLevels[i].Name;
			GameObject particles = Obj(name + "Effect", root, new Vector3(0, 0, 3));
			particles.AddComponent<ParticleSystem>();
			effects.Effects[i] = new SpeedLevelEffect { Name = name, Objects = new List<GameObject> { particles } };
		}
		effects.LightsMaterial = new Material();
		effects.LightsMaterial.SetColor("_TintColor", new Color(1, 1, 1, effects.LightEffectRange.MinValue / 255));
		Visual(root, "SpeedLights", effects.LightsMaterial);
	}

	/// <summary>The game camera's per-layer culling: the pick-ups and pads are drawn only within 150 units.</summary>
	static void CullingDistances(GameCamera camera)
	{
		SetCullingDistances culling = camera.gameObject.AddComponent<SetCullingDistances>();
		culling.Mode = SetCullingDistances.CullingScriptMode.Direct;
		culling.Settings.Add(new LayerCullSetting { Layer = 1 << AreaLayer, CullDistance = 150 });
	}
}
