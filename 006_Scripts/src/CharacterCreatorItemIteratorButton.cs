/*
 * Shows the previous and next arrows of a scroll snap only where there is an item to move to. The
 * arrows refresh on each target change and when the view appears.
 */
using Evolution.Interfaces;
using UnityEngine;

public class CharacterCreatorItemIteratorButton : MonoBehaviour, IViewController
{
    public GameObject NextButton;
    public GameObject PrevButton;
    public HorizontalScrollSnap ScrollSnap;

    #region IViewController implementation

    public void OnViewDidAppear()
    {
        OnTargetChanged(ScrollSnap.Target);
    }

    public void OnViewDidDisappear()
    {
    }
    #endregion

    private void Start()
    {
        ScrollSnap.TargetChanged += OnTargetChanged;
    }

    private void OnTargetChanged(int index)
    {
        if (PrevButton != null)
            PrevButton.SetActive((index > 0));

        if (NextButton != null)
            NextButton.SetActive((index < ScrollSnap.ItemCount - 1));
    }
}
