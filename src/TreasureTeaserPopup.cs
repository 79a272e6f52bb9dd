/*
 * A popup that ignores its buttons and data; it closes only through OnClose, which asks the
 * manager to close the current popup.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;

public class TreasureTeaserPopup : AbstractNotification<StandardNotificationData>
{
	public override void AddButtons(IEnumerable<NotificationButton> buttons)
	{
	}

	public void OnClose()
	{
		Manager.CloseCurrentPopup();
	}

	protected override void AddButton(NotificationButton buttonInfo)
	{
	}

	protected override void ProcessData(StandardNotificationData data)
	{
	}
}
