/*
 * Record of a park switch whose fields are set once in the constructor, giving the previous and
 * new instances and the sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park
{
    class ParkSwitchedMessage : IMessage
    {
        private readonly Instance _old;
        private readonly Instance _new;
        private readonly object _sender;
        /// <summary>
        /// True when the switch leads to the own park, as InstanceManager publishes it.
        /// </summary>
        private bool _isOwn;

        public ParkSwitchedMessage(Instance old, Instance @new, object sender, bool isOwn)
        {
            _old = old;
            _new = @new;
            _sender = sender;
            _isOwn = isOwn;
        }

        public Instance Old { get { return _old; } }
        public Instance New { get { return _new; } }
        public object Sender { get { return _sender; } }
        public bool IsOwn { get { return _isOwn; } }
    }
}
