/*
 * Holds a title and a thumbnail sprite set in the inspector, with no behavior of its own.
 */
using UnityEngine;

public class ShopComingSoonView : MonoBehaviour
{
    public string Title;
    public Sprite Thumbnail;
}
