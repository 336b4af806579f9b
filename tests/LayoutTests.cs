using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Wiring;

/// <summary>B4, B6: the layout helpers adapt the UI to the screen, and the visual helpers change their placeholders.</summary>
public class LayoutTests : EngineTest
{
	static DeviceResolutionComponent Device(string name, int width, int height, float hud, float menu)
	{
		return new DeviceResolutionComponent { Name = name, Width = width, Height = height, HUDMultiplier = hud, MenuMultiplier = menu };
	}

	/// <summary>A UI root scaled by ScaleGUI, with a clipped scroll panel, a comic page, a label, a stretched bar and a reset anchor.</summary>
	static UIRoot BuildUI(out GameObject bar)
	{
		UIRoot root = null;
		GameObject stretched = null;
		EngineHost.Build(() =>
		{
			GameObject go = Obj("UIRoot", null);
			root = go.AddComponent<UIRoot>();
			ScaleGUI scale = go.AddComponent<ScaleGUI>();
			scale.MenuRoot = scale.HUDRoot = root;
			scale.Settings = new DeviceSettings
			{
				DefaultDevice = Device("Default", 480, 320, 1, 1),
				DeviceResolutions = new List<DeviceResolutionComponent> { Device("Phone", 800, 480, 1.5f, 2), Device("Tablet", 1024, 768, 1, 1.5f) },
			};
			GameObject scroll = Obj("Scroll", go);
			setRootRes res = scroll.AddComponent<setRootRes>();
			res.myUIRoot = root;
			res.panel = scroll.AddComponent<UIPanel>();

			UIFactors factors = go.AddComponent<UIFactors>();
			factors.TopLeft = Obj("TopLeft", go, new Vector3(-400, 240, 0)).transform;
			factors.BottomRight = Obj("BottomRight", go, new Vector3(400, -240, 0)).transform;
			factors.Default = new Vector2(800, 480);
			stretched = Obj("Bar", go);
			AnchoredComponent anchored = stretched.AddComponent<AnchoredComponent>();
			anchored.Left = Obj("Left", go, new Vector3(-100, 0, 0)).transform;
			anchored.Right = Obj("Right", go, new Vector3(150, 0, 0)).transform;
			anchored.MultiplyBy = AnchoredComponent.StretchMultiplicationMode.ActualPixelSize;
			anchored.UpdateLocalPosition = false;
		});
		bar = stretched;
		return root;
	}

	[Fact]
	public void LayoutHelpersAdaptTheUIToTheScreen()
	{
		GameObject bar;
		UIRoot root = BuildUI(out bar);
		Assert.Equal(960, root.manualHeight);
		Assert.Equal(new Vector4(0, 0, 700, 960 * 0.65f), GameObject.Find("Scroll").GetComponent<UIPanel>().clipRange);

		GameObject page = null, caption = null;
		UILabel label = null;
		UIAnchor anchor = null;
		ResetAnchors reset = null;
		EngineHost.Build(() =>
		{
			page = Obj("ComicPage", root.gameObject);
			ComicPosition comic = page.AddComponent<ComicPosition>();
			comic.ObjectToMove = page.transform;
			comic.UIRoot = root;
			caption = Obj("Caption", root.gameObject);
			caption.transform.localScale = new Vector3(300, 1, 1);
			label = Label(caption, "CaptionLabel", "THE CITY IS CLOSING IN");
			DynamicLineWidth width = label.gameObject.AddComponent<DynamicLineWidth>();
			width.Target = caption;
			width.Label = label;
			anchor = Obj("Anchor", root.gameObject).AddComponent<UIAnchor>();
			anchor.relativeOffset = new Vector2(0.1f, 0.2f);
			reset = anchor.gameObject.AddComponent<ResetAnchors>();
			reset.Anchors = new[] { anchor };
		});
		Assert.Equal(270, label.lineWidth);
		EngineHost.Run(1.1f);
		Assert.Equal(480f, page.transform.localPosition.y);
		Assert.Equal(250f, bar.transform.localScale.x, 3);

		anchor.relativeOffset = new Vector2(0.5f, 0.5f);
		reset.InitializeGame();
		Assert.Equal(new Vector2(0.1f, 0.2f), anchor.relativeOffset);
	}

