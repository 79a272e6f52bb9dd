using UnityEngine;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	/// <summary>
	/// The tooltip of a UI element: the text shown while the element is hovered or held.
	/// </summary>
	public class ToolTip : MonoBehaviour
	{
		#region Public Members

		public string Text;

		#endregion
	}
}
