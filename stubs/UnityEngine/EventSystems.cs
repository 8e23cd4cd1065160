// Stand-in for Unity's UnityEngine.EventSystems: EventSystem and BaseEventData.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem()
        {
            Engine.Resetting += () => current = null;
        }

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Only stores the object; Unity also sends deselect and select events to the objects
        /// involved.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            currentSelectedGameObject = selected;
        }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
