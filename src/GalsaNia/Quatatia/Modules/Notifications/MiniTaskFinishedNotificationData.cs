/*
 * Standard notification data extended with achievement display data and an icon name constant.
 */
using GalsaNia.Quatatia.Modules.Notifications.Scripts;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class MiniTaskFinishedNotificationData : StandardNotificationData
    {
        public PopupDisplayData AchievementData { get; set; }
        public const string ICON_ERROR = "b_animals_n";
    }
}
