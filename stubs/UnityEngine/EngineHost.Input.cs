// Host-facing API of the Unity engine stand-in (not Unity's own): input, GPS and OnGUI buttons, and the physics, animation, audio and visibility steps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The host's input side: key presses, touches, the GPS position and OnGUI button presses, read
	/// by the next frame; and the per-frame work of physics, animation, audio, visibility and input.
	/// </summary>
	public static partial class EngineHost
	{
		static List<KeyCode> PressedOnce = new List<KeyCode>();
		static LocationInfo? Fix;

		/// <summary>Whether the user allows GPS (Input.location.isEnabledByUser); SetLocation turns it on.</summary>
		public static bool LocationEnabled;

		/// <summary>The texts OnGUI showed in the last frame: labels and boxes as is, "[text]" for buttons, "[x] text" / "[ ] text" for toggles.</summary>
		public static IList<string> GuiTexts
		{
			get { return GUI.LastFrameTexts.AsReadOnly(); }
		}

		/// <summary>The key is down and held in the next frame and no longer held in the frame after.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.Down.Add(key);
			Input.Held.Add(key);
			PressedOnce.Add(key);
		}

		/// <summary>Queues one frame in which the finger touches the screen at a position (pixels, origin bottom-left).</summary>
		public static void TouchScreen(TouchPhase phase, Vector2 position)
		{
			Touch touch = new Touch { position = position, phase = phase };
			Input.TouchFrames.Enqueue(new Touch[] { touch });
		}

		/// <summary>Queues a tap: the finger goes down at a position, stays still there for the given seconds (a hold) and lifts.</summary>
		public static void Tap(Vector2 position, float seconds = 0)
		{
			TouchScreen(TouchPhase.Began, position);
			for (int i = 0; i * FrameStep < seconds; i++)
			{
				TouchScreen(TouchPhase.Stationary, position);
			}
			TouchScreen(TouchPhase.Ended, position);
		}

		/// <summary>Queues a swipe over the given number of frames (at least 2): down at one point, moving, up at the other.</summary>
		public static void Swipe(Vector2 from, Vector2 to, int frames = 3)
		{
			TouchScreen(TouchPhase.Began, from);
			for (int i = 1; i < frames - 1; i++)
			{
				float t = (float)i / (frames - 1);
				TouchScreen(TouchPhase.Moved, new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t));
			}
			TouchScreen(TouchPhase.Ended, to);
		}

		/// <summary>Sets the GPS position that Input.location reports, and allows GPS.</summary>
		public static void SetLocation(float latitude, float longitude)
		{
			LocationEnabled = true;
			double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			Fix = new LocationInfo { latitude = latitude, longitude = longitude, timestamp = now };
		}

		/// <summary>In the next frame, an OnGUI button (or toggle) with this text reports a click.</summary>
		public static void PressGuiButton(string text)
		{
			GUI.Pressed.Add(text);
		}

		/// <summary>In the next frame, the OnGUI slider drawn after this label takes the value.</summary>
		public static void SetGuiSlider(string label, float value)
		{
			GUI.SliderValues[label] = value;
		}

		static partial void PhysicsStep()
		{
			Physics.Step();
		}

		static partial void EndOfFrame()
		{
			Animation.AdvanceAll(Time.deltaTime);
			AudioSource.AdvanceAll(FrameStep);
			Renderer.UpdateVisibility();
			Input.Down.Clear();
			foreach (KeyCode key in PressedOnce)
			{
				Input.Held.Remove(key);
			}
			PressedOnce.Clear();
			if (Input.TouchFrames.Count > 0)
			{
				Input.TouchFrames.Dequeue();
			}
			Input.location.Update(Fix);
			GUI.EndFrame();
		}

		static partial void ResetParts()
		{
			PressedOnce.Clear();
			Fix = null;
			LocationEnabled = false;
			Input.Reset();
			Physics.Reset();
			GUI.Reset();
			Screen.Reset();
			AudioListener.volume = 1f;
			RenderSettings.Reset();
			Random.Reset();
		}
	}
}
