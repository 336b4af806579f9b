/*
 * On Start, overwrites mSpriteName with a fixed name and shows that sprite.
 */
using UnityEngine;

public class powerUpCatched : MonoBehaviour
{
	public string mSpriteName;
	public UISprite sprite;

	private void Start()
	{
		mSpriteName = "puMagnet";
		sprite.spriteName = mSpriteName;
	}
}
