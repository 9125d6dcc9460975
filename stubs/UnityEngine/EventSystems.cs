// Stand-in for Unity's UI event system (headless, nothing drawn): EventSystem.current always exists and no pointer
// is ever over UI (the host clicks UI by calling the listener's method).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem m_current;
        public static EventSystem current
        {
            get => m_current == null ? m_current = new GameObject("EventSystem", false).AddComponent<EventSystem>() : m_current;
            set => m_current = value;
        }
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
