/*
 * Serializable key/value pair; the cache looks entries up by Key.
 */
using System;
using UnityEngine;

namespace Alvario.Various
{
    [Serializable]
    public class StringObjectPair<T>
    {
        [SerializeField]
        public T Obj;

        [SerializeField]
        public string Key;
    }
}
