/*
 * Cache entry keyed by its URL string, in a non-generic type for the wrapper's list.
 */
using System;
using Alvario.Various;

namespace Alvario.Cache
{
    [Serializable]
    public class UrlEntityPair : StringObjectPair<CacheEntity>
    {
    }
}
