/*
 * Opens Url with the platform's URL handler, and does nothing when Url is null or empty.
 */
using UnityEngine;

public class OpenLinkBehaviour : MonoBehaviour
{
    public string Url;

    public void Open()
    {
        if (string.IsNullOrEmpty(Url))
            return;
        Application.OpenURL(Url);
    }
}
