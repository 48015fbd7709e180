/*
 * Sets Target to the bool carried by actions on ActionChannel whose name matches ActionName,
 * registering in Awake and removing the handler in OnDestroy.
 */
using Evolution;
using UnityEngine;

public class SetActiveTriggerReceiver : MonoBehaviour
{
	public string ActionChannel;
	public string ActionName;
	public GameObject Target;

    private void Awake()
    {
	    SfApplication.ActionChannels[ActionChannel].Add(OnActionDataReceived);
    }

	protected virtual void OnActionDataReceived(ActionData actionData)
	{
		if(actionData.Name!= ActionName)
			return;
		// The tag must be a bool, as SetActiveTrigger sends.
		var targetState = (bool)actionData.Tag;
		if(Target != null)
			Target.SetActive(targetState);

	}
	private void OnDestroy()
	{
		SfApplication.ActionChannels[ActionChannel].Remove(OnActionDataReceived);
	}
}
