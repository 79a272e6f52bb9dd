/*
 * Message-bus message that asks for the game to end, carrying the termination reason. The
 * two-argument constructor leaves Error null, so handlers must allow for a missing web error.
 */
namespace GalsaNia.Quatatia.Modules.Error
{
    using GalsaNia.Core.Messages;
    using GalsaNia.Core.WebServices;

    public class TerminateGameMessage : MessageBase
    {
        public TerminateGameMessage(object sender, TerminateError type, WebError error) : base(sender)
        {
            this.ErrorType = type;
            this.Error = error;
        }

        public TerminateGameMessage(object sender, TerminateError type) : base(sender)
        {
            this.ErrorType = type;
        }

        public WebError Error { get; set; }

        public TerminateError ErrorType { get; set; }
    }
}
