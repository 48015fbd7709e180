/*
 * Sets the sibling Text component's font to the Font field on Awake; the same step can be run from
 * the inspector's "Execute" context menu.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ForceLoadFontOnText : MonoBehaviour
{
    public Font Font;

    private Text _text;
    
    public Text Text
    {
        get
        {
            // Cached lazily, so Execute also works from the context menu when Awake has not run.
            if (_text != null)
            {
                return _text;
            }

            _text = GetComponent<Text>();
            return _text;
        }
    }
    
    private void Awake()
    {
        Execute();
    }

    [ContextMenu("Execute")]
    private void Execute()
    {
        Text.font = Font;
    }
}
