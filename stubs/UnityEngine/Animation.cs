// Stand-in for Unity's (legacy) Animation: plays blank clips in time (states advance, nothing moves).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The clips of an object and their AnimationStates. Playing a clip enables its state and stops
	/// the others; states advance at the end of each frame (EngineHost) and queued clips start when
	/// the others have ended. No curves: Sample does nothing visible.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> States = new List<AnimationState>();
		List<AnimationState> Queued = new List<AnimationState>();
		AnimationClip _clip;

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && this[value.name] == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		/// <summary>The state of the clip of that name, or null.</summary>
		public AnimationState this[string name]
		{
			get { return States.Find(s => s.name == name); }
		}

		/// <summary>True while any clip plays.</summary>
		public bool isPlaying
		{
			get { return States.Exists(s => s.enabled); }
		}

		/// <summary>Adds a clip under a name (replacing a clip of that name).</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			States.Add(new AnimationState(clip, newName));
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			return _clip != null && Play(_clip.name);
		}

		/// <summary>Plays the named clip from its current time and stops the others.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			Queued.Clear();
			foreach (AnimationState other in States)
			{
				if (other != state)
				{
					Stop(other);
				}
			}
			state.enabled = true;
			return true;
		}

		/// <summary>As Play: there is no blending to fade.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		/// <summary>Plays the clip once the playing ones end (CompleteOthers) or now (PlayNow).</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return null;
			}
			if (queue == QueueMode.PlayNow || !isPlaying)
			{
				Play(animation);
			}
			else
			{
				Queued.Add(state);
			}
			return state;
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		/// <summary>Stops every clip and rewinds it.</summary>
		public void Stop()
		{
			Queued.Clear();
			States.ForEach(Stop);
		}

		/// <summary>Rewinds every clip to its start.</summary>
		public void Rewind()
		{
			States.ForEach(s => s.time = 0f);
		}

		/// <summary>Would apply the states' current poses; the clips are blank.</summary>
		public void Sample()
		{
		}

		/// <summary>The AnimationStates, one per clip.</summary>
		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States).GetEnumerator();
		}

		/// <summary>A copy made by Instantiate gets its own states.</summary>
		internal override void OnCloned(Component original)
		{
			States = ((Animation)original).States.ConvertAll(s => s.Copy());
			Queued = new List<AnimationState>();
		}

		static void Stop(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		/// <summary>End of frame: advances the enabled animations of active objects and starts queued clips.</summary>
		internal static void AdvanceAll(float deltaTime)
		{
			foreach (Object o in FindObjectsOfType(typeof(Animation)))
			{
				Animation animation = (Animation)o;
				if (!animation.enabled)
				{
					continue;
				}
				animation.States.ForEach(s => s.Advance(deltaTime));
				if (animation.Queued.Count > 0 && !animation.isPlaying)
				{
					AnimationState next = animation.Queued[0];
					animation.Queued.RemoveAt(0);
					next.enabled = true;
				}
			}
		}
	}
}
