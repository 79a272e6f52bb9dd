/*
 * One row of a friend message list. Setting FriendMessage redraws the row immediately: a null
 * message hides the row, and otherwise it shows the date, the correspondent, the subject and a
 * status icon. The label and icon fields may be left unset, but DeleteBox must be assigned.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
    using GalsaNia.Quatatia.Helper;

    /// <summary>
    /// Friend message view model.
    /// </summary>
    public class FriendMessageViewModel : ViewModelBehavior
    {
        public UILabel Date;

        public UILabel Name;

        public UILabel Subject;

        public UISprite Icon;

        public UIToggle DeleteBox;

        private IFriendMessage _friendMessage;

        public IFriendMessage FriendMessage
        {
            get { return _friendMessage; }

            set
            {
                _friendMessage = value;
                Refresh();
            }
        }

        private void Refresh()
        {
            if (FriendMessage == null)
            {
                this.gameObject.SetActive(false);
                return;
            }

            this.gameObject.SetActive(true);

            if (Date != null)
            {
                Date.text = DateUtils.MessageDateString(FriendMessage.Created);
            }

            if (Name != null)
            {
                Name.text = FriendMessage.Correspondent;
            }

            if (Subject != null)
            {
                Subject.text = FriendMessage.Title;
            }

            if (Icon != null)
            {
                // The icon picks the first match in order: correspondent equal to receiver, then a
                // new message, then anything else. Because Correspondent is the receiver for
                // messages outside the inbox, the first branch covers those messages.
                if (FriendMessage.Correspondent == FriendMessage.Receiver)
                {
                    Icon.spriteName = "message_received_check";
                }
                else if (FriendMessage.Type == FriendMessageState.New)
                {
                    Icon.spriteName = "message";
                }
                else
                {
                    Icon.spriteName = "message_check";
                }
            }

            // Unchecks the delete box on every redraw, so a reused row does not keep the previous
            // message's mark.
            DeleteBox.value = false;
        }
    }
}
