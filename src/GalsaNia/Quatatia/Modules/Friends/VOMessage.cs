/*
 * Friend message data. Correspondent gives the other party for display: the sender for inbox
 * messages, and the receiver for any other box.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using System;

    public class VOMessage : IFriendMessage
    {
        public int Id { get; set; }

        public string Sender { get; set; }

        public FriendMessageState Type { get; set; }

        public DateTime Created { get; set; }

        public string Title { get; set; }

        public string Data { get; set; }

        public string Receiver { get; set; }

        public MessageBoxType MessageBox { get; set; }

        public string Correspondent
        {
            get { return MessageBox == MessageBoxType.Inbox ? this.Sender : this.Receiver; }
        }
    }
}
