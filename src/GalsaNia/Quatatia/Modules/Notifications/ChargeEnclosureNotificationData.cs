/*
 * Data for the charge popup: its texts, the card, the modules offered for recharging and the
 * shared popup settings, with ShowWhenWindowOpen fixed to true.
 */
using System.Collections.Generic;

using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Park.EntityModules;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class ChargeEnclosureNotificationData : INotificationData
    {
        public string Title { get; set; }
        public string Content { get; set; }

        public ICard ChargeCard { get; set; }
        public IEnumerable<ChargeModule> Rechargables { get; set; }

        public PopupPriority Priority { get; set; }
        public bool ShowInForeignPark { get; set; }
        public bool ShowWhenWindowOpen
        {
            get
            {
                return true;
            }
        }

        public int Delay { get; set; }

    }
}
