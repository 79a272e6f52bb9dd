/*
 * Specializes the cache for Texture2D under a Textures subfolder. Textures are encoded to JPG or
 * PNG bytes before storing, downloaded with UnityWebRequest, and rebuilt from bytes with
 * LoadImage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Alvario.Cache
{
	public class TextureCache : AbstractCache<Texture2D>
	{

        protected override string PathToCache()
        {
            // Adds "Textures/" so texture caches do not share a folder with other caches using the
            // same CacheName.
            return Application.persistentDataPath + "/Cache/Textures/" + CacheName + "/";
        }

        public override void AddToCache(string url, Texture2D instance, string expireDate = null)
        {
            byte[] bytes;
            // Takes the last three characters of URLs longer than four characters: ".../pic.jpg"
            // gives "jpg", but ".../pic.jpeg" gives "peg" and is stored as PNG.
            string fileEnding = (url.Length > 4) ? url.Substring(url.Length - 3, 3) : string.Empty;
            // JPG encoding is used only for a jpg ending with RGB24 or ARGB32 textures; every
            // other case falls back to PNG.
            if (string.Equals(fileEnding, "jpg") && (instance.format == TextureFormat.RGB24 || instance.format == TextureFormat.ARGB32))
            {
                bytes = instance.EncodeToJPG();
            }
            else
            {
                bytes = instance.EncodeToPNG();
            }

            AddToCache(url, bytes, expireDate);
        }

        protected override IEnumerator DownloadAndCache(string url, string expireDate = null)
        {
            // The second argument asks for a readable texture.
            UnityWebRequest www = UnityWebRequest.GetTexture(url, false);
            // Waits for the request to finish before checking for an error.
            yield return www.Send();

            if (www.isError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // The texture must be readable for the encode step inside AddToCache to work.
                Texture2D tex = ((DownloadHandlerTexture)www.downloadHandler).texture;
                AddToCache(url, tex, expireDate);
            }
        }

        public override Texture2D ObjectFromBytes(byte[] bytes)
        {
            // The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded
            // image.
            Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.LoadImage(bytes);
            // Uploads the pixels to the GPU without updating mipmaps, since the texture is created
            // without them.
            tex.Apply(false);
            return tex;
        }
	}
}
