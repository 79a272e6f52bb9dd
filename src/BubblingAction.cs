using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes an action of a list entry on to whoever listens above it (e.g. the popup that holds the
/// entry): TriggerAction runs the onAction delegates set up in the prefab.
/// </summary>
public class BubblingAction : MonoBehaviour
{
	#region Public Fields

	public List<EventDelegate> onAction = new List<EventDelegate>();

	#endregion


	#region Public Methods

	public void TriggerAction()
	{
		EventDelegate.Execute( onAction );
	}

	#endregion
}
