using UnityEngine;

public class BatchingTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each press of M moves this object ten units along its own x axis.
		if(Input.GetKeyDown(KeyCode.M))
			transform.Translate(10,0,0);
	}
}
