using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;

using GalsaNia.Quatatia.Services;

using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
    /// <summary>
    ///     Notification showing the terms, privacy, imprint and support links.
    /// </summary>
    public class InfoPopupNotification : AbstractNotification<StandardNotificationData>
    {
        /// <summary>
        ///     The title.
        /// </summary>
        public UILabel Title;


        /// <summary>
        ///     The terms label.
        /// </summary>
        public UILabel AGBLabel;

        /// <summary>
        ///     The privacy label.
        /// </summary>
        public UILabel PrivacyLabel;

        /// <summary>
        ///     The imprint label.
        /// </summary>
        public UILabel ImprintLabel;

        /// <summary>
        ///     The support label.
        /// </summary>
        public UILabel SupportLabel;

        /// <summary>
        /// Process the given data.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        protected override void ProcessData(StandardNotificationData data)
        {
            // The title reuses the imprint label text.
            Title.text = Loca.Get("label_imprint");
           

            AGBLabel.text = Loca.Get("label_terms");
            ImprintLabel.text = Loca.Get("label_imprint");
            PrivacyLabel.text = Loca.Get("label_privacy");
            SupportLabel.text = Loca.Get("btn_support");


            // Each label is marked dirty so NGUI redraws it with the new text.
            Title.SetDirty();
            AGBLabel.SetDirty();
            ImprintLabel.SetDirty();
            PrivacyLabel.SetDirty();
            SupportLabel.SetDirty();

        }


        
        /// <summary>
        /// Each link address comes from the localisation table, so it can differ by language.
        /// </summary>
        public void OnAGBClick()
        {
            UnityEngine.Application.OpenURL(Loca.Get("url_terms"));
        }
        public void OnImprintClick()
        {
            UnityEngine.Application.OpenURL(Loca.Get("url_imprint"));
        }
        public void OnPrivacyClick()
        {
            UnityEngine.Application.OpenURL(Loca.Get("url_privacy"));
        }
        public void OnSupport()
        {
            UnityEngine.Application.OpenURL(Loca.Get("url_support"));
        }
    }
}
