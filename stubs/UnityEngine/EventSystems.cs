// Stand-in for UnityEngine.EventSystems: pointer handlers and the dispatch of a pointer press,
// release and click to an object's enabled handlers, as the input module does.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        static void Execute<T>(GameObject target, System.Action<T> call)
        {
            foreach (T handler in target.GetComponents<T>())
            {
                if (!(handler is Behaviour b) || b.isActiveAndEnabled)
                {
                    call(handler);
                }
            }
        }

        /// <summary>
        /// Sends OnPointerDown to the target's enabled handlers; nothing reaches an inactive one.
        /// </summary>
        public static void PointerDown(GameObject target)
        {
            if (target.activeInHierarchy)
            {
                var data = new PointerEventData(current);
                Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            }
        }

        /// <summary>
        /// Sends OnPointerUp, then OnPointerClick, as a release over the pressed object does.
        /// </summary>
        public static void PointerUp(GameObject target)
        {
            if (target.activeInHierarchy)
            {
                var data = new PointerEventData(current);
                Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
                Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            }
        }
    }
}
