/*
 * Popup that shows a title, text, card and price from StandardNotificationData and closes at once
 * through OnClose. Replacing its buttons first deregisters the old ones and destroys every child
 * of ButtonContainer, so the base AddButtons starts from an empty container.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using System.Collections.Generic;

public class CompleteCardNotification : AbstractNotification<StandardNotificationData> {
	
	public UILabel TitleLabel;
	public UILabel TextLabel;
	public PriceDisplayConfig Price;
	public CardViewModel Card;

	public void OnClose()
	{
		CloseInstant();
	}
	
	public override void AddButtons (IEnumerable<NotificationButton> buttons)
	{
		foreach(var button in _buttons)
		{
			button.Deregister();
		}
		
		_buttons = new List<NotificationButton>();
		
		foreach(var button in ButtonContainer.children)
		{
			if(button != null)
			{
				NGUITools.Destroy(button.gameObject);
			}
		}
		
		base.AddButtons(buttons);
	}
	
	protected override void ProcessData (StandardNotificationData data)
	{
		TitleLabel.text = data.Title;
		TextLabel.text = data.Content;
		Card.Card = data.Card;
		Price.Price = data.Price;
	}
}
