// Stand-in for Unity's Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable on change).
namespace UnityEngine
{
	/// <summary>
	/// A component with an enabled switch; scripts get OnEnable and OnDisable when it changes on an active object.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		/// <summary>OnEnable was sent and no OnDisable since: enabled, awake and on an active object.</summary>
		internal bool enableNotified;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				CheckAlive();
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				if (value)
				{
					if (awoken && !enableNotified && go.activeInHierarchy)
					{
						enableNotified = true;
						OnEnabled();
					}
				}
				else if (enableNotified)
				{
					enableNotified = false;
					OnDisabled();
				}
			}
		}

		/// <summary>Sent when the behaviour starts running (enabled on an active object).</summary>
		internal virtual void OnEnabled()
		{
		}

		/// <summary>Sent when the behaviour stops running.</summary>
		internal virtual void OnDisabled()
		{
		}

		internal override void Wake()
		{
			base.Wake();
			if (awoken && enabledFlag && !enableNotified && !destroyed && go.activeInHierarchy)
			{
				enableNotified = true;
				OnEnabled();
			}
		}

		internal override void Sleep()
		{
			base.Sleep();
			if (enableNotified)
			{
				enableNotified = false;
				OnDisabled();
			}
		}
	}
}
