// Stand-in for the HUD Text add-on of NGUI: floating texts (scores, captions) shown for a while.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shows each added text (a number shows with its sign, rounded) for stayDuration seconds of real
/// time and then while it fades out; entries lists the texts shown now, oldest first.
/// </summary>
public class HUDText : MonoBehaviour
{
	/// <summary>Seconds a text stays on after its stay time while it moves up and fades out.</summary>
	public const float FadeDuration = 1f;

	/// <summary>One shown text.</summary>
	public class Entry
	{
		public string text;
		public float expires;
	}

	public readonly List<Entry> entries = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration)
	{
		string text;
		if (obj is float || obj is int || obj is double)
		{
			float value = System.Convert.ToSingle(obj, CultureInfo.InvariantCulture);
			int rounded = Mathf.RoundToInt(value);
			text = (rounded > 0 ? "+" : string.Empty) + rounded.ToString(CultureInfo.InvariantCulture);
		}
		else
		{
			text = obj != null ? obj.ToString() : string.Empty;
		}

		Entry entry = new Entry();
		entry.text = text;
		entry.expires = Time.realtimeSinceStartup + stayDuration + FadeDuration;
		entries.Add(entry);
	}

	private void Update()
	{
		float now = Time.realtimeSinceStartup;
		entries.RemoveAll(e => e.expires <= now);
	}
}
