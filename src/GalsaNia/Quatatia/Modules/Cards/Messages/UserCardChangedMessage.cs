/*
 * Bus message reporting that a user's count of one card changed, with the counts before and after;
 * all three stay settable after construction.
 */
namespace GalsaNia.Quatatia.Modules.Cards.Messages
{
    using GalsaNia.Core.Messages;

    public class UserCardChangedMessage : MessageBase
    {
        public UserCardChangedMessage(object sender, ICard changedCard, int oldCount, int newCount)
            : base(sender)
        {
            this.ChangedCard = changedCard;
            this.OldCount = oldCount;
            this.NewCount = newCount;
        }

        public ICard ChangedCard { get; set; }

        public int OldCount { get; set; }

        public int NewCount { get; set; }
    }
}
