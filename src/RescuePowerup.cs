/*
 * Declares a powerup whose behavior comes entirely from ResurrectionPowerup.
 */
using UnityEngine;

public class RescuePowerup : ResurrectionPowerup {
}
