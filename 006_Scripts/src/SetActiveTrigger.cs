/*
 * Command that sets Target active or inactive. It can also broadcast that state as a bool tag on
 * ActionChannel, where SetActiveTriggerReceiver listens.
 */
using Evolution;
using UnityEngine;

public class SetActiveTrigger : Command
{
	public string ActionChannel;
	public string ActionName;
	public bool SendAction;
	public bool SetActive;
	public GameObject Target;

    public override void Execute()
    {
	    if (Target != null)
	    {
	        Target.SetActive(SetActive);
	    }

		// Send the active state in the tag.
	    if (SendAction)
	    {
	        ActionData.Broadcast(ActionChannel, this, ActionName, ActionState.NONE, SetActive);
	    }
    }
}
