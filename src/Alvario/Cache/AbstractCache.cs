/*
 * Caches downloaded objects as files under persistentDataPath/Cache/<CacheName>/, indexed by a
 * cache.json file that lists one entry per URL. LoadCache must run first: it sets the folder name,
 * creates the folder and reads the index into CacheWrapperClass. AddToCache(url, bytes) writes the
 * file under a name taken from the URL's hash code, records the SHA-256 of the bytes and saves the
 * index. HasCached and TryGetCachedEntity look entries up by exact URL, and CleanUpCache drops
 * expired ones. Subclasses supply the download coroutine and the conversion between T and bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Alvario.Cache
{
    public abstract class AbstractCache<T> : MonoBehaviour where T : class
    {
        /// <summary>
        /// The in-memory index. LoadCache overwrites it from cache.json, and SaveCache writes it
        /// back.
        /// </summary>
        protected CacheWrapper CacheWrapperClass = new CacheWrapper();
        /// <summary>
        /// Part of the folder path, so every path method reads from whichever folder the current
        /// name selects; LoadCache replaces this default.
        /// </summary>
        protected string CacheName = "Default";
        public bool ShowLogs;

        /// <summary>
        /// Add instance to cache
        /// </summary>
        /// <param name="url">url with extension</param>
        /// <param name="instance">instance of T, e.g. Sprite, Texture2D, AssetBundle</param>
        /// <param name="expireDate">optionally set expire date (i.e. FromDateTime.Now.AddDays(2).ToString(); 2 Days Expire)</param>
        public abstract void AddToCache(string url, T instance, string expireDate = null);

        /// <summary>
        /// Started only through DownloadToCache, which runs it with StartCoroutine, so the
        /// component's GameObject must be active.
        /// </summary>
        protected abstract IEnumerator DownloadAndCache(string url, string expireDate = null);
        /// <summary>
        /// Used by TryGetCachedEntity to turn stored file bytes back into an instance.
        /// </summary>
        public abstract T ObjectFromBytes(byte[] bytes);
        

        protected virtual string PathToCache()
        {
            return Application.persistentDataPath + "/Cache/" + CacheName + "/";
        }

        protected virtual string PathToCacheConfig
        {
            get { return PathToCache() + "cache.json"; }
        }

        /// <summary>
        /// Gets the "system hash" of a provided url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public virtual string GetUrlHash(string url)
        {
            // Formats the 32-bit string hash as uppercase hex without padding, so file names run
            // from 1 to 8 characters; a hash of -1 becomes "FFFFFFFF". Two URLs with equal hash
            // codes map to the same file name.
            return string.Format("{0:X}", url.GetHashCode());
        }
        
        public virtual void LoadCache(string cacheName)
        {
            // Set before any path call, because PathToCache reads CacheName.
            CacheName = cacheName;
            if (!Directory.Exists(PathToCache()))
            {
                Directory.CreateDirectory(PathToCache());
            }

            // With no index file, the current wrapper is kept as is; on a fresh component that is
            // an empty list.
            if (!File.Exists(PathToCacheConfig))
            {
                return;
            }
            string jsonString = File.ReadAllText(PathToCacheConfig);
            // Replaces CachedFiles with the list stored in the file.
            JsonUtility.FromJsonOverwrite(jsonString, CacheWrapperClass);
        }

        public virtual void SaveCache()
        {
            string jsonString = JsonUtility.ToJson(CacheWrapperClass);
            // Rewrites the whole index each time, so every entry in memory, and only those, ends
            // up in the file.
            File.WriteAllText(PathToCacheConfig, jsonString);
        }

        public virtual void CleanUpCache()
        {
            if (ShowLogs)
            {
                Debug.Log("[Cache] - Cleaning up cache");
            }

            // Walks backward so RemoveAt(i) shifts only entries that were already visited.
            for (int i = CacheWrapperClass.CachedFiles.Count - 1; i >= 0; i--)
            {
                UrlEntityPair entityPair = CacheWrapperClass.CachedFiles[i];
                // Entries without an expiry string are kept for good.
                if (string.IsNullOrEmpty(entityPair.Obj.ExpireDate))
                {
                    continue;
                }
                // Parsed with the current culture, so the string must be in a form DateTime.Parse
                // accepts; an unparsable value throws and ends the cleanup at that entry.
                DateTime expire = DateTime.Parse(entityPair.Obj.ExpireDate);
                // Strictly later dates are kept; an entry expiring exactly now is deleted.
                if (expire > DateTime.Now)
                {
                    continue;
                }

                if (ShowLogs)
                {
                    Debug.Log("[Cache] - Deleting file " + entityPair.Obj.Url + " because file was expired!");
                }
                if (File.Exists(entityPair.Obj.PathToFile))
                {
                    File.Delete(entityPair.Obj.PathToFile);
                }
                // This changes only the in-memory list; cache.json reflects it after the next
                // SaveCache, for example from AddToCache.
                CacheWrapperClass.CachedFiles.RemoveAt(i);
                
            }
        }

        /// <summary>
        /// Removes all cache files
        /// </summary>
        public virtual void ClearCache()
        {
            if (CacheWrapperClass == null || CacheWrapperClass.CachedFiles == null)
            {
                return;
            }
            if (ShowLogs)
            {
                Debug.Log("[Cache] - Clearing Cache | Deleting " + CacheWrapperClass.CachedFiles.Count + " entries");
            }

            foreach (UrlEntityPair urlPair in CacheWrapperClass.CachedFiles)
            {
                // The file path is rebuilt from the URL hash rather than read from PathToFile. The
                // in-memory list is left unchanged; only the files and cache.json are deleted.
                string hash = GetUrlHash(urlPair.Key);
                File.Delete(PathToCache() + hash);
            }
            File.Delete(PathToCacheConfig);
        }

        public virtual void DownloadToCache(string url, string expireDate = null)
        {
            // Needs an active GameObject, since the download runs as a coroutine on this
            // component.
            StartCoroutine(DownloadAndCache(url, expireDate));
        }

        protected virtual void AddToCache(string url, byte[] bytes, string expireDate = null)
        {
            //If Already Cached => Ignore
            if (HasCached(url))
            {
                if (ShowLogs)
                {
                    Debug.LogWarning("[Cache] - File already cached! Not caching again!");
                }
                return;
            }

            string urlHash = GetUrlHash(url);
            
            try
            {
                // The file name is the URL hash, so a later URL with the same hash overwrites this
                // file.
                File.WriteAllBytes(PathToCache() + urlHash, bytes);
            }
            catch (Exception e)
            {
                // The catch only logs, so execution continues and the entry below is recorded
                // whether or not the write succeeded.
                Debug.LogError("Warning: Error while trying to write to cache in application.persistenPath. Make sure \"Write Access\" in Project Settings is set to \"External\". " + e.StackTrace);
            }
            
            
            CacheWrapperClass.CachedFiles.Add(new UrlEntityPair
            {
                Key = url,
                Obj = new CacheEntity
                {
                    Hash = HashData(bytes),
                    ExpireDate = expireDate,
                    PathToFile = PathToCache() + urlHash,
                    Url = url
                }
            });
            // Saves the index after every single addition, so cache.json survives an exit between
            // downloads.
            SaveCache();
        }

        /// <summary>
        /// Checks if file exists in cache.
        /// Checks if file name matches hash
        /// </summary>
        /// <param name="url"></param>
        /// <param name="hash"></param>
        /// <returns></returns>
        public virtual bool HasCached(string url, string hash)
        {
            // Passes only if four checks hold in order: the URL is indexed, its file exists, the
            // stored hash equals the given one, and the file's current contents hash to that same
            // value.
            UrlEntityPair urlPair = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));
            if (urlPair == null)
            {
                return false;
            }

            string pathToFile = urlPair.Obj.PathToFile;

            if (!File.Exists(pathToFile))
            {
                return false;
            }

            if (!string.Equals(urlPair.Obj.Hash, hash))
            {
                return false;
            }

            if (ShowLogs)
            {
                Debug.Log("[Cache] - File is cached: " + url);
            }

            byte[] bytes = File.ReadAllBytes(urlPair.Obj.PathToFile);
            // Rehashes the bytes on disk, so a file changed after caching fails even when the
            // index still matches.
            return string.Equals(hash, HashData(bytes));
        }

        public virtual bool HasCached(string url)
        {
            if (!CacheWrapperClass.CachedFiles.Exists(p => string.Equals(p.Key, url)))
            {
                return false;
            }
            // Uses the path rebuilt from the hash rather than the entry's stored PathToFile.
            string path = PathToCache() + GetUrlHash(url);
            if (!File.Exists(path))
            {
                return false;
            }
            if (ShowLogs)
            {
                Debug.Log("[Cache] - File is cached: " + url);
            }
            return true;
        }

        public virtual string HashData(byte[] bytes)
        {
            // Produces 64 lowercase hex characters, two per digest byte, with "x2" padding bytes
            // below 16, such as 0x0A to "0a".
            SHA256Managed sha = new SHA256Managed();
            string hash = string.Empty;
            byte[] hashEncBytes = sha.ComputeHash(bytes);
            foreach (byte b in hashEncBytes)
            {
                hash += b.ToString("x2");
            }
            return hash;
        }

        public virtual string HashData(string text)
        {
            // ASCII encoding turns every non-ASCII character into '?', so texts that differ only
            // in those characters hash the same.
            return HashData(Encoding.ASCII.GetBytes(text));
        }

        public virtual bool TryGetCachedEntity(string url, out T instance)
        {
            instance = null;
            // Takes the first entry whose key matches exactly, case-sensitive. The expiry date is
            // not checked here, so an expired entry still loads until CleanUpCache removes it.
            UrlEntityPair urlPair = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));
            if (urlPair == null)
            {
                return false;
            }
            string pathToFile = urlPair.Obj.PathToFile;
            if (!File.Exists(pathToFile))
            {
                return false;
            }

            byte[] bytes = File.ReadAllBytes(urlPair.Obj.PathToFile);
            // Returns true whenever the file exists and could be read; the usefulness of the
            // result depends on the subclass's ObjectFromBytes.
            instance = ObjectFromBytes(bytes);
            return true;
        }
    }
}
