using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the remaining answer time: the bar empties as the progress goes from 0 to 1.
/// </summary>
public class TimeBarViewController : MonoBehaviour
{
    public Image Bar;

    public IProgress Progress { get; set; }

    private void Update()
    {
        if (Progress != null && Bar != null)
            Bar.fillAmount = 1f - Progress.GetProgress();
    }
}
