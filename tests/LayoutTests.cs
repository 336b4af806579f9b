using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>B4, B6: the layout helpers adapt the host's UI to the device's screen, and the visual helpers change the track's placeholders once seen.</summary>
public class LayoutTests : EngineTest
{
	/// <summary>Starts the host on a device with that screen (GAME_SCREEN; null: the stand-in's 800x480 phone) and returns the loader's art switch.</summary>
	static ResolutionSwitchController StartOn(string screen)
	{
		Environment.SetEnvironmentVariable("GAME_SCREEN", screen);
		Program.Start();
		Environment.SetEnvironmentVariable("GAME_SCREEN", null);
		return (ResolutionSwitchController) Object.FindObjectOfType(typeof(ResolutionSwitchController));
	}

	static void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			Commands.Execute(line);
		}
	}

	static Transform UI(string path)
	{
		return GameObject.Find("UIRoot").transform.Find(path);
	}

	[Fact]
	public void LayoutHelpersAdaptTheUIToThePhoneScreen()
	{
		ResolutionSwitchController art = StartOn(null);
		Assert.Equal("StandardHD", art.ReferenceAtlasStandard.replacement.name);
		Assert.Equal("BlackBoxxHD", art.ReferenceFontBlackBoxx.replacement.name);
		Play("wait 7");
		Assert.Equal(960, GameObject.Find("UIRoot").GetComponent<UIRoot>().manualHeight);
		Assert.Equal(new Vector4(0, 0, 700, 960 * 0.65f), UI("MenuManager/Badges/BadgesTarget").GetComponent<UIPanel>().clipRange);

		// The HUD's slide-out animation would leave its pause button anchor moved: the next game puts it back.
		UIAnchor pause = UI("MenuManager/HUD/PauseButton").GetComponent<UIAnchor>();
		pause.relativeOffset = new Vector2(0.42f, 1);
		Play("click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton", "wait 1");
		Assert.Equal(480f, UI("MenuManager/Comics/ComicPages").localPosition.y);
		Assert.Equal(1600f, UI("MenuManager/Comics/ComicPages/ComicCaptionBar").localScale.x, 3);
		Assert.Equal(1440, UI("MenuManager/Comics/ComicPages/ComicPage1").GetComponent<UILabel>().lineWidth);
		Play("click SkipIntro", "wait 4");
		Assert.Equal(new Vector2(0.42f, 0.42f), pause.relativeOffset);
	}

	[Fact]
	public void ATabletScreenTakesTheSHDArtAndTheNearestDevicesHeight()
	{
		ResolutionSwitchController art = StartOn("2048x1536@264");
		Assert.Equal("MiscSHD", art.ReferenceAtlasMisc.replacement.name);
		Assert.Equal("Roboto130SHD", art.ReferenceFontRoboto130.replacement.name);
		Play("wait 7");
		// No device entry is 2048x1536: the 1024x768 tablet's has its ratio.
		Assert.Equal(1152, GameObject.Find("UIRoot").GetComponent<UIRoot>().manualHeight);
	}

	[Fact]
	public void VisualHelpersChangeTheirPlaceholdersOnceSeen()
	{
		StartOn(null);
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton", "wait 1", "click SkipIntro");
		StepUntil(() => GameObject.Find("Building") != null);
		Transform building = GameObject.Find("Building").transform;
		EngineHost.Step();
		Assert.Equal(0.01f, building.localScale.y);
		Play("wait 4");
		Assert.InRange(building.localScale.y, 11.9f, 12);

		Transform camera = Camera.main.transform;
		Assert.True(Vector3.Distance(-camera.forward, GameObject.Find("Billboard").transform.forward) < 0.01f);
		Assert.True(GameObject.Find("PadArrows").renderer.sharedMaterial.GetTextureOffset("_MainTex").x > 1);
		Material field = GameObject.Find("BarrierField").renderer.sharedMaterial;
		Assert.Equal(new Vector2(0.5f, 0.5f), field.GetTextureScale("_MainTex"));
		Vector2 frame = field.GetTextureOffset("_MainTex");
		Play("wait 0.2");
		Assert.NotEqual(frame, field.GetTextureOffset("_MainTex"));
		Assert.Equal(150, Camera.main.layerCullDistances[Scenes.AreaLayer]);

		Transform skybox = GameObject.Find("SkyboxCamera").transform;
		Assert.Equal(camera.eulerAngles.x, skybox.eulerAngles.x, 0.5);
		Assert.Equal(camera.position.z * 0.01f, skybox.position.z, 0.05);
	}
}
