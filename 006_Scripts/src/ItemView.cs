/*
 * Shows one item of a HorizontalScrollSnap carousel. It listens to TargetChanged and counts as
 * active when the target equals its own index. An active item grows toward full size and then
 * pulses between normal size and ScaleActive, while an inactive item shrinks toward ScaleInActive.
 * Assigning item fills in the sprite, the lock state and the pack image.
 */
using Assets.Scripts.Types;
using Evolution;
using QuizCore.CharacterCreator;
using UnityEngine;

public class ItemView : MonoBehaviour
{
    public bool Locked;
    public string SlotIdentifier;
    public Sprite sprite;
    public Sprite packageSprite;
    public Vector3 ScaleInActive;
    public Vector3 ScaleActive;

    private int _index;
    private HorizontalScrollSnap _horizontalScrollSnap;
    public bool ShowRequiredPack=true;
    private bool _isActive;
    private float _timer;

    public void Init(int currentTargetIndex, int index, HorizontalScrollSnap snapper)
    {
        _index = index;
        _horizontalScrollSnap = snapper;
        _horizontalScrollSnap.TargetChanged += OnIndexChanged;
        // The current target is applied right away, so the item starts in the right state without
        // waiting for an event.
        OnIndexChanged(currentTargetIndex);


        // An active item starts at Vector3.one, so Update goes straight to the pulse.
        transform.localScale = !_isActive ? ScaleInActive : Vector3.one;
    }

    private void OnDestroy()
    {
        _horizontalScrollSnap.TargetChanged -= OnIndexChanged;
    }

    public Item item
    {
        set
        {
            // Prefers the thumbnail and falls back to the full sprite.
            sprite = value.GetThumb();
            if (sprite == null)
            {
                sprite = value.GetSprite();
            }

            var playerPrefs = ServiceContainer.Instance.GetService<Evolution.Interfaces.IPlayerPrefs>();
            
            // Unlocked when no purchase is required, or when the player prefs hold a value other
            // than "0" under the identifier; a missing key returns the default "0", which means
            // locked.
            if(value.Identifier == Evolution.IAP.IAPIdentifier.Unspecified || playerPrefs.Get(value.Identifier.ToString(), "0") != "0")
            {
                Locked = false;
            }
            else
            {
                Locked = true;
            }

            packageSprite = Resources.Load<Sprite>("Shop/tex_" + value.Identifier.Id);
            ShowRequiredPack = value.Identifier != Evolution.IAP.IAPIdentifier.Unspecified;
        }
    }
    
    private void Update()
    {
        if (_isActive)
        {
            // Below full size it eases toward ScaleActive; once x reaches 1, the timer drives a
            // PingPong between 1 and ScaleActive, one second each way.
            if (transform.localScale.x < 1f)
            {
                transform.localScale = Vector3.Lerp(transform.localScale, ScaleActive, Time.deltaTime * 5f);
            }
            else
            {
                _timer += Time.deltaTime;

                transform.localScale = Vector3.Lerp(Vector3.one, ScaleActive, Mathf.PingPong(_timer, 1f));
            }
        }
        else
        {
            // The timer is reset so the pulse restarts from Vector3.one the next time the item
            // becomes active.
            _timer = 0f;

            transform.localScale = Vector3.Lerp(transform.localScale, ScaleInActive, Time.deltaTime * 3f);
        }
    }

    public void OnIndexChanged(int index)
    {
        _isActive = _index == index;
    }
}
