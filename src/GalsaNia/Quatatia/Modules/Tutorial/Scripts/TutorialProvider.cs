using System.Linq;
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Tutorial.Scripts
{
	/// <summary>
	/// On a window: tells it whether a tutorial step is limiting its buttons, and which buttons
	/// the step leaves enabled (by object name).
	/// </summary>
	public class TutorialProvider : MonoBehaviour
	{
		public bool IsActive
		{
			get
			{
				TutorialProgress current = ServiceLocator.Instance.GetService<ITutorialManager>().Current;
				return current != null && current.Buttons != null;
			}
		}

		public bool ShouldButtonBeEnabled(UIButton button)
		{
			TutorialProgress current = ServiceLocator.Instance.GetService<ITutorialManager>().Current;
			return current == null || current.Buttons == null || current.Buttons.Contains(button.name);
		}
	}
}
