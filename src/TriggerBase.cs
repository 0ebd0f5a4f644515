using UnityEngine;
using SimpleSQL;

// A trigger collider will define action to make whenever an event will occur.
// Set the component with the name of an action, which corresponds to the name of a module to send a message to.
// Often toggled just before death.
public class TriggerBase : MonoBehaviour
{
    /// <summary>
    /// Sends TakeAction to this object's components when the trigger fires.
    /// </summary>
    public bool TakeActionOnTrigger;
    /// <summary>
    /// Sends Destruct after any action.
    /// </summary>
    public bool DestroyOnTrigger = true;
}
