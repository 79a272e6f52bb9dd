/*
 * Disk cache of objects written with BinaryFormatter, one file per entry under
 * persistentDataPath/DataCache/<table>, each named by the MD5 hex of its identifier. Insert only
 * queues entries in memory; WriteCache then writes them all and, if every write succeeds, stores
 * CacheVersionKey in PlayerPrefs. CheckVersion compares that stored number with CacheVersionKey,
 * wipes every table folder when they differ by 120 or more, and remembers its answer, so
 * CacheVersionKey must be set before the first check. Fetch reads back a whole table, or one
 * identifier's file, and keeps only objects of the requested type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;

[UsedImplicitly]
public class DBCache : MonoBehaviour
{
    private const  string CacheFoltername = "DataCache";
    /// <summary>
    /// Largest allowed gap (exclusive) between the stored and current version numbers for the cache
    /// to count as valid.
    /// </summary>
    private const  int    CacheTolerance  = 120;
    public const   string VersionPlayerprefsKey = "ZooM_DBCache_";
    private bool cacheChecked;
    private bool cacheValide;
    private List<CacheEntry> entriesToWrite;
    /// <summary>
    /// Set in Awake to the most recently woken DBCache.
    /// </summary>
    public static DBCache Instance { get; private set; }

    public int CacheVersionKey { get; set; }

    /// <summary>
    /// Always false in the editor. Otherwise the first call decides: no stored version, or a gap of
    /// 120 or more, clears the cache and gives false, and later calls return that same answer. For
    /// example, stored 1000 with key 1100 is a gap of 100 and is valid; key 1120 is a gap of 120
    /// and is cleared.
    /// </summary>
    public bool CheckVersion()
    {
        if (Application.isEditor)
        {
            return false;
        }

        if (this.cacheChecked)
        {
            return this.cacheValide;
        }

        if (!PlayerPrefs.HasKey(VersionPlayerprefsKey))
        {
            ClearOutdatedCache();
            this.cacheChecked = true;
            return false;
        }

        if (Math.Abs(PlayerPrefs.GetInt(VersionPlayerprefsKey) - this.CacheVersionKey) < CacheTolerance)
        {
            this.cacheValide  = true;
            this.cacheChecked = true;
            return true;
        }

        ClearOutdatedCache();
        this.cacheChecked = true;
        return false;
    }

    /// <summary>
    /// Returns every object of type T in the table folder, or only the file named by the hashed
    /// identifier. success is true only when at least one object matched. A missing folder is
    /// created by GetPath, so it yields an empty list with success false; any exception yields
    /// null.
    /// </summary>
    public List<T> Fetch<T>(Table table, out bool success, string identifier = "") where T : class
    {
        try
        {
            var result = new List<T>();
            // Set before each BinaryFormatter use so Mono selects its reflection-based serializer.
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

            string mask = "*.*";
            if (!String.IsNullOrEmpty(identifier))
            {
                mask = EncryptIdentifier(identifier);
            }
            string[] files = Directory.GetFiles(GetPath(table), mask);
            foreach (string file in files)
            {
                using (Stream stream = File.Open(file, FileMode.Open))
                {
                    var bFormatter = new BinaryFormatter();
                    stream.Seek(0L, SeekOrigin.Begin);
                    object data = bFormatter.Deserialize(stream);
                    stream.Close();

                    // Files holding other types are skipped rather than failing the fetch.
                    if (data is T)
                    {
                        result.Add(data as T);
                    }
                }
            }

            success = result.Any();
            if (Application.isEditor)
            {
                Debug.Log("Cache fetch " + table + "  " + identifier + " success: " + success);
            }
            return result;
        }
        catch (Exception e)
        {
            success = false;
            return null;
        }
    }

    /// <summary>
    /// Nothing is written here; entries wait for WriteCache. A later entry with the same table and
    /// identifier replaces the earlier file when both are written.
    /// </summary>
    public void Insert<T>(Table table, T input, string identifier = "") where T : class
    {
        if (this.entriesToWrite == null)
        {
            this.entriesToWrite = new List<CacheEntry>();
        }

        var entrie = new CacheEntry()
                     {
                         Content = input,
                         Identifier = identifier,
                         Table = table
                     };

        this.entriesToWrite.Add(entrie);
    }

    /// <summary>
    /// Does nothing when the queue is empty, so the stored version only changes after actual
    /// writes.
    /// </summary>
    public void WriteCache()
    {
        if (this.entriesToWrite != null && this.entriesToWrite.Count > 0)
        {
            this.StartCoroutine(WriteCacheAsync());
        }
    }


    /// <summary>
    /// Recursively deletes each Table folder and ignores any failure.
    /// </summary>
    private static void ClearOutdatedCache()
    {
        try
        {
            IEnumerable<Table> tables = Enum.GetValues(typeof(Table))
                                            .Cast<Table>();

            foreach (Table table in tables)
            {
                string path = GetPath(table);
                if (Directory.Exists(path))
                {
                    Directory.Delete(GetPath(table), true);
                }
            }
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// Hashes the identifier's bytes in the system default encoding with MD5 and returns 32
    /// uppercase hex digits without dashes, so writes and fetches for one identifier land on the
    /// same file name.
    /// </summary>
    private static string EncryptIdentifier(string identifier)
    {
        byte[] key = Encoding.Default.GetBytes(identifier);
        var md5 = new MD5CryptoServiceProvider();
        byte[] output = md5.ComputeHash(key);
        string filename = BitConverter.ToString(output)
                                      .Replace("-", string.Empty);
        return filename;
    }

    /// <summary>
    /// Builds the table's folder path and creates the folder if it is absent, so every caller can
    /// use it directly.
    /// </summary>
    private static string GetPath(Table table)
    {
        string path = Path.Combine(Path.Combine(Application.persistentDataPath, CacheFoltername), table.ToString());
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }

    private void Awake()
    {
        Instance = this;
    }

    private void SetVersion()
    {
        try
        {
            PlayerPrefs.SetInt(VersionPlayerprefsKey, this.CacheVersionKey);
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// All writes run before the only yield, so they finish during the StartCoroutine call. Files
    /// are opened with FileMode.Create, which replaces any older entry. An exception ends the loop,
    /// keeps the queue and skips SetVersion, so the version is recorded only after every entry has
    /// been written.
    /// </summary>
    private IEnumerator WriteCacheAsync()
    {
        try
        {
            for (int i = 0; i < this.entriesToWrite.Count; i++)
            {
                Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
                string filename = EncryptIdentifier(this.entriesToWrite[i]
                                                        .Identifier);
                using (Stream stream = File.Open(Path.Combine(GetPath(this.entriesToWrite[i].Table), filename),
                                                                               FileMode.Create))
                {
                    var bFormatter = new BinaryFormatter();
                    bFormatter.Serialize(stream, this.entriesToWrite[i].Content);
                }

                if (Application.isEditor)
                {
                    Debug.Log("Cache insert " + this.entriesToWrite[i]
                                                    .Table
                                                      + "  " + this.entriesToWrite[i]
                                                              .Identifier);
                }
            }

            this.entriesToWrite.Clear();

            this.SetVersion();
        }
        catch (Exception e)
        {
        }

        yield return null;
    }

    /// <summary>
    /// Lets a Texture2D pass through BinaryFormatter as its width, height and PNG bytes.
    /// </summary>
    [Serializable]
    public class SerializedTextureObject
    {
        //constructor & serializer
        public SerializedTextureObject(Texture2D tex)
        {
            Serialize(tex);
        }

        private int Width { get; set; }

        private int Height { get; set; }

        private string Base64 { get; set; }

        private void Serialize(Texture2D tex)
        {
            this.Width = tex.width;
            this.Height = tex.height;

            //Convert to Base64 so it can be stored as a string
            this.Base64 = System.Convert.ToBase64String(tex.EncodeToPNG());
        }

        //Deserialize the texture to a usable one.
        public Texture2D Deserialize()
        {
            //Convert back from Base64 to readable PNG format
            byte[] data = System.Convert.FromBase64String(this.Base64);

            //Create a new texture with the variables from this
            var tex = new Texture2D(this.Width, this.Height, TextureFormat.ARGB32, false);

            //Apply the PNG formatted bytes to the texture
            tex.LoadImage(data);
            
            return tex;
        }
    }

    /// <summary>
    /// Each value's name is also the name of its cache subfolder.
    /// </summary>
    public enum Table
    {
        LocaParts,
        GameContants,
        Prototypes,
        AllCards,
        Assets
    }

    /// <summary>
    /// A queued write: only Content is serialized, into a file under Table named from Identifier.
    /// </summary>
    [Serializable]
    private class CacheEntry
    {
        public object Content { get; set; }
        public string Identifier { get; set; }
        public Table Table { get; set; }
    }
}
