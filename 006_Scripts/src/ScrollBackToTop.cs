/*
 * Scrolls the sibling ScrollRect back to the top each time its view appears, since a vertical
 * normalized position of 1 is the top.
 */
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollBackToTop : MonoBehaviour, IViewController
{
	private ScrollRect _scrollRect;

	private void Awake()
	{
		_scrollRect = GetComponent<ScrollRect>();
	}

	public void OnViewDidAppear()
	{
		_scrollRect.verticalNormalizedPosition = 1;
	}

	public void OnViewDidDisappear()
	{
		
	}
}
