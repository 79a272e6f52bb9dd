/*
 * When this component wakes, it activates each GameObject in the assigned list, including any that
 * began the scene inactive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Scripts
{
    public class ShowGameObject : MonoBehaviour
    {
        public List<GameObject> GameObjects;
        private void Awake()
        {
            foreach (var gameObject in GameObjects)
            {
                gameObject.SetActive(true);
            }
        }
    }
}
