// Stand-in for the Unity engine: the UI event system (UIBehaviour, EventSystem, event data, handler interfaces).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static bool pointerOverUI;

        /// <summary>The first enabled EventSystem on an active object.</summary>
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in EngineHost.AllGameObjects)
                {
                    if (go == null || !go.activeInHierarchy) continue;
                    EventSystem e = go.GetComponent<EventSystem>();
                    if (e != null && e.enabled) return e;
                }
                return null;
            }
        }

        /// <summary>Host call: whether the pointer is now over a UI element (the host sets it while it works the UI).</summary>
        public static void SetPointerOverGameObject(bool over) { pointerOverUI = over; }

        public bool IsPointerOverGameObject() => pointerOverUI;
    }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>The pointer's screen position, and its movement since the last event (a drag's step).</summary>
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
