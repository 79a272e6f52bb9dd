/*
 * Message-bus message asking to switch to a friend's park. It carries the sender, the id of the
 * target park and a callback. The fields are read-only, so the values are fixed once the message
 * is constructed.
 */
using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Services
{
    public class SwitchToFriendParkMessage : IMessage
    {
        readonly int _parkId;
        readonly Action _callback;
        readonly object _sender;

        public SwitchToFriendParkMessage(object sender, int parkId, Action callback)
        {
            _sender = sender;
            _parkId = parkId;
            _callback = callback;
        }

        public object Sender
        {
            get { return _sender; }
        }

        public int ParkId
        {
            get { return _parkId; }
        }

        public Action Callback
        {
            get { return _callback; }
        }
    }
}
