/*
 * Holds three transforms and a per-axis speed, and Update does nothing.
 */
using UnityEngine;

public class debugLerp : FoxBase {
	public Transform A,B,C;
	public Vector3 PositionTweenSpeed = new Vector3(10f, 0, 30f);
	
	void Update () {
		
	}
}
