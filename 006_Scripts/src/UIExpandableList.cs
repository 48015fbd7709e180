/*
 * Opens and closes a list by playing a scale tween forward or in reverse, and tracks the state in
 * IsOpen. Awake snaps the tween to fully open or fully closed according to OpenOnAwake.
 */
using UnityEngine;

public class UIExpandableList : MonoBehaviour
{
	public bool OpenOnAwake;
	public TweenScale TweenScale;

	public bool IsOpen { get; private set;}

	public UIExpandableList()
	{
		IsOpen = false;
	}

	private void Awake()
	{
		TweenScale.Sample(OpenOnAwake ? 1f : 0f, true);
		IsOpen = OpenOnAwake;
	}

	public void Open()
	{
		IsOpen = true;
		TweenScale.PlayForward();
	}
	public void Close()
	{
		TweenScale.PlayReverse();
		IsOpen = false;
	}

	public void Toggle()
	{
		if (IsOpen)
			Close();
		else
			Open();
	}

	public void OnClick()
	{
		Toggle();
	}
}
