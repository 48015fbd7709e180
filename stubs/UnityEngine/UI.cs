// Stands in for the Unity engine: UnityEngine.UI components that hold their values and raise their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) => this.name = name;
        public int fontSize { get; set; } = 14;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
    }
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
    public struct TextGenerationSettings
    {
        public Font font; public Color color; public int fontSize; public float lineSpacing; public bool richText; public float scaleFactor;
        public FontStyle fontStyle; public TextAnchor textAnchor; public bool alignByGeometry; public bool resizeTextForBestFit; public int resizeTextMinSize, resizeTextMaxSize;
        public bool updateBounds; public VerticalWrapMode verticalOverflow; public HorizontalWrapMode horizontalOverflow; public Vector2 generationExtents, pivot; public bool generateOutOfBounds;
    }
    public sealed class TextGenerator
    {
        public int fontSizeUsedForBestFit { get; private set; }
        public int lineCount { get; private set; }
        public int characterCount { get; private set; }
        public bool Populate(string str, TextGenerationSettings s)
        {
            int size = s.fontSize;
            if (s.resizeTextForBestFit)
                for (size = s.resizeTextMaxSize; size > s.resizeTextMinSize && Lines(str, size, s.generationExtents.x) * size * 1.15f > s.generationExtents.y; size--) { }
            fontSizeUsedForBestFit = size;
            lineCount = Lines(str, size, s.generationExtents.x);
            characterCount = str?.Length ?? 0;
            return true;
        }
        static int Lines(string str, int size, float width) => (str ?? "").Split('\n').Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length * size * 0.55f / Math.Max(1f, width))));
        public float GetPreferredWidth(string str, TextGenerationSettings s) => (str ?? "").Split('\n').Max(l => l.Length) * s.fontSize * 0.55f;
        public float GetPreferredHeight(string str, TextGenerationSettings s) => Lines(str, s.fontSize, s.generationExtents.x) * s.fontSize * 1.15f;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public virtual Material material { get; set; }
        public virtual Material materialForRendering => material;
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>(true);
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
        public static Material defaultGraphicMaterial => new Material((Shader)null);
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetNativeSize() { }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => color = targetColor;
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public class Text : MaskableGraphic
    {
        string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        public bool alignByGeometry { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
        public TextGenerator cachedTextGeneratorForLayout { get; } = new TextGenerator();
        public float preferredWidth => cachedTextGeneratorForLayout.GetPreferredWidth(text, GetGenerationSettings(Vector2.zero));
        public float preferredHeight => cachedTextGeneratorForLayout.GetPreferredHeight(text, GetGenerationSettings(new Vector2(rectTransform?.rect.width ?? 100f, 0f)));
        public float pixelsPerUnit => 1f;
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText, scaleFactor = 1f, fontStyle = fontStyle, textAnchor = alignment,
            resizeTextForBestFit = resizeTextForBestFit, resizeTextMinSize = resizeTextMinSize, resizeTextMaxSize = resizeTextMaxSize, verticalOverflow = verticalOverflow,
            horizontalOverflow = horizontalOverflow, generationExtents = extents, pivot = rectTransform?.pivot ?? Vector2.zero, alignByGeometry = alignByGeometry
        };
        public override string ToString() => text;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin360 { Bottom, Right, Top, Left }
        float _fill = 1f;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => _override ?? sprite; set => _override = value; }
        Sprite _override;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => _fill; set => _fill = Mathf.Clamp01(value); }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool fillCenter { get; set; } = true;
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        public override Texture mainTexture => overrideSprite?.texture;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture => texture;
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1f, fadeDuration = 0.1f };
    }
    public struct SpriteState { public Sprite highlightedSprite, pressedSprite, disabledSprite; }
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }
    public class AnimationTriggers { public string normalTrigger = "Normal", highlightedTrigger = "Highlighted", pressedTrigger = "Pressed", disabledTrigger = "Disabled"; }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        bool _interactable = true;
        public bool interactable { get => _interactable; set => _interactable = value; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }
        public AnimationTriggers animationTriggers { get; set; } = new AnimationTriggers();
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Animator animator => GetComponent<Animator>();
        public virtual bool IsInteractable() => _interactable && (GetComponentsInParent<CanvasGroup>().All(g => g.interactable));
        public virtual void Select() { if (!EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData == null || eventData.button == PointerEventData.InputButton.Left) Press(); }
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool _isOn;
        ToggleGroup _group;
        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group { get => _group; set { _group?.UnregisterToggle(this); _group = value; if (value != null && IsActive()) { value.RegisterToggle(this); if (_isOn) value.NotifyToggleOn(this); } } }
        public bool isOn { get => _isOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (_isOn == value) return;
            _isOn = value;
            if (_group != null && IsActive())
            {
                if (value) _group.NotifyToggleOn(this, notify);
                else if (!_group.AnyTogglesOn() && !_group.allowSwitchOff) { _isOn = true; return; }
            }
            if (graphic != null) graphic.canvasRenderer?.SetAlpha(value ? 1f : 0f);
            if (notify) onValueChanged.Invoke(value);
        }
        protected override void OnEnable() { base.OnEnable(); if (_group != null) { _group.RegisterToggle(this); if (_isOn) _group.NotifyToggleOn(this); } }
        protected override void OnDisable() { _group?.UnregisterToggle(this); base.OnDisable(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnSubmit(BaseEventData eventData) => OnPointerClick(null);
    }

    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] readonly List<Toggle> _toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        public void RegisterToggle(Toggle t) { if (!_toggles.Contains(t)) _toggles.Add(t); }
        public void UnregisterToggle(Toggle t) => _toggles.Remove(t);
        public void NotifyToggleOn(Toggle t, bool sendCallback = true)
        {
            foreach (var o in _toggles.ToArray()) if (o != t) { if (sendCallback) o.isOn = false; else o.SetIsOnWithoutNotify(false); }
        }
        public bool AnyTogglesOn() => _toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => _toggles.Where(t => t.isOn);
        public void SetAllTogglesOff(bool sendCallback = true) { bool a = allowSwitchOff; allowSwitchOff = true; foreach (var t in _toggles.ToArray()) if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); allowSwitchOff = a; }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) => this.text = text;
            public OptionData(Sprite image) => this.image = image;
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        public class OptionDataList { public List<OptionData> options { get; set; } = new List<OptionData>(); }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int _value;
        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public Text itemText { get; set; }
        public Image itemImage { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public bool IsExpanded { get; private set; }
        public int value { get => _value; set => Set(value, true); }
        public void SetValueWithoutNotify(int v) => Set(v, false);
        void Set(int v, bool notify)
        {
            v = Mathf.Clamp(v, 0, Math.Max(0, options.Count - 1));
            if (v == _value && Application.isPlaying && options.Count > 0 && captionText != null && captionText.text == options[v].text) return;
            bool changed = v != _value;
            _value = v;
            RefreshShownValue();
            if (notify && changed) onValueChanged.Invoke(v);
        }
        public void RefreshShownValue()
        {
            var d = options.Count > 0 ? options[Mathf.Clamp(_value, 0, options.Count - 1)] : new OptionData();
            if (captionText != null) captionText.text = d.text ?? "";
            if (captionImage != null) captionImage.sprite = d.image;
        }
        public void AddOptions(List<OptionData> o) { options.AddRange(o); RefreshShownValue(); }
        public void AddOptions(List<string> o) => AddOptions(o.Select(s => new OptionData(s)).ToList());
        public void AddOptions(List<Sprite> o) => AddOptions(o.Select(s => new OptionData(s)).ToList());
        public void ClearOptions() { options.Clear(); _value = 0; RefreshShownValue(); }
        public void Show() => IsExpanded = true;
        public void Hide() => IsExpanded = false;
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) Show(); }
        public virtual void OnSubmit(BaseEventData eventData) => OnPointerClick(null);
        protected override void Start() { base.Start(); RefreshShownValue(); }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        string _text = "";
        Text _textComponent;
        public Text textComponent { get => _textComponent; set { _textComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public LineType lineType { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public bool readOnly { get; set; }
        public bool multiLine => lineType != LineType.SingleLine;
        public char asteriskChar { get; set; } = '*';
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public bool shouldHideMobileInput { get; set; }
        public Color caretColor { get; set; }
        public Color selectionColor { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public OnValidateInput onValidateInput { get; set; }
        public string text { get => _text; set => Set(value, true); }
        public void SetTextWithoutNotify(string v) => Set(v, false);
        void Set(string v, bool notify)
        {
            v ??= "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == _text) return;
            _text = v;
            UpdateLabel();
            if (notify) onValueChanged.Invoke(v);
        }
        void UpdateLabel()
        {
            if (_textComponent != null) _textComponent.text = contentType == ContentType.Password || inputType == InputType.Password ? new string(asteriskChar, _text.Length) : _text;
            if (placeholder != null) placeholder.enabled = _text.Length == 0;
        }
        public void ForceLabelUpdate() => UpdateLabel();
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(_text); }
        public override void Select() { base.Select(); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { ActivateInputField(); DeactivateInputField(); }
        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
    }

    public class Slider : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float _value, _min, _max = 1f;
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public bool wholeNumbers { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => _min; set { _min = value; Set(_value, true); } }
        public float maxValue { get => _max; set { _max = value; Set(_value, true); } }
        public float value { get => wholeNumbers ? Mathf.Round(_value) : _value; set => Set(value, true); }
        public float normalizedValue { get => Mathf.Approximately(_min, _max) ? 0f : Mathf.InverseLerp(_min, _max, value); set => this.value = Mathf.Lerp(_min, _max, value); }
        public void SetValueWithoutNotify(float v) => Set(v, false);
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, Math.Min(_min, _max), Math.Max(_min, _max));
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            if (notify) onValueChanged.Invoke(v);
        }
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float _value, _size = 0.2f;
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        public int numberOfSteps { get; set; }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get => _size; set => _size = Mathf.Clamp01(value); }
        public float value { get => _value; set { var v = Mathf.Clamp01(value); if (v == _value) return; _value = v; onValueChanged.Invoke(v); } }
        public void SetValueWithoutNotify(float v) => _value = Mathf.Clamp01(v);
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 _pos = new Vector2(0f, 1f);
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 normalizedPosition { get => _pos; set { if (value == _pos) return; _pos = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get => _pos.x; set => normalizedPosition = new Vector2(value, _pos.y); }
        public float verticalNormalizedPosition { get => _pos.y; set => normalizedPosition = new Vector2(_pos.x, value); }
        public void StopMovement() => velocity = Vector2.zero;
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null || eventData == null) return;
            var d = eventData.delta;
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0f, vertical ? d.y : 0f);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
        public virtual void OnScroll(PointerEventData data) { }
        public virtual void Rebuild(CanvasUpdate executing) { }
    }
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public interface ILayoutElement { }
    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
        public float flexibleHeight { get; set; } = -1f;
        public int layoutPriority { get; set; } = 1;
    }
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
    }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }
    public class GraphicRaycaster : UIBehaviour { }
    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class RectMask2D : UIBehaviour { }
    public class Shadow : UIBehaviour { public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f); public Vector2 effectDistance { get; set; } = new Vector2(1, -1); public bool useGraphicAlpha { get; set; } = true; }
    public class Outline : Shadow { }
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect) => rect.GetComponent<Text>()?.preferredWidth ?? rect.sizeDelta.x;
        public static float GetPreferredHeight(RectTransform rect) => rect.GetComponent<Text>()?.preferredHeight ?? rect.sizeDelta.y;
    }
}
