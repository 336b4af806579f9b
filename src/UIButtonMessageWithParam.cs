using UnityEngine;

/// <summary>
/// On click sends MethodName with Parameter to Target, or to Target and all its children when
/// IncludeChildren is set.
/// </summary>
public class UIButtonMessageWithParam : FoxBase {
    public GameObject Target;
    public string MethodName;
    public Object Parameter;
    public SendMessageOptions SendOptions;
    
    /// <summary>
    /// Whether the call should send the method to all the children of the targetgame object too
    /// </summary>
    public bool IncludeChildren;

    void OnClick()
    {
        if (IncludeChildren)
        {
            Target.BroadcastMessage(MethodName, Parameter, SendOptions);
        }
        else
        {
            Target.SendMessage(MethodName, Parameter, SendOptions);
        }        
    }
}
