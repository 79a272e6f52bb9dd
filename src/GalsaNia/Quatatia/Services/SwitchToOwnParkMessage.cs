/*
 * Message-bus message asking to switch back to the player's own park. It carries the sender, a
 * callback and a delay value for the friends window. All three values are set only in the
 * constructor and are exposed read-only.
 */
using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Services
{
    public class SwitchToOwnParkMessage : IMessage
    {
        readonly Action _callback;
        readonly object _sender;
        float _friendsWindowDelay;

        public SwitchToOwnParkMessage(object sender, Action callback, float friendsWindowDelay)
        {
            _sender = sender;
            _callback = callback;
            _friendsWindowDelay = friendsWindowDelay;
        }

        public float FriendsWindowDelay
        {
            get { return _friendsWindowDelay; }
        }

        public object Sender
        {
            get { return _sender; }
        }

        public Action Callback
        {
            get { return _callback; }
        }
    }
}
