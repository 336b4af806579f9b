// Stand-in for Unity's AudioSource: silent playback that lasts its clip's length (pitch-scaled, loop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Plays its clip silently: isPlaying stays true for the clip's length divided by the pitch
	/// (forever when looping), counted in unscaled frame time at the end of each frame.
	/// </summary>
	public class AudioSource : Behaviour
	{
		bool Playing;
		bool Paused;
		List<float> OneShotsLeft = new List<float>();

		public AudioClip clip { get; set; }

		public bool loop { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		/// <summary>Playback position in seconds.</summary>
		public float time { get; set; }

		/// <summary>True while the clip or a one-shot plays.</summary>
		public bool isPlaying
		{
			get { return Playing || OneShotsLeft.Count > 0; }
		}

		/// <summary>Plays the clip from the start, or resumes it after Pause; a disabled source or inactive object does not play.</summary>
		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy)
			{
				return;
			}
			if (!Paused)
			{
				time = 0f;
			}
			Paused = false;
			Playing = true;
		}

		public void Pause()
		{
			if (Playing)
			{
				Paused = true;
				Playing = false;
			}
		}

		public void Stop()
		{
			Playing = false;
			Paused = false;
			time = 0f;
			OneShotsLeft.Clear();
		}

		/// <summary>Plays a clip over the current one, once.</summary>
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && enabled && gameObject.activeInHierarchy)
			{
				OneShotsLeft.Add(clip.length);
			}
		}

		/// <summary>Disabling the source or deactivating its object stops it.</summary>
		internal override void OnDisabled()
		{
			Stop();
		}

		void Advance(float seconds)
		{
			float step = seconds * Math.Abs(pitch);
			for (int i = OneShotsLeft.Count - 1; i >= 0; i--)
			{
				OneShotsLeft[i] -= step;
				if (OneShotsLeft[i] <= 0)
				{
					OneShotsLeft.RemoveAt(i);
				}
			}
			if (!Playing)
			{
				return;
			}
			float length = clip != null ? clip.length : 0f;
			time += step;
			if (time < length)
			{
				return;
			}
			if (loop && length > 0)
			{
				time %= length;
			}
			else
			{
				Playing = false;
				time = 0f;
			}
		}

		/// <summary>End of frame: advances the sources of active objects by the unscaled frame time.</summary>
		internal static void AdvanceAll(float seconds)
		{
			foreach (Object o in FindObjectsOfType(typeof(AudioSource)))
			{
				((AudioSource)o).Advance(seconds);
			}
		}
	}
}
