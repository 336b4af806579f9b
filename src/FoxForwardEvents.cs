/*
 * Sends each configured message when this object is enabled or disabled. A call with no target of
 * its own goes to MainTarget, and a call with no parameter passes this game object.
 */
using UnityEngine;

public class FoxForwardEvents : FoxBase
{
    #region Inspector variables

    public GameObject MainTarget;

    public ScriptCallComponent[] OnEnableCalls;
    public ScriptCallComponent[] OnDisableCalls;

    #endregion

    #region Methods

    private void OnEnable()
    {
        this.CallScripts(this.OnEnableCalls);
    }

    private void OnDisable()
    {
        this.CallScripts(this.OnDisableCalls);
    }

    private void CallScripts(ScriptCallComponent[] calls)
    {
        if (calls == null)
        {
            return;
        }

        foreach (var call in calls)
        {
            var target = call.Target != null ? call.Target : this.MainTarget;
            var parameter = call.Parameter != null ? call.Parameter : this.gameObject;
            // IncludeChildren broadcasts to the target and all of its children; otherwise only the
            // target object's own components receive the message.
            if (call.IncludeChildren)
            {
                target.BroadcastMessage(call.Method, parameter, call.MessageOptions);
            }
            else
            {
                target.SendMessage(call.Method, parameter, call.MessageOptions);
            }
        }
    }

    #endregion
}
