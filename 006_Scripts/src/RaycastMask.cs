/*
 * Filters UI raycasts on an Image so that only hits on non-transparent sprite pixels count. The
 * screen point is turned into rect coordinates from the bottom-left corner and mapped to a texel
 * of the sprite's texture region. Simple images map proportionally; sliced ones respect the
 * borders. That pixel's alpha decides the hit, and an unreadable texture logs an error and removes
 * the component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask: MonoBehaviour, ICanvasRaycastFilter
{
    private Image _image;

    private Sprite _sprite;

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        _sprite = _image.sprite;

        RectTransform r = (RectTransform)transform;

        Vector2 local;

        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out local);

        // The local point is measured from the pivot; adding pivot times size moves the origin to
        // the bottom-left corner. With width 100 and pivot 0.5, a local x of -50 becomes 0.
        Vector2 localPos = new Vector2(local.x + r.pivot.x * r.rect.width, local.y + r.pivot.y * r.rect.height);
        
        Rect spriteRect = _sprite.textureRect;
        Rect rect = r.rect;
        
        int x = 0;
        int y = 0;
        
        switch (_image.type)
        {
            case Image.Type.Sliced:
                
                var border = _sprite.border;

                
                // Inside the left border pixels map one to one, and inside the right border they
                // count back from the sprite's right edge. The middle span of the rect is scaled
                // onto the sprite's middle span. Y works the same way, using the bottom (border.y)
                // and top (border.w) borders.
                if (localPos.x < border.x)
                {
                    x = Mathf.FloorToInt(spriteRect.x + localPos.x);
                }
                else if (localPos.x > rect.width - border.z)
                {
                    x = Mathf.FloorToInt(spriteRect.x + spriteRect.width - (rect.width - localPos.x));
                }
                else
                {
                    // With a rect 300 wide, borders of 10 and a sprite 40 wide at x 0: localPos.x
                    // 155 gives 10 + 145/280 * 20 ≈ 20.36, so texel 20.
                    x = Mathf.FloorToInt(spriteRect.x + border.x + (localPos.x - border.x) / (rect.width - border.x - border.z) * (spriteRect.width - border.x - border.z));
                }

                if(localPos.y < border.y)
                {
                    y = Mathf.FloorToInt(spriteRect.y + localPos.y);
                }
                else if(localPos.y > rect.height - border.w)
                {
                    y = Mathf.FloorToInt(spriteRect.y + spriteRect.height - (rect.height - localPos.y));
                }
                else
                {
                    y = Mathf.FloorToInt(spriteRect.y + border.y + (localPos.y - border.y) / (rect.height - border.y - border.w) * (spriteRect.height - border.y - border.w));
                }

                break;
            case Image.Type.Simple:
            default:
                // Simple and all other types map proportionally over the whole sprite region: with
                // a rect 200 wide and a sprite 64 wide at x 0, localPos.x 100 gives texel 32.
                x = Mathf.FloorToInt(spriteRect.x + spriteRect.width * localPos.x / rect.width);
                y = Mathf.FloorToInt(spriteRect.y + spriteRect.height * localPos.y / rect.height);
                break;
        }

        try
        {
            Color col = _sprite.texture.GetPixel(x, y);
            // Any alpha above zero counts as a hit.
            return col.a > 0;
        }
        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this);
            return false;
        }
    }

    void Start()
    {
        _image = GetComponent<Image>();
    }
}
