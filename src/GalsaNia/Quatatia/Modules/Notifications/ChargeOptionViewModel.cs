using GalsaNia.Quatatia.Park.EntityModules;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// One selectable option of the recharge dialog: the rechargeable module it stands for and the
	/// radio button that selects it.
	/// </summary>
	public class ChargeOptionViewModel : MonoBehaviour
	{
		#region Editor Public Members

		public UIToggle RadioButton;

		#endregion

		#region Public Members

		public ChargeModule Charge { get; set; }

		#endregion
	}
}
