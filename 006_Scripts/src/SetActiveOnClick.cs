/*
 * Activates Target on click and never deactivates it.
 */
using Evolution.Interfaces;
using UnityEngine;

public class SetActiveOnClick : MonoBehaviour, IClickable
{
	public GameObject Target;

	public void OnClick()
	{
		Target.SetActive(true);
	}
}
