/*
 * Popup that shows an error's title and content. ProcessData stores the data, fills the labels,
 * asks the optional layout group to reposition, and keeps the data's close callback. OnClose
 * closes the popup.
 */
namespace GalsaNia.Quatatia.Modules.Error
{
    using System.Collections;

    using GalsaNia.Scripts.Layout;
    using GalsaNia.Quatatia.Modules.Error;

    using UnityEngine;

    public class ErrorNotification : AbstractNotification<ErrorNotificationData>
    {
        public UILabel Title;

        public UILabel Content;

        public LayoutGroup ContentGroup;

        protected override void ProcessData(ErrorNotificationData data)
        {
            this._data = data;

            this.Title.text = data.Title;
            this.Content.text = data.Content;

            if (this.ContentGroup != null)
            {
                this.ContentGroup.repositionNow = true;
            }

            this._onClose = data.OnClose;
        }

        void OnEnable()
        {
        }

        private IEnumerator ClosePopup()
        {
            yield return new WaitForSeconds(2.0f);
            Close();
        }

        public void OnClose()
        {
            Close();
        }
    }
}
