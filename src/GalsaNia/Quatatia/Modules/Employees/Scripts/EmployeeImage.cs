using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Employees.Scripts
{
	/// <summary>
	/// Picture of an employee: the sprite named after the employee ("employee_" + Name).
	/// </summary>
	public class EmployeeImage : MonoBehaviour
	{
		#region Public Fields

		public UISprite Sprite;

		#endregion


		#region Properties

		public IEmployee Employee
		{
			set
			{
				Sprite.spriteName = "employee_" + value.Name;
				Sprite.MakePixelPerfect();
			}
		}

		#endregion
	}
}
