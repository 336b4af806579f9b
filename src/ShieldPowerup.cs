/*
 * A powerup that sets the current speed level to 2 after base activation.
 */
using UnityEngine;

public class ShieldPowerup: PowerupBase
{
    public override void Activate()
    {
        base.Activate();

        SpeedHandler.Current.SetSpeedLevel(2);
    }
}
