using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Asks the park camera to centre on a cell (after a park switch, or for a tutorial step).
	/// </summary>
	public class FocusMessage : MessageBase
	{
		#region Constructor

		public FocusMessage(Cell cell, object sender) : base(sender)
		{
			Cell = cell;
		}

		#endregion

		#region Public Members

		public Cell Cell { get; private set; }

		#endregion
	}
}
