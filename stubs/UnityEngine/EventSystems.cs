// Stands in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, handlers, event data, EventSystem).
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;
        /// <summary>
        /// Creates an EventSystem object when none is set, whereas Unity returns null.
        /// </summary>
        public static EventSystem current { get => _current ? _current : (_current = new GameObject("EventSystem").AddComponent<EventSystem>()); set => _current = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the object, whereas Unity also sends deselect and select events to the old
        /// and new selections.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, PointerEventData eventData = null) => currentSelectedGameObject = selected;
    }
}
