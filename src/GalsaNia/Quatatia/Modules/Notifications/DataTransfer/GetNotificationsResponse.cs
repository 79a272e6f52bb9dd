/*
 * A list of backend notifications, which the manager iterates when a fetch completes.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Notifications.DataTransfer
{
    public class GetNotificationsResponse : List<VOBackendNotification>
    {
    }
}
