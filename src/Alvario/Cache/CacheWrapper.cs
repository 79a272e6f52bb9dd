/*
 * Root object for cache.json, holding every cache entry in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.Cache
{
    [Serializable]
    public class CacheWrapper
    {
        [SerializeField]
        public List<UrlEntityPair> CachedFiles = new List<UrlEntityPair>();
    }
}
