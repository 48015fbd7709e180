// Stands in for the Unity engine: UnityEngine.UI components that hold their values and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Font : Object { }
    public struct TextGenerationSettings
    {
        public int fontSize, resizeTextMinSize, resizeTextMaxSize;
        public bool resizeTextForBestFit;
        internal Vector2 extents;
    }
    public sealed class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; private set; }
        /// <summary>
        /// Only chooses a font size and builds no glyphs or lines; Height estimates wrapped lines
        /// from character counts, not from Unity's font metrics.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings s)
        {
            int size = s.fontSize;
            if (s.resizeTextForBestFit)
                for (size = s.resizeTextMaxSize; size > s.resizeTextMinSize && Height(str ?? "", size, s.extents.x) > s.extents.y; size--) { }
            fontSizeUsedForBestFit = size;
            return true;
        }
        static float Height(string str, int size, float width) => str.Split('\n').Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length * size * 0.55f / Math.Max(1f, width)))) * size * 1.15f;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        Material _material;
        public virtual Material material { get => _material ??= new Material(); set => _material = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        /// <summary>
        /// Best fit stays off and its bounds are fixed at 10 and 40 here, whereas Unity copies them
        /// from the Text's own settings.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings { fontSize = fontSize, resizeTextMinSize = 10, resizeTextMaxSize = 40, extents = extents };
        public override string ToString() => text;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        float _fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
        public int fillOrigin { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        internal bool Usable => IsActive() && interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool _isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group { get; set; }
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value || !value && group != null && !group.allowSwitchOff && !group.switching) return;
                _isOn = value;
                if (value) group?.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal bool switching;
        public bool allowSwitchOff { get; set; }
        internal void TurnOthersOff(Toggle on)
        {
            switching = true;
            foreach (var t in Object.FindObjectsOfType<Toggle>()) if (t.group == this && t != on) t.isOn = false;
            switching = false;
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }
            public OptionData() { }
            public OptionData(string text) => this.text = text;
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int _value;
        public Text captionText { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                bool changed = value != _value;
                _value = value;
                if (captionText != null) captionText.text = options.Count > 0 ? options[value].text : "";
                if (changed) onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string _text = "";
        public Text textComponent { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (value == _text) return;
                _text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        /// <summary>
        /// Empty here, unlike Unity, which focuses the field for typing.
        /// </summary>
        public void ActivateInputField() { }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        /// <summary>
        /// Stored values only: setting them does not move content, unlike Unity's ScrollRect.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { if (content != null && eventData != null) content.anchoredPosition += eventData.delta; }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
    }
}
