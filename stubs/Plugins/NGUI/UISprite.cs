// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas.

/// <summary>
/// A widget that shows the sprite named spriteName (no image is drawn).
/// </summary>
public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}
