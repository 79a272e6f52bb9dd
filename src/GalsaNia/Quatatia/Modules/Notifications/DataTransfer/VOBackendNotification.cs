/*
 * One backend notification record: its ID, a type used to pick a handler, raw JSON parameters, and
 * a popup delay the manager may override.
 */
using Newtonsoft.Json.Linq;
namespace GalsaNia.Quatatia.Modules.Notifications.DataTransfer
{
    public class VOBackendNotification
    {
        public int Id
        {
            get;
            set;
        }

        public int Type
        {
            get;
            set;
        }
        
        public JToken Params
        {
            get;
            set;
        }

        public int Delay
        {
            get;
            set;
        }
    }
}
