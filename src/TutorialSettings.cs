/*
 * Serializable tutorial data: for each practise a message sequence with success and fail messages,
 * plus the messages shown when the tutorial ends.
 */
using UnityEngine;

[System.Serializable]
public class TutorialSettings : SettingsBase
{
	public TutoriaComponent[] Messages;
	public TutorialMessageComponent[] EndMessages;
}

[System.Serializable]
public class TutoriaComponent
{
	public TutorialPractise Practise;
	public TutorialMessageComponent[] Messages;
	public TutorialMessageComponent Succeeded, Failed;
}

[System.Serializable]
public class TutorialMessageComponent
{
	public TutorialOverlayType Overlay;
	public string Message = "MSG";
	public float Duration = 2.3f;
}
