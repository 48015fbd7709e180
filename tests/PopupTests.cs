using System.Collections.Generic;
using Evolution.UI.Popup;
using Evolution.UI.Tweening;
using UnityEngine;
using UnityEngine.UI;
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
            var high = Send(PopupPriority.High, "High");
            var low = Send(PopupPriority.Low, "Low");
            var normal = Send(PopupPriority.Normal, "Normal");
            var gone = Send(PopupPriority.Normal, "Gone");
            Assert.Equal("High", Shown());
            Assert.False(low.gameObject.activeSelf || normal.gameObject.activeSelf);

            var critical = Send(PopupPriority.Critical, "Critical");
            Assert.Equal("Critical", Shown());
            Assert.False(high.gameObject.activeSelf);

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

        [Fact]
        public void ModularPopupShowsTheElementsAskedForAndAnswersThePressedButton()
        {
            var answers = new List<PopupElements>();
            var texts = new Dictionary<PopupElements, string> { { PopupElements.Description, "Sure?" }, { PopupElements.No, "Cancel" } };
            var popup = (ModularPopup)PopupFactory.Instance.Create(texts, PopupElements.Description | PopupElements.No, answers.Add);
            PopupRequest.Send(PopupPriority.Normal, popup);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(new[] { false, true, false, true }, new[] { popup.ShowTitle, popup.ShowDescription, popup.ShowYesButton, popup.ShowNoButton });
            Assert.Equal("Sure?", popup.Description);
            Assert.Equal("Cancel", popup.No);

            popup.OnNo();
            popup.OnOk();
            var yes = Send(PopupPriority.Normal, "Yes", answers.Add);
            yes.OnOk();
            Assert.False(yes.ShowNoButton);
            Assert.Equal(new[] { PopupElements.No, PopupElements.Yes }, answers);
            Assert.Null(PopupManager.Instance.Current);
            EngineLoop.Frame();
            Assert.True(popup == null && yes == null);
        }

        [Fact]
        public void TweenRunsOverFramesToItsEndValueAndRaisesItsCompletion()
        {
            var go = new GameObject("Label");
            var image = go.AddComponent<Image>();
            var tween = go.AddComponent<TweenColor>();
            tween.From = Color.white;
            tween.To = new Color(0, 0, 0);
            tween.Duration = 0.5f;
            var completions = new List<bool>();
            tween.OnTweenComplete = new TweenCompleted();
            tween.OnTweenComplete.AddListener(completions.Add);
            EngineLoop.Frame();

            tween.PlayForwards();
            EngineLoop.Frame();
            Assert.True(image.color.r > 0f && image.color.r < 1f);
            Assert.Empty(completions);
            Assert.True(RunUntil(() => completions.Count > 0));
            Assert.Equal(new Color(0, 0, 0), image.color);

            tween.PlayBackwards();
            Assert.True(RunUntil(() => completions.Count > 1));
            Assert.Equal(Color.white, image.color);
            EngineLoop.Frame();
            Assert.Equal(new[] { true, false }, completions);
        }
    }
}
