// The host program: starts the game at its loader scene and plays it from typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads level 0 and runs frames, taking one command a line from standard input or a file.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Start(args.Length > 1 ? args[1] : null);
		string line;
		while (!Commands.Finished && (line = input.ReadLine()) != null)
		{
			Commands.Execute(line);
		}
		return 0;
	}

	/// <summary>Takes the device's screen, registers the scenes, loads the loader scene (or the named one, such as a developer tool's) and runs its first frame.</summary>
	public static void Start(string level = null)
	{
		Commands.Finished = false;
		UseScreen(Environment.GetEnvironmentVariable("GAME_SCREEN"));
		Commands.OtherWorkers = Commands.BusyWorkers();
		Scenes.Register();
		if (level == null)
		{
			Application.LoadLevel(0);
		}
		else
		{
			Application.LoadLevel(level);
		}
		EngineHost.Step();
	}

	/// <summary>The device's screen from GAME_SCREEN, WIDTHxHEIGHT@DPI (such as 1024x768@132); unset, the engine's 800x480@240 stays.</summary>
	static void UseScreen(string setting)
	{
		if (string.IsNullOrEmpty(setting))
		{
			return;
		}
		string[] parts = setting.Split('x', '@');
		Screen.width = int.Parse(parts[0], CultureInfo.InvariantCulture);
		Screen.height = int.Parse(parts[1], CultureInfo.InvariantCulture);
		Screen.dpi = float.Parse(parts[2], CultureInfo.InvariantCulture);
	}
}

/// <summary>
/// The player's commands: time passing, clicks, keys, touches, sliders, text, OnGUI buttons, GPS,
/// network, and the screen print.
/// </summary>
public static class Commands
{
	/// <summary>Frames run after each command so the game reacts to it (a third of a second: menus animate in 0.25 s).</summary>
	public const int ReactionFrames = 10;

	/// <summary>Set by quit, or once the game has called Application.Quit.</summary>
	public static bool Finished
	{
		get { return quit || EngineHost.QuitRequested; }
		set { quit = value; }
	}

	static bool quit;

