/*
 * Shows a maintenance message taken from error notification data. The OnClose button path plays
 * the UIPlayAnimation in reverse when one exists and otherwise closes the popup directly.
 * CloseInstant and a close-popup message close it at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GalsaNia.Core.Service;

using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Notifications.Messages;

public class MaintenanceNotification : AbstractNotification<ErrorNotificationData>
{
    public UILabel TextLabel;

    #region Buttons

    public override void CloseInstant()
    {
        if (_onClose != null)
        {
            _onClose(this);
        }
        Manager.CloseCurrentPopup();
    }

    public void OnClose()
    {
        // Goes through InternalClose, so the closing animation plays when there is one. Unlike
        // CloseInstant, it does not invoke _onClose itself.
        InternalClose();
    }

    protected override void AddButton(GalsaNia.Quatatia.Modules.Notifications.NotificationButton buttonInfo)
    {
    }

    public override void AddButtons(IEnumerable<GalsaNia.Quatatia.Modules.Notifications.NotificationButton> buttons)
    {
    }

    protected override void InternalClose()
    {
        UIPlayAnimation anim = GetComponent<UIPlayAnimation>();
        if (anim != null)
        {
            // Marks the popup as closing while the animation plays backwards.
            _closing = true;
            anim.Play(false);
        }
        else
        {
            Manager.CloseCurrentPopup();
        }
    }
    #endregion

    #region ImplementedAbstract

    protected override void ProcessData(ErrorNotificationData data)
    {
        TextLabel.text = data.Content;
        // The callback from the data is kept and later run by CloseInstant.
        _onClose = data.OnClose;
    }

    protected override void OnCloseMessage(CloseCurrentPopupMessage msg)
    {
        Manager.CloseCurrentPopup();
    }

    #endregion
}
