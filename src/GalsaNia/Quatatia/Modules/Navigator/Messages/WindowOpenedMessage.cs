using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Navigator.Messages
{
    /// <summary>
    ///     Message that is sent when a window is opened.
    /// </summary>
    public class WindowOpenedMessage : MessageBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="WindowOpenedMessage" /> class. 
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="windowType">
        /// The window type.
        /// </param>
        public WindowOpenedMessage(object sender, Type windowType) : base(sender)
        {
            // The window class is sent as a type, so listeners can match it with typeof.
            WindowType = windowType;
        }

        /// <summary>
        /// Gets the window type.
        /// </summary>
        public Type WindowType { get; private set; }
    }
}