	[Fact]
	public void ScaleGUIFallsBackToTheNearestAspectRatio()
	{
		Screen.width = 1280;
		Screen.height = 960;
		GameObject bar;
		Assert.Equal(1152, BuildUI(out bar).manualHeight);
	}

	/// <summary>A placeholder object with a renderer and its own material.</summary>
	static GameObject Visual(string name)
	{
		GameObject go = Obj(name, null);
		go.AddComponent<Renderer>().sharedMaterial = new Material();
		return go;
	}

	[Fact]
	public void VisualHelpersChangeTheirPlaceholdersOnceSeen()
	{
		GameObject billboard = null, scrolling = null, tiled = null, volume = null, skybox = null, sign = null;
		Camera culled = null;
		WidgetAlpha fade = null;
		EngineHost.Build(() =>
		{
			GameObject camera = Obj("MainCamera", null, new Vector3(0, 0, -10));
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			sign = Obj("Sign", null, new Vector3(5, 0, 0));
			billboard = Visual("SignFace");
			billboard.transform.parent = sign.transform;
			billboard.AddComponent<CameraFacing>();
			scrolling = Visual("Conveyor");
			scrolling.AddComponent<ScrollingUVs>().uvAnimationRate = new Vector2(0.5f, 0);
			tiled = Visual("Flames");
			tiled.AddComponent(typeof(GameManager).Assembly.GetType("DesignPatterns.Observer.AnimateTiledTexture"));
			volume = Visual("Smoke");
			volume.transform.localScale = new Vector3(1, 4, 1);
			volume.AddComponent<VolumeScale>();
			SetCullingDistances culling = Obj("CullingCameras", null).AddComponent<SetCullingDistances>();
			culling.Mode = SetCullingDistances.CullingScriptMode.Direct;
			culling.Settings.Add(new LayerCullSetting { Layer = 1 << 12, CullDistance = 150 });
			culled = Obj("FarCamera", culling.gameObject).AddComponent<Camera>();
			culling.gameObject.AddComponent<BatchingManager>().BatchingRoots = new List<GameObject> { sign };
			skybox = Obj("SkyboxCamera", null);
			skybox.AddComponent<UpdateSkyboxCam>().Offset = new Vector3(0, 90, 0);
			fade = Obj("Fade", null).AddComponent<WidgetAlpha>();
			fade.gameObject.AddComponent<UISprite>();
			fade.alpha = 0.4f;
			fade.alphaOnDisable = 0;
		});
		EngineHost.Step();
		foreach (GameObject seen in new[] { billboard, scrolling, tiled, volume })
		{
			seen.SendMessage("OnBecameVisible");
		}
		EngineHost.Run(1);

		Assert.Equal(Vector3.back, sign.transform.forward, new VectorComparer());
		Assert.Equal(0.5f, scrolling.renderer.sharedMaterial.GetTextureOffset("_MainTex").x, 1);
		Assert.Equal(new Vector2(0.5f, 0.5f), tiled.renderer.sharedMaterial.GetTextureScale("_MainTex"));
		Assert.True(volume.transform.localScale.y > 3 && volume.transform.localScale.y < 4);
		Assert.Equal(150, culled.layerCullDistances[12]);
		Assert.Equal(0.4f, fade.widget.alpha, 3);
		fade.enabled = false;
		Assert.Equal(0f, fade.widget.alpha, 3);

		skybox.GetComponent<UpdateSkyboxCam>().ImmediateUpdate(sign.transform);
		Assert.Equal(180f + 90f, skybox.transform.eulerAngles.y, 1);
		Assert.Equal(0.05f, skybox.transform.position.x, 3);
	}

	class VectorComparer : IEqualityComparer<Vector3>
	{
		public bool Equals(Vector3 a, Vector3 b)
		{
			return Vector3.Distance(a, b) < 0.01f;
		}

		public int GetHashCode(Vector3 v)
		{
			return 0;
		}
	}
}
