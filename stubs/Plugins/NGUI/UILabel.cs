// Stand-in for NGUI's UILabel (as changed locally: ProcessText is protected virtual): a widget showing text.
using System.Text.RegularExpressions;

/// <summary>
/// A widget that shows text in a font. Whenever the text, font or line width changes the label sets
/// processedText (what is shown) to the text and calls ProcessText, which takes out NGUI's colour
/// codes ([RRGGBB] and [-]); subclasses may override ProcessText.
/// </summary>
public class UILabel : UIWidget
{
	private static readonly Regex ColorCodes = new Regex(@"\[([0-9A-Fa-f]{6}|-)\]");

	private string mText = string.Empty;
	private UIFont mFont;
	private int mLineWidth;
	private string mProcessedText = string.Empty;

	/// <summary>Whether [RRGGBB] and [-] colour codes are read rather than shown.</summary>
	public bool supportEncoding = true;

	/// <summary>The text as a player sees it.</summary>
	public string processedText
	{
		get { return mProcessedText; }
		protected set { mProcessedText = value; }
	}

	public string text
	{
		get { return mText; }
		set
		{
			string newText = value ?? string.Empty;
			if (newText != mText)
			{
				mText = newText;
				UpdateText();
			}
		}
	}

	public UIFont font
	{
		get { return mFont; }
		set
		{
			mFont = value;
			UpdateText();
		}
	}

	/// <summary>Width in pixels at which the text wraps (0: no wrapping).</summary>
	public int lineWidth
	{
		get { return mLineWidth; }
		set
		{
			mLineWidth = value;
			UpdateText();
		}
	}

	private void UpdateText()
	{
		processedText = mText;
		ProcessText();
	}

	/// <summary>Turns text into processedText.</summary>
	protected virtual void ProcessText()
	{
		if (supportEncoding)
		{
			processedText = ColorCodes.Replace(mText, string.Empty);
		}
	}
}