	/// <summary>Runs one command line; unknown commands and missing objects are reported, not thrown.</summary>
	public static void Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return;
		}
		Console.WriteLine("> " + line);
		OtherWorkers = Math.Min(OtherWorkers, BusyWorkers());
		string[] words = line.Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0].ToLowerInvariant())
		{
			case "wait":
				EngineHost.Run(Number(rest));
				return;
			case "click":
				// NGUI's raycast reaches only enabled colliders.
				GameObject go = FindActive(rest);
				if (go != null && (go.collider == null || !go.collider.enabled))
				{
					Console.WriteLine(rest + " takes no touch: it has no enabled collider");
				}
				else if (go != null)
				{
					UICamera.Notify(go, "OnClick", null);
				}
				break;
			case "key":
				foreach (string key in rest.Split('+'))
				{
					EngineHost.PressKey((KeyCode) Enum.Parse(typeof(KeyCode), key, true));
				}
				break;
			case "swipe":
				Swipe(rest.ToLowerInvariant());
				break;
			case "tap":
			case "hold":
				string[] xy = rest.Split(' ');
				float held = xy.Length > 2 ? Number(xy[2]) : 0;
				EngineHost.Tap(new Vector2(Number(xy[0]), Number(xy[1])), held);
				EngineHost.Run(held);
				break;
			case "slide":
				SetSlider(rest);
				break;
			case "type":
				SetText(rest);
				break;
			case "gui":
				EngineHost.PressGuiButton(rest);
				break;
			case "hover":
				Hover(rest);
				break;
			case "drag":
				Drag(rest);
				break;
			case "gps":
				string[] position = rest.Split(' ');
				EngineHost.SetLocation(Number(position[0]), Number(position[1]));
				break;
			case "offline":
				EngineHost.SetReachability(NetworkReachability.NotReachable);
				break;
			case "online":
				EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
				break;
			case "screen":
				Console.Write(Screen());
				return;
			case "quit":
				// Closing the app once the game's pending saves have landed: the scripts get OnApplicationQuit.
				LandSaves();
				Application.Quit();
				quit = true;
				return;
			default:
				Console.WriteLine("Unknown command: " + words[0]);
				return;
		}
		for (int i = 0; i < ReactionFrames && !EngineHost.QuitRequested; i++)
		{
			EngineHost.Step();
		}
	}

	/// <summary>The fewest worker threads seen busy since the game started, at its start and before each command (a test runner's): not the game's.</summary>
	internal static int OtherWorkers;

	/// <summary>
	/// Gives the worker threads that encrypt saves real time (5 s at most), stepping frames while
	/// ThreadedDataHandler holds a save they handed it, until neither has had work for 0.2 s (a save
	/// handed to the pool may not have started yet).
	/// </summary>
	static void LandSaves()
	{
		PropertyInfo queue = typeof(ThreadedDataHandler).GetProperty("SaveQueue", BindingFlags.NonPublic | BindingFlags.Static);
		for (int i = 0, quiet = 0; i < 500 && quiet < 20 && !EngineHost.QuitRequested; i++)
		{
			Thread.Sleep(10);
			bool saving = ((ICollection) queue.GetValue(null, null) ?? new object[0]).Count > 0;
			if (saving)
			{
				EngineHost.Step();
			}
			quiet = saving || BusyWorkers() > OtherWorkers ? 0 : quiet + 1;
		}
	}

	internal static int BusyWorkers()
	{
		int free, max, io;
		ThreadPool.GetAvailableThreads(out free, out io);
		ThreadPool.GetMaxThreads(out max, out io);
		return max - free;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>The active object of that name; one with an enabled collider (a button) is preferred.</summary>
	public static GameObject FindActive(string name)
	{
		GameObject found = null;
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
		{
			GameObject go = t.gameObject;
			if (go.name != name || !go.activeInHierarchy)
			{
				continue;
			}
			if (go.collider != null && go.collider.enabled)
			{
				return go;
			}
			found = found ?? go;
		}
		if (found == null)
		{
			Console.WriteLine("No active object named " + name);
		}
		return found;
	}

	/// <summary>A swipe across the middle of the screen in a few frames: over a third of its smaller side, or the given share of its width or height.</summary>
	static void Swipe(string rest)
	{
		string[] words = rest.Split(' ');
		Vector2 size = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		float third = Mathf.Min(UnityEngine.Screen.width, UnityEngine.Screen.height) / 3f;
		Vector2 length = words.Length > 1 ? size * Number(words[1]) : new Vector2(third, third);
		Vector2 delta;
		switch (words[0])
		{
			case "left": delta = new Vector2(-length.x, 0); break;
			case "right": delta = new Vector2(length.x, 0); break;
			case "up": delta = new Vector2(0, length.y); break;
			case "down": delta = new Vector2(0, -length.y); break;
			default: Console.WriteLine("Swipe left, right, up or down"); return;
		}
		EngineHost.Swipe((size - delta) * 0.5f, (size + delta) * 0.5f, 4);
	}

	static GameObject hovered;

	/// <summary>The mouse rests on NAME (or leaves, with no name): NGUI tells the objects their tooltip shows or goes.</summary>
	static void Hover(string name)
	{
		if (hovered != null)
		{
			UICamera.Notify(hovered, "OnTooltip", false);
		}
		hovered = name.Length > 0 ? FindActive(name) : null;
		if (hovered != null)
		{
			UICamera.Notify(hovered, "OnTooltip", true);
		}
	}

	/// <summary>A finger drags NAME by DX DY and lifts: NGUI sends OnDrag to it and scrolls the draggable panel it sits in.</summary>
	static void Drag(string rest)
	{
		string[] parts = rest.Split(' ');
		GameObject go = FindActive(parts[0]);
		if (go == null)
		{
			return;
		}
		Vector2 delta = new Vector2(Number(parts[1]), Number(parts[2]));
		UIDraggablePanel panel = null;
		for (Transform t = go.transform; t != null && panel == null; t = t.parent)
		{
			panel = t.GetComponent<UIDraggablePanel>();
		}
		UICamera.Notify(go, "OnDrag", delta);
		if (panel != null)
		{
			panel.Drag(delta);
			panel.Press(false);
		}
	}

	/// <summary>An NGUI slider by its object's name (value 0..1), else an OnGUI slider by the label drawn before it (a value in its range).</summary>
	static void SetSlider(string rest)
	{
		int space = rest.LastIndexOf(' ');
		string name = rest.Substring(0, Math.Max(space, 0));
		UISlider slider = Object.FindObjectsOfType(typeof(UISlider)).Cast<UISlider>().FirstOrDefault(s => s.name == name && s.gameObject.activeInHierarchy);
		if (slider != null)
		{
			slider.sliderValue = Number(rest.Substring(space + 1));
		}
		else if (space > 0 && EngineHost.GuiTexts.Contains(name))
		{
			EngineHost.SetGuiSlider(name, Number(rest.Substring(space + 1)));
		}
		else
		{
			Console.WriteLine("No slider: " + rest);
		}
	}

	static void SetText(string rest)
	{
		string[] parts = rest.Split(new[] { ' ' }, 2);
		GameObject go = FindActive(parts[0]);
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null)
		{
			Console.WriteLine("No text input: " + parts[0]);
			return;
		}
		input.text = parts.Length > 1 ? parts[1] : string.Empty;
	}

	/// <summary>What a player sees: the current menu, the visible labels, the OnGUI texts and the floating HUD texts.</summary>
	public static string Screen()
	{
		System.Text.StringBuilder screen = new System.Text.StringBuilder();
		MenuBase menu = MenuManager.CurrentMenu;
		screen.AppendLine("== screen: " + (menu ? menu.Type + " (" + menu.name + ")" : "no menu"));
		if (GameManager.State != GameState.Idle && PathFinder.Current)
		{
			screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "  vehicle: lane {0} of {1}, speed {2:0.0}, {3}, {4}",
				PathFinder.Current.CurrentLaneIndex, PathFinder.Current.CurrentLaneCount, Player.Current.CurrentSpeed, Player.Current.State, GameManager.State));
		}
		foreach (UILabel label in Visible<UILabel>())
		{
			string name = label.name == "Label" ? label.transform.parent.name : label.name;
			screen.AppendLine("  " + name + ": " + label.text.Replace("\n", " | "));
		}
		foreach (string text in EngineHost.GuiTexts)
		{
			screen.AppendLine("  gui: " + text);
		}
		foreach (HUDText hud in Visible<HUDText>())
		{
			foreach (HUDText.Entry entry in hud.entries)
			{
				screen.AppendLine("  hud " + hud.name + ": " + entry.text.Replace("\n", " "));
			}
		}
		return screen.ToString();
	}

	static IEnumerable<T> Visible<T>() where T : Behaviour
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>()
			.Where(c => c.enabled && c.gameObject.activeInHierarchy && (!(c is UIWidget) || ((UIWidget) (Behaviour) c).isVisible));
	}
}
