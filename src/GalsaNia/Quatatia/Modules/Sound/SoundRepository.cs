/*
 * Holds audio clips by name and publishes a ResourceMessage for each key added, so listeners learn
 * when a clip is available.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;

namespace GalsaNia.Quatatia.Modules.Sound
{

    public class SoundRepository : Definitions<string, UnityEngine.AudioClip>
    {
        private IMessageBus _messageBus;

        public SoundRepository(IMessageBus messageBus)
        {
            this._messageBus = messageBus;
        }

        internal void Add(string p, UnityEngine.AudioClip sound)
        {
            base.AddDefinition(p, sound);
            this._messageBus.Publish<ResourceMessage>(new ResourceMessage(this, p));
        }
    }
}
