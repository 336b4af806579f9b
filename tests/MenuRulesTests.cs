using UnityEngine;
using Xunit;
using static Wiring;

/// <summary>M13, M17, M18: the rules of pop-ups, the loading menu and the small UI parts, on objects built as a scene has them.</summary>
public class MenuRulesTests : EngineTest
{
	static void Click(GameObject go)
	{
		UICamera.Notify(go, "OnClick", null);
		EngineHost.Step();
	}

	static PopupBase BuildPopup(float hideTween)
	{
		PopupBase popup = null;
		EngineHost.Build(() =>
		{
			GameObject go = Obj("Popup", null);
			go.AddComponent<UIPanel>();
			popup = go.AddComponent<PopupBase>();
			if (hideTween > 0)
			{
				go.AddComponent<TweenColor>().duration = hideTween;
			}
			popup.PopupText = Obj("Input", go).AddComponent<UIInput>();
			Button(go, "Proceed", "OK").AddComponent<PopupButton>().EventType = PopupEventType.Proceed;
			Button(go, "Cancel", "CANCEL").AddComponent<PopupButton>().EventType = PopupEventType.Cancel;
		});
		EngineHost.Step();
		popup.Init();
		return popup;
	}

	[Theory]
	[InlineData(0f)]
	[InlineData(0.25f)]
	public void PopupRunsTheClickedButtonsActionOnceItHasHidden(float hideTween)
	{
		PopupBase popup = BuildPopup(hideTween);
		int proceeded = 0, cancelled = 0;
		popup.Show(() => proceeded++, () => cancelled++);
		Click(popup.transform.Find("Proceed").gameObject);
		Assert.True(popup.IsVisible);
		popup.PopupText.text = "RIDER";
		Click(popup.transform.Find("Proceed").gameObject);
		EngineHost.Run(0.5f);
		Assert.False(popup.IsVisible);
		Assert.Equal(1, proceeded);

		popup.Show(() => proceeded++, () => cancelled++);
		Click(popup.transform.Find("Cancel").gameObject);
		EngineHost.Run(0.5f);
		popup.Show(() => proceeded++, () => cancelled++);
		popup.Hide();
		EngineHost.Run(0.5f);
		Assert.Equal(1, proceeded);
		Assert.Equal(1, cancelled);
	}

	[Fact]
	public void LoadingMenuRotatesUppercasedTipsUntilLoadedThenSaysGo()
	{
		LoadingMenu menu = null;
		EngineHost.Build(() =>
		{
			GameObject go = Obj("Loading", null);
			menu = go.AddComponent<LoadingMenu>();
			menu.Messages = new[] { "one", "two", "three" };
			menu.FullyLoadedPanel = Obj("Full", go).AddComponent<UIPanel>();
			menu.NotFullyLoadedPanel = Obj("NotFull", go).AddComponent<UIPanel>();
			menu.MessageLabel = Label(go, "Message", "");
			menu.MessageDuration = new MinMaxValue(1, 1);
		});
		EngineHost.Step();
		menu.Init();
		menu.Show();
		Assert.True(menu.NotFullyLoadedPanel.enabled);
		Assert.False(menu.FullyLoadedPanel.enabled);
		string first = menu.MessageLabel.text;
		Assert.Contains(first, new[] { "ONE...", "TWO...", "THREE..." });
		EngineHost.Run(1.1f);
		Assert.NotEqual(first, menu.MessageLabel.text);
		menu.Hide();
		EngineHost.Run(5);
		Assert.Equal("GO!", menu.MessageLabel.text);
		Assert.False(menu.NotFullyLoadedPanel.gameObject.activeSelf);
	}

	[Fact]
	public void SmallUiPartsActOnClicksDragsAndEnabling()
	{
		GameObject faq = null, content = null, opener = null, toggle = null, forward = null, blinker = null;
		UIPanel arrows = null;
		EngineHost.Build(() =>
		{
			faq = Obj("Faq", null);
			faq.AddComponent<UIPanel>();
			UIDraggablePanel drag = faq.AddComponent<UIDraggablePanel>();
			content = Label(faq, "FaqText", "HOW TO PLAY").gameObject;
			hidePanel hide = faq.AddComponent<hidePanel>();
			hide.showHideObject = content;
			hide.dragPanel = hide.scrolly = drag;
			ShowArrowsOnDrag more = faq.AddComponent<ShowArrowsOnDrag>();
			more.Panel = drag;
			more.ShowMoreArrows = arrows = Obj("Arrows", faq).AddComponent<UIPanel>();

			opener = Button(Obj("Menu", null), "FaqButton", "FAQ");
			UIButtonActivate activate = opener.AddComponent<UIButtonActivate>();
			activate.target = faq;
			activate.hideOnStart = true;
			toggle = Button(opener.transform.parent.gameObject, "Toggle", "MORE");
			ButtonObjectToggle objects = toggle.AddComponent<ButtonObjectToggle>();
			objects.Main = content;
			objects.AdditionalObjects = new[] { opener };

			forward = Obj("Forward", null);
			forward.AddComponent<FoxForwardEvents>().MainTarget = faq;
			forward.GetComponent<FoxForwardEvents>().OnDisableCalls = new[] { new ScriptCallComponent { Method = "hideMyObject" } };

			blinker = Obj("PowerupButton", null);
			blinker.AddComponent<UISprite>();
			powerupButton button = blinker.AddComponent<powerupButton>();
			button.on = Obj("On", blinker);
			button.off = Obj("Off", blinker);
		});
		EngineHost.Step();
		Assert.False(faq.activeSelf);
		Click(opener);
		Assert.True(faq.activeSelf);
		Assert.True(content.activeSelf);

		faq.SendMessage("OnDrag");
		Assert.False(arrows.enabled);
		faq.GetComponent<UIDraggablePanel>().Drag(new Vector2(-50, 0));
		faq.GetComponent<UIDraggablePanel>().Press(false);
		EngineHost.Run(4.1f);
		Assert.True(arrows.enabled);

		Click(toggle);
		Assert.False(content.activeSelf);
		Assert.False(opener.activeSelf);
		faq.SendMessage("refreshHeight");
		Assert.True(content.activeSelf);
		forward.SetActive(false);
		Assert.False(content.activeSelf);

		blinker.SendMessage("blink");
		Assert.True(blinker.transform.Find("On").gameObject.activeSelf);
		Assert.Equal(0.2f, blinker.GetComponent<UISprite>().alpha, 3);
		EngineHost.Run(5.1f);
		Assert.False(blinker.transform.Find("On").gameObject.activeSelf);
		Assert.True(blinker.transform.Find("Off").gameObject.activeSelf);
	}
}
