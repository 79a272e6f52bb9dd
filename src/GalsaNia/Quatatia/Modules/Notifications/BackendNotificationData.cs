/*
 * Standard notification data carrying a backend ID, with ShowWhenWindowOpen fixed to true.
 */
namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class BackendNotificationData : StandardNotificationData
    {
        public int Id { get; set; }

        public override bool ShowWhenWindowOpen
        {
            get
            {
                return true;
            }
        }
    }
}
