namespace GalsaNia.Quatatia.Modules.Rewards.Messages
{
    using GalsaNia.Core.Messages;

    /// <summary>
    /// <see cref="SwipeListMessage"/> class
    /// </summary>
    public class SwipeListMessage : MessageBase
    {
        #region public variables

        /// <summary>
        /// Message type sent when a swipe list drag has ended.
        /// </summary>
        public static string DRAG_FINISHED = "dragFinished";

        #endregion

        #region constructor and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SwipeListMessage"/> class.
        /// </summary>
        /// <param name="sender">
        /// The sender
        /// </param>
        /// <param name="type">
        /// The type of the message
        /// </param>
        public SwipeListMessage(object sender, string type)
            : base(sender)
        {
            this.Type = type;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string Type { get; set; }

        #endregion
    }
}
