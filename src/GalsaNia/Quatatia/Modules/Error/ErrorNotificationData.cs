namespace GalsaNia.Quatatia.Modules.Error
{
    using GalsaNia.Quatatia.Modules.Notifications;

    /// <summary>
    /// Data for an error popup.
    /// </summary>
    public class ErrorNotificationData : INotificationData
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>The priority.</value>
        public PopupPriority Priority { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show in foreign park].
        /// </summary>
        /// <value><c>true</c> if [show in foreign park]; otherwise, <c>false</c>.</value>
        public bool ShowInForeignPark { get; set; }

        public NotificationDelegate OnClose { get; set; }

        /// <summary>
        /// Gets a value indicating whether [show when window open].
        /// </summary>
        /// <value><c>true</c> if [show when window open]; otherwise, <c>false</c>.</value>
        public bool ShowWhenWindowOpen
        {
            get { return true; }
        }

        public int Delay { get; set; }
    }
}
