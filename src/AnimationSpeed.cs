/*
 * Sets every animation state on each listed object to one shared playback speed at startup.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour {
			
	public GameObject[] Objects;
	public float Speed = 1f;
	
	// Use this for initialization
	void Start () {
		foreach (var Object in Objects) {
			foreach (AnimationState state in Object.animation) {
				state.speed = Speed;
			}
			
		}
	}

}
