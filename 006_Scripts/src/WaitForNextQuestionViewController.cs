/*
 * Forwards a click to the OnNextQuestionClicked event if anything is subscribed, and gives the
 * view two coroutines: Show broadcasts OnViewDidAppear to this object and its children, and Hide
 * broadcasts OnViewDidDisappear, waits two seconds, then destroys the object.
 */
using System;
using System.Collections;
using Evolution.Interfaces;
using UnityEngine;

/// <summary>
/// The screen between two questions; its button asks for the next question.
/// </summary>
public class WaitForNextQuestionViewController : MonoBehaviour, IClickable
{
    public event Action OnNextQuestionClicked;

    public void OnClick()
    {
        var handler = OnNextQuestionClicked;
        if (handler != null) handler();
    }

    public IEnumerator Show()
    {
        BroadcastMessage("OnViewDidAppear", SendMessageOptions.DontRequireReceiver);
        yield return null;
    }

    public IEnumerator Hide()
    {
        BroadcastMessage("OnViewDidDisappear", SendMessageOptions.DontRequireReceiver);
        yield return new WaitForSeconds(2f);

        Destroy(gameObject);
    }
}
