/*
 * Binds the generic notification base to the INotificationData interface for non-generic use.
 */
using GalsaNia.Quatatia.Modules.Notifications;

public abstract class AbstractNotification : AbstractNotification<INotificationData>
{
}
