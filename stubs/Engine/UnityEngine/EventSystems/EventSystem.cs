// Stand-in for UnityEngine.EventSystems.EventSystem (only looked up with FindObjectsOfType).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current => Object.FindObjectOfType<EventSystem>();
	}
}
