/*
 * Serializable record of one cached file as stored in cache.json: its expiry text, content hash,
 * path and URL.
 */
using System;
using UnityEngine;

namespace Alvario.Cache
{
    [Serializable]
    public class CacheEntity
    {
        [SerializeField]
        public string ExpireDate;//DateTime as string

        [SerializeField]
        public string Hash;

        [SerializeField]
        public string PathToFile;

        [SerializeField]
        public string Url;
    }
}
