/*
 * Keeps its object last among its siblings whenever the parent transform reports a change.
 */
using UnityEngine;

public class SetAsLastSibling : MonoBehaviour
{
	private void Update ()
	{
		if (transform.parent == null)
		{
			return;
		}
		if (transform.parent.hasChanged)
		{
			transform.SetAsLastSibling();
		}
	}
}
