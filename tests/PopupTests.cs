/*
 * Checks that queued popups are shown one at a time, highest priority first, and that a popup sent
 * later at a higher priority takes over the screen. Send builds a popup with only a title and
 * queues it. Shown reads the manager's current popup and asserts that it is active.
 */
using System.Collections.Generic;
using Evolution.UI.Popup;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PopupTests : EngineTest
    {
        public PopupTests()
        {
            var prefab = new GameObject("ModularPopup");
            prefab.AddComponent<ModularPopup>();
            prefab.SetActive(false);
            // Every Create call in Send depends on this prefab, so it has to be installed before
            // any popup is sent. It is kept inactive.
            PopupFactory.Instance.prefab = prefab;
        }

        private static ModularPopup Send(PopupPriority priority, string title, System.Action<PopupElements> callback = null)
        {
            var popup = PopupFactory.Instance.Create(new Dictionary<PopupElements, string> { { PopupElements.Title, title } }, PopupElements.Default, callback);
            PopupRequest.Send(priority, popup);
            return (ModularPopup)popup;
        }

        private static string Shown()
        {
            var current = (ModularPopup)PopupManager.Instance.Current;
            Assert.True(current == null || current.gameObject.activeSelf);
            return current == null ? null : current.Title;
        }

        [Fact]
        public void PopupManagerShowsQueuedPopupsByPriorityAndTheNextWhenOneIsDismissed()
        {
            // Of High, Low and Normal, High is shown. The two Normal popups are queued behind it,
            // Gone after Normal.
            var high = Send(PopupPriority.High, "High");
            var low = Send(PopupPriority.Low, "Low");
            var normal = Send(PopupPriority.Normal, "Normal");
            var gone = Send(PopupPriority.Normal, "Gone");
            Assert.Equal("High", Shown());
            Assert.False(low.gameObject.activeSelf || normal.gameObject.activeSelf);

            var critical = Send(PopupPriority.Critical, "Critical");
            Assert.Equal("Critical", Shown());
            Assert.False(high.gameObject.activeSelf);

            // Gone is killed while still queued. So after Critical and High are dismissed, Normal
            // is shown, then Low, and Gone never is.
            gone.Kill();
            critical.OnOk();
            Assert.Equal("High", Shown());
            high.OnOk();
            Assert.Equal("Normal", Shown());
            normal.OnNo();
            Assert.Equal("Low", Shown());
            low.OnOk();
            Assert.Null(Shown());
        }
    }
}
