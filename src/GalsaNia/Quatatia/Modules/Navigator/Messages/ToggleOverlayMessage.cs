/*
 * Message asking for the overlay to be shown or hidden, together with the window modality it
 * applies to; the modality defaults to FullyModal when it is omitted.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Navigator.Messages
{
    public class ToggleOverlayMessage : MessageBase
    {
        public ToggleOverlayMessage(object sender, bool showOverlay, WindowMode modalityMode = WindowMode.FullyModal) : base(sender)
        {
            ShowOverlay = showOverlay;
            ModalityMode = modalityMode;
        }

        public bool ShowOverlay { get; private set; }       
        public WindowMode ModalityMode { get; private set; }

    }
}
