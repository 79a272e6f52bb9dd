/*
 * Fills a charge popup from its data. ProcessData sets title and text, replaces the option rows
 * under the selection table with one prefab instance per rechargeable module, and triggers layout.
 * SelectedModule reads back the module of whichever option's radio button is checked.
 */
using System.Collections;

using UnityEngine;

using System.Linq;

using GalsaNia.Quatatia.Services;

using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Scripts.Layout;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class ChargeEnclosureNotification : AbstractNotification<ChargeEnclosureNotificationData>
    {
        public UILabel Title;
        public UILabel Content;
        public UITable  SelectionTable;
        public GameObject ChargeOptionPrefab;
        public LayoutGroup ContentGroup;

        /// <summary>
        /// Shadows the inherited data field with the typed data; code here reads this copy, which
        /// ProcessData sets.
        /// </summary>
        new protected ChargeEnclosureNotificationData _data;

        public ChargeModule SelectedModule
        {
            get 
            {
                // Takes the first option whose radio button is on; the result is null when none is
                // checked.
                ChargeOptionViewModel selectedButton = SelectionTable.GetComponentsInChildren<ChargeOptionViewModel>().FirstOrDefault(c=>c.RadioButton.value);
                return selectedButton != null ? selectedButton.Charge : null;
            }
        }

        protected override void ProcessData(ChargeEnclosureNotificationData data)
        {
            _data = data;

            Title.text = data.Title;
            Content.text = data.Content;

            // Erase old rechargables
            for(int i = 0; i < SelectionTable.gameObject.transform.childCount; ++i)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed and
                // every index stays valid during this loop.
                Destroy(SelectionTable.gameObject.transform.GetChild(i).gameObject);
            }

            // Add new Rechargables
            foreach (var rechargable in data.Rechargables)
            {
                var option = NGUITools.AddChild(SelectionTable.gameObject, ChargeOptionPrefab).GetComponent<ChargeOptionViewModel>();
                option.Charge = rechargable;
            }

            SelectionTable.repositionNow = true;

            StartCoroutine(DelayedReposition());
        }

        private IEnumerator DelayedReposition()
        {
            // Waiting to the end of the frame lets the table lay out its new rows before the outer
            // group repositions around them.
            yield return new WaitForEndOfFrame();

            ContentGroup.repositionNow = true;
        }
    }
}
