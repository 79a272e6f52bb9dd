/*
 * Static helpers for debug file output, camera capture and hex digests of strings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

public class MiscUtils : MonoBehaviour
{
    #region public methods

    public static void WriteToFile(string path, string content)
    {
        // Writes only in the editor or in debug builds; otherwise returns without writing.
        if (!Application.isEditor && !Debug.isDebugBuild)
        {
            return;
        }

        // FileMode.Create overwrites any existing file.
        using (Stream stream = File.Open(path, FileMode.Create))
        {
            var encoding = new UTF8Encoding(true);
            byte[] bytes = encoding.GetBytes(content);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    // capture image from camera
    public static Texture2D CaptureImage(Camera camera, int width, int height)
    {
        var texture = new Texture2D(width, height);
        camera.Render();
        // ReadPixels reads from the active render target, so it's pointed at the camera's texture
        // after rendering and reset to null afterwards. With no targetTexture it reads the screen.
        RenderTexture.active = camera.targetTexture;
        // Width and height must fit within that target.
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        RenderTexture.active = null;
        return texture;
    }

    public static string GetSha1Hash(string rawData)
    {
        using (var sha1 = new SHA1CryptoServiceProvider())
        {
            // BitConverter gives uppercase hex separated by dashes; removing the dashes and
            // lowering the case yields a 40-character string for SHA-1.
            return BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(rawData))).
                Replace("-", string.Empty).ToLower();
        }
    }

    public static string GetMd5Hash(string rawData)
    {
        using (var sha1 = new MD5CryptoServiceProvider())
        {
            // Formatted the same way; MD5 yields 32 characters.
            return BitConverter.ToString(sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(rawData))).
                Replace("-", string.Empty).ToLower();
        }
    }

    #endregion public methods
}
