// Stand-in for Unity's AnimationState: the playback state of one clip on an Animation, advanced with Time.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Time, speed and wrap mode of a clip on an Animation. An enabled state plays: its time moves
	/// by Time.deltaTime * speed at the end of each frame.
	/// </summary>
	public class AnimationState : TrackedReference
	{
		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			speed = 1f;
			weight = 1f;
		}

		public AnimationClip clip { get; private set; }

		public string name { get; set; }

		/// <summary>Playing or not.</summary>
		public bool enabled { get; set; }

		public float speed { get; set; }

		public float time { get; set; }

		public float weight { get; set; }

		public WrapMode wrapMode { get; set; }

		/// <summary>Length of the clip in seconds.</summary>
		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		/// <summary>Time as a fraction of the length.</summary>
		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>Speed in lengths per second.</summary>
		public float normalizedSpeed
		{
			get { return length > 0 ? speed / length : 0f; }
			set { speed = value * length; }
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}

		/// <summary>
		/// Moves the time by the frame; at the end of the clip Loop wraps and Default stops and rewinds.
		/// </summary>
		internal void Advance(float deltaTime)
		{
			if (!enabled)
			{
				return;
			}
			time += deltaTime * speed;
			float len = length;
			bool past = speed >= 0 ? time >= len : time <= 0;
			if (!past)
			{
				return;
			}
			switch (wrapMode)
			{
				case WrapMode.Loop:
					time = len > 0 ? (float)(time - Math.Floor(time / len) * len) : 0f;
					break;
				default:
					enabled = false;
					time = 0f;
					break;
			}
		}
	}
}
