// Stand-in for Unity's EventSystem: the current one holds the selected GameObject.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        GameObject m_Selected;

        public GameObject firstSelectedGameObject;

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        /// <summary>
        /// Only stores it; Unity's also sends deselect and select events.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_Selected = selected; }

        void OnEnable()
        {
            if (current == null) current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}
