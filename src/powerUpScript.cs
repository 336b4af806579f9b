/*
 * Fills the name and description labels for the chosen power-up; each private handler writes fixed
 * text. Some handlers also instantiate a power-up prefab under a selection slot.
 * invincibilityClear hides the first slot and leaves both labels on the invincibility text.
 */
using UnityEngine;

public class powerUpScript : MonoBehaviour
{
	public UILabel powerUpName, powerUpDesc;

	public GameObject powerUpNameText, powerUpDescText;

	public GameObject resurrection, invincibility, shield, boost, magnet;

	public GameObject selection1, selection2, selection3;

	private void invincibilitySelected()
	{
		// AddChild instantiates a new copy under the slot on every call, so repeated selection
		// adds more copies. The slot is shown again after invincibilityClear hid it.
		NGUITools.SetActive(this.selection1, true);
		NGUITools.AddChild(this.selection1, this.invincibility);
		this.powerUpName.text = "INVINCIBILITY";
		this.powerUpDesc.text = "BLA BLA BLA";
	}

	private void invincibilityClear()
	{
		NGUITools.SetActive(this.selection1, false);
		this.powerUpName.text = "INVINCIBILITY";
		this.powerUpDesc.text = "BLA BLA BLA";
	}

	private void boostSelected()
	{
		// Only the labels change here; no prefab is added for this choice.
		this.powerUpName.text = "POWER BOOST";
		this.powerUpDesc.text = "START WITH LESS POWER CELLS TO\nCOLLECT FOR YOUR ESCAPE";
	}

	private void shieldSelected()
	{
		this.powerUpName.text = "SAFETY SHIELD";
		this.powerUpDesc.text = "AVOID DETECTION BY THE MOB\nWHEN YOUR SPEED DROPS";
	}

	private void magnetSelected()
	{
		// Adds the magnet under selection2 without activating the slot, unlike the invincibility
		// handler.
		NGUITools.AddChild(this.selection2, this.magnet);
		this.powerUpName.text = "POWER MAGNET";
		this.powerUpDesc.text = "ATTRACT ALL NEARBY POWER\nCELLS FOR 20 SECONDS";
	}

	private void resurrectionSelected()
	{
		// Each call adds another copy under selection3.
		NGUITools.AddChild(this.selection3, this.resurrection);
		this.powerUpName.text = "RESURRECTION";
		this.powerUpDesc.text = "RESPAWN ONCE IMMEDIATELTY\nAFTER DEATH";
	}
}
