using UnityEngine;

namespace GalsaNia.Quatatia.Modules.ToolTips
{
	/// <summary>
	/// The hover text of a widget. A text may carry a title and a body, joined by
	/// ToolTipBodyKeyword; the tooltip view shows the part before it as the title.
	/// </summary>
	public class ToolTip : MonoBehaviour
	{
		#region Constants

		public const string ToolTipBodyKeyword = "[body]";

		#endregion

		#region Public Members

		public string Text { get; set; }

		#endregion
	}
}
