/*
 * Test login panel: OnClick copies the device id, live toggle, language and an optional URL into
 * Bootstrap, calls InitStartup and hides the panel, and pressing Return does the same.
 */
using UnityEngine;

/// <summary>
/// <see cref="AdminLogin"/> class
/// </summary>
public class AdminLogin : MonoBehaviour
{
    public UILabel DeviceIdLabel;

    public UIPopupList DropDownList;

    public UILabel LangugeLabel;

    public UIToggle liveToggle;

    public UIInput FakeUrl;

    #region public methods

    /// <summary>
    /// Login button clicked
    /// </summary>
    public void OnClick()
    {
        Bootstrap.Instance.fakeDeviceId = this.DeviceIdLabel.text;
        Bootstrap.Instance.connectToLive = this.liveToggle.value;

        // set the fake language
        Bootstrap.Instance.FakeDeviceLanguage =
            (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), this.LangugeLabel.text, true);

        // The URL is taken only when it differs from the placeholder and isn't blank; otherwise
        // Bootstrap.FakeUrl keeps its current value.
        if (this.FakeUrl.value != this.FakeUrl.defaultText && !string.IsNullOrEmpty(this.FakeUrl.value.Trim()))
        {
            Bootstrap.Instance.FakeUrl = this.FakeUrl.value;
        }

        // Called only after every fake setting above is assigned, so startup sees them.
        Bootstrap.Instance.InitStartup();

        // close the panel
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Language selected
    /// </summary>
    public void OnSelect()
    {
        // The label text is what OnClick parses, ignoring case, as a SystemLanguage name.
        this.LangugeLabel.text = this.DropDownList.value;
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return))
        {
            this.OnClick();
        }
    }

    #endregion
}
