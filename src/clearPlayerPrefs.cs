/*
 * Erases every stored PlayerPrefs key and value when clearPlayer runs.
 */
using UnityEngine;

public class clearPlayerPrefs : MonoBehaviour {
	void clearPlayer() {
		PlayerPrefs.DeleteAll();
	}
}
