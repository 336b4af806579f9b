/*
 * Swaps between the on and off objects. blink dims this sprite, shows on and hides off, and five
 * seconds later disableButton swaps them back. Enabling the button hides on.
 */
using UnityEngine;

public class powerupButton : MonoBehaviour
{
	public GameObject on, off;

	private void OnEnable()
	{
		this.on.active = false;
	}

	private void blink()
	{
		UISprite sprite = base.GetComponent<UISprite>();
		sprite.alpha = 0.2f;
		this.on.active = true;
		this.off.active = false;
		base.Invoke("disableButton", 5f);
	}

	private void disableButton()
	{
		this.on.active = false;
		this.off.active = true;
	}
}
