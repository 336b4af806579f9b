using UnityEngine;

public class ProgressBar : MonoBehaviour {
	private UIFilledSprite progress;
	
	public UILabel label;
	
	// Use this for initialization
	void Start () {
		progress = GetComponent<UIFilledSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		// Empties over twenty seconds, so at Time.time 10 the fill is 0.5.
		progress.fillAmount = (1f - Time.time*.05f);
		label.text = Time.time.ToString("0000");
	}
}
