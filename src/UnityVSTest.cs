using UnityEngine;

public class UnityVSTest : FoxBase {
	// Use this for initialization
	void Start () {
		// Logs once at start, then again on every frame.
		Debug.Log("hej");
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log("upd");
	}
}
