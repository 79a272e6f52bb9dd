using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User;
using UnityEngine;

/// <summary>
/// Controls UI screenshot.
/// <para>Attached to UI object in main scene and to object in Screenshot scene.</para>
/// </summary>
public class ScreenshotUtil : MonoBehaviour
{
    #region key

    private const int FixedWidth = 1200;

    #endregion

    #region script editor reference 

    public Camera ScreenShotCam;

    /// <summary>
    /// The render texture the screenshot camera draws into.
    /// </summary>
    public RenderTexture ScreenshotTexture;

    #endregion

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>
    /// The instance.
    /// </value>
    public static ScreenshotUtil Instance { get; private set; }

    /// <summary>
    /// Take the screenshot.
    /// </summary>
    public void TakeScreenshot(IScreenshotReciver reciver)
    {
        // The camera is only active during capture so it renders nothing between screenshots.
        this.ScreenShotCam.gameObject.SetActive(true);

        // finetuning...
        this.ScreenShotCam.orthographicSize = Camera.main.orthographicSize;

        // take the screenshot
        var screenshot = MiscUtils.CaptureImage(this.ScreenShotCam, this.ScreenShotCam.targetTexture.width, this.ScreenShotCam.targetTexture.height);
        this.ScreenShotCam.gameObject.SetActive(false);
        // The texture is encoded to JPG and then base64 before the receiver gets it.
        reciver.ReciveScreenshot(EncodeTexture(screenshot));
    }

    /// <summary>
    /// Encodes the current texture to a base64 string for sending.
    /// Don't forget to destroy the texture if not needed anymore!
    /// </summary>
    /// <param name="tex">The texture.</param>
    /// <returns>The base 64 string.</returns>
    public static string EncodeTexture(Texture2D tex)
    {
        // encode into a string.
        return Convert.ToBase64String(tex.EncodeToJPG());
    }

    /// <summary>
    /// Decodes the given base64 string to a texture.
    /// </summary>
    /// <param name="base64">The base64.</param>
    /// <returns>A texture object</returns>
    public static Texture2D DecodeTexture(string base64)
    {
        // and decode it to a texture
        var s = new Texture2D(1, 1);
        s.LoadImage(Convert.FromBase64String(base64));
        return s;
    }

    /// <summary>
    /// Gets the hash.
    /// </summary>
    /// <param name="base64">The base64.</param>
    /// <returns>The hash string</returns>
    public static string GetHash(string base64)
    {
        var uid = ServiceLocator.Instance.GetService<IUserManager>().User.Id;
        // The user id is prepended to the base64 image before hashing, so the same image gives a
        // different hash per user.
        var hash = MiscUtils.GetSha1Hash(uid + base64 + "YOUR_HASH_SALT");
        return hash;
    }

    #region unity event functions

    /// <summary>
    /// Unity event functions.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Unity event functions.
    /// </summary>
    private void Start()
    {
        // do not change aspect ratio, otherwise may confuse the dev
        if (this.ScreenShotCam.targetTexture == null)
        {
            // Falls back to the assigned texture only when the camera has none set in the scene.
            this.ScreenShotCam.targetTexture = this.ScreenshotTexture;
        }

        this.ScreenShotCam.targetTexture.width = FixedWidth;
        // Keeps the screen aspect at a fixed width; e.g. 1920x1080 gives 1200x675, with integer
        // division rounding down.
        this.ScreenShotCam.targetTexture.height = (Screen.height * FixedWidth) / Screen.width;
        this.ScreenShotCam.targetTexture.depth = 16;
        // Kept inactive until TakeScreenshot needs it.
        this.ScreenShotCam.gameObject.SetActive(false);
    }

    #endregion
}
