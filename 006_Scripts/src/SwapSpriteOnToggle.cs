/*
 * Shows the On sprite while the toggle is on and the Off sprite otherwise, updating every frame
 * and also in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode, RequireComponent(typeof(Toggle), typeof(Image))]
public class SwapSpriteOnToggle : MonoBehaviour
{
    public Sprite On;
    public Sprite Off;

    private Toggle _toggle;
    private Image _image;

    void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _image = GetComponent<Image>();
    }

    void Update()
    {
        // Components are fetched here if the fields are still null, so Update does not depend on
        // Awake having run.
        if (_toggle == null)
            _toggle = GetComponent<Toggle>();

        if (_image == null)
            _image = GetComponent<Image>();

        _image.sprite = _toggle.isOn ? On : Off;
    }
}
