/*
 * Audio resource handler: Handle casts the loaded object to AudioClip and files it in
 * SoundRepository under the definition's name. As an iterator, it does nothing until stepped, and
 * a non-AudioClip object throws on the cast.
 */
using GalsaNia.Core.Resources;
using System.Collections;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Sound
{
    public class SoundResourceTypeHandler : IResourceTypeHandler
    {
        private SoundRepository _soundRepository;

        public SoundResourceTypeHandler(SoundRepository soundRepository)
        {
            this._soundRepository = soundRepository;
        }

        public IEnumerator Handle(ResourceDefinition def, object data)
        {
            AudioClip sound = (AudioClip)data;
            this._soundRepository.Add(def.name, sound);
            yield return null;
        }
    }
}
