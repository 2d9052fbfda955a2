// Stand-in for the Unity engine: the UI event system (UIBehaviour, EventSystem, pointer event data, handler interfaces).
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

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        /// <summary>The pointer's movement since the last event (a drag's step).</summary>
        public Vector2 delta { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
