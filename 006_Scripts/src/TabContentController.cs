using UnityEngine;

public class TabContentController : MonoBehaviour 
{
    public GameObject[] Content;

    /// <summary>
    /// Is called when a new Tab is clicked
    /// </summary>
    /// <param name="index">Tab index that was clicked</param>
    public void OnTabIndexChanged(int index)
    {
        // Activates only the content whose index matches. An index outside the range hides all
        // content.
        for (int i = 0; i < Content.Length; i++)
        {
            Content[i].SetActive(i == index);
        }
    }
}
