/*
 * Downloads an audio clip from Path once per URL and assigns it to this object's audio source,
 * playing it when Autoplay is set. The first instance with a given Path starts the download and
 * records itself in a static dictionary. Later instances reuse its finished clip or wait for its
 * DownloadDone event. Nothing happens unless UseStreaming is true and the game runs in the editor
 * or the web player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Utility for downloading and autoplaying audio clips during gameplay
/// Needs to be attached to object with audio component, uses it instead of referencing
/// </summary>
public class StreamedAudioClip : FoxBase
{
	public string Path = "http://game.example/sfx/warning.mp3";
	public bool Autoplay;

    private static bool UseStreaming = false;

    private static Dictionary<string, StreamedAudioClip> Downloads { get; set; }
    public AudioClip DownloadedClip { get; set; }

    private void Start()
    {
        if (UseStreaming == false) { return; }

		if(!Application.isEditor && !Application.isWebPlayer)
		{ return; }

        if (Downloads == null)
        {
            Downloads = new Dictionary<string, StreamedAudioClip>();
        }

		if (Downloads.ContainsKey(Path) == false)
		{
			Downloads.Add(Path, this);
			StartCoroutine(DownloadAsync());
		}
		else if(Downloads[Path].DownloadedClip != null)
		{
			SetClipAndPlay(Downloads[Path].DownloadedClip);
		}
		else
		{
			// Waits for the first instance's download, and the handler receives the clip through
			// DownloadDone.
			Downloads[Path].DownloadDone += SetClipAndPlay;
		}
    }

	private IEnumerator DownloadAsync()
	{
	    WWW stream = new WWW(Path);

	    yield return stream;

		SetClipAndPlay(stream.audioClip);

        if (DownloadDone != null)
        {
            DownloadDone(stream.audioClip);
        }
	}

    private void SetClipAndPlay(AudioClip clip)
    {
        DownloadedClip = clip;
        audio.clip = clip;

        if (Autoplay)
        {
            audio.Play();
        }
    }

    public delegate void DownloadDoneHandler(AudioClip clip);
    public event DownloadDoneHandler DownloadDone;
}
