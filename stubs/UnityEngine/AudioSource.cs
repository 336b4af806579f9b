// SKELETON (generated; to be replaced): stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public void Pause() { throw new NotImplementedException(); }
		public void Play() { throw new NotImplementedException(); }
		public void PlayOneShot(AudioClip clip) { throw new NotImplementedException(); }
		public void Stop() { throw new NotImplementedException(); }
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; }
		public float volume { get; set; }
		public bool isPlaying { get; set; }
	}
}
