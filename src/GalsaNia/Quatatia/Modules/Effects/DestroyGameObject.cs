/*
 * Destroys its own GameObject through NGUITools.Destroy when DestroyObject runs.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{

    public class DestroyGameObject : MonoBehaviour
    {
        public void DestroyObject()
        {
            NGUITools.Destroy(gameObject);
        }
    }

}
