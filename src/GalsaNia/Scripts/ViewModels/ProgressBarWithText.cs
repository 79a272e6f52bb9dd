using UnityEngine;

namespace GalsaNia.Scripts.ViewModels
{
	/// <summary>
	/// A progress bar with a label on it (e.g. "3/12").
	/// </summary>
	public class ProgressBarWithText : MonoBehaviour
	{
		#region Editor Public Members

		public UIProgressBar Bar;
		public UILabel Label;

		#endregion

		#region Public Members

		/// <summary>
		/// From 0 (empty) to 1 (full).
		/// </summary>
		public float Progress
		{
			get { return Bar.value; }
			set { Bar.value = value; }
		}

		public string ProgressLabel
		{
			get { return Label.text; }
			set { Label.text = value; }
		}

		#endregion
	}
}
