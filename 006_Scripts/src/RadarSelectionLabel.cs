/*
 * Shows which of the selected players is in view, as localized text with the selection count as
 * {0} and a 1-based position as {1}. It hides itself in Awake and reappears only when the
 * selection is non-empty, while the scroll snap's target events keep the position current.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RadarSelectionLabel : MonoBehaviour
{
    public HorizontalScrollSnap HorizontalScrollSnap;

    private Text _label;
    private ILocalization _localization;

    private int _playerSelectedCount;
    private int _indexSelected = 1;

    private void Awake()
    {
        _label = GetComponent<Text>();
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
        HorizontalScrollSnap.TargetChanged += OnTargetChanged;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// A new selection always starts again at the first card.
    /// </summary>
    public void OnSelectionChanged(int count)
    {
        _playerSelectedCount = count;
        _indexSelected = 1;
        _label.text = string.Format(_localization.GetText("RadarSelectionText"), _playerSelectedCount, _indexSelected);

        gameObject.SetActive(count > 0);
    }

    /// <summary>
    /// This still runs while the label is inactive, because it is subscribed as a plain delegate.
    /// </summary>
    public void OnTargetChanged(int index)
    {
        // The scroll snap index starts at 0; for example, index 2 shows as 3.
        _indexSelected = index + 1;
        _label.text = string.Format(_localization.GetText("RadarSelectionText"), _playerSelectedCount, _indexSelected);
    }

    private void OnDestroy()
    {
        if (HorizontalScrollSnap != null)
        {
            HorizontalScrollSnap.TargetChanged -= OnTargetChanged;
        }
    }
}
