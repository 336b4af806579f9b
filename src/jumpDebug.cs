/*
 * Moves the object along a projectile arc launched at 20 degrees with speed 20 and gravity 9.82,
 * with horizontal travel on z.
 */
using UnityEngine;

public class jumpDebug : FoxBase {
	private float Uy,y,x;
	
	// Update is called once per frame
	void Update () {
		transform.position = GetJumpHeight(20,20,Time.timeSinceLevelLoad);
	}
	
	Vector3 GetJumpHeight(float angle, float speed, float time)
	{
		var g = 9.82f;
			x = (speed) * Mathf.Cos(angle * Mathf.Deg2Rad) * time;
		      y = (speed) * Mathf.Sin(angle * Mathf.Deg2Rad) * time - (g  * Mathf.Pow(time, 2))/2;
		
		return new Vector3(0,y,x);
	}
}
