using UnityEngine;
using System.Collections;

/// <summary>
/// Describes a Boost power up, that instantly rewards the player with a certain number of Power cells.
/// </summary>
public class BoostPowerup : PowerupBase 
{
	/// <summary>
	/// Gets or sets the amount of energy to be rewarded.
	/// </summary>
	public int BoostValue = 20;
	/// <summary>
	/// Seconds between displayed increments. 20 cells at 0.06 s take about 1.2 s, after the 0.5 s
	/// delay.
	/// </summary>
	public float AnimationSpeed = 0.06f;
	public float AnimationDelayFromActivation = 0.5f;

	/// <summary>
	/// Instantly runs the interaction that boosts energy level.
	/// </summary>
	public override void Activate()
	{
		// handle visual feedback
		base.Activate();
		
		// update data by adding the boost value
		PowerCellManager.PowerCellsCollected += this.BoostValue;
		
		// animate visual count
		StartCoroutine(this.AddBoostCells(this.BoostValue));
	}

	/// <summary>
	/// Increases <see cref="PowerCellManager.DisplayedPowerCellsCollected"/> in a stepwise manner.
	/// </summary>
	/// <param name="boostValue"></param>
	/// <returns></returns>
	private IEnumerator AddBoostCells(int boostValue)
	{
		// delay animation
		yield return new WaitForSeconds(this.AnimationDelayFromActivation);
		
		// animate
		var pCellsAtStart = PowerCellManager.DisplayedPowerCellsCollected;
		// The count runs from the displayed value at start, so other increments made during the
		// animation end it sooner. The stored total was already raised in full by Activate.
		while(PowerCellManager.DisplayedPowerCellsCollected - pCellsAtStart < boostValue)
		{
			// adding boostvalue already addded to base variable, timing counting display
			PowerCellManager.DisplayedPowerCellsCollected++;
			yield return new WaitForSeconds(this.AnimationSpeed);
		}
	}
}
