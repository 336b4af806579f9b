using UnityEngine;

public class InterpolateTransform : FoxBase {

	public Transform Target;
	public float PosSmoothing = 1f;
	public float RotSmoothing = 1f;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Each frame closes deltaTime * PosSmoothing of the gap, about 1.7% at 60 fps with 1.
		this.transform.position = Vector3.Lerp(this.transform.position, Target.position, Time.deltaTime * PosSmoothing);
		this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Target.rotation, Time.deltaTime * RotSmoothing);
	}
}
