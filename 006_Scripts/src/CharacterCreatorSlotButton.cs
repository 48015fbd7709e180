/*
 * Highlights the slot button whose SlotId matches the selected slot: its outline and tween turn
 * on, and Update fades its icon toward Highlight, while other slots fade back to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterCreatorSlotButton : MonoBehaviour
{
    private Color _target;
    public Color Highlight;
    public Image Icon;
    public GameObject Outline;
    public string SlotId;
    public UITweener Tween;

    private void Awake()
    {
        Outline.SetActive(false);
        Tween.enabled = false;
        _target = Color.white;
    }

    public void OnSlotChanged(string slotId)
    {
        var select = string.Equals(slotId, SlotId);
        Outline.SetActive(select);
        Tween.ResetToBeginning();
        Tween.enabled = select;
        _target = select ? Highlight : Color.white;
    }

    private void Update()
    {
        // Each frame moves a deltaTime-scaled share of the remaining gap, so the fade slows as it
        // nears the target.
        Icon.color = Color.Lerp(Icon.color, _target, Time.deltaTime * 2);
    }
}
