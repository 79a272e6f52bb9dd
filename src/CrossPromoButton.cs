/*
 * Scrollable button that opens the cross-promotion module through ModuleManager. It always reports
 * enabled, ignores writes to IsEnabled and reports a fixed priority.
 */
using UnityEngine;
using Alvario.Modules.Core;
using Alvario.Modules.CrossPromotion;

public class CrossPromoButton : MonoBehaviour, IScrollableButton
{

    public void OnOpen()
    {
        ModuleManager.GetModule<CrossPromotionModule>().OpenCrossPromotion();
    }

    public bool IsEnabled
    {
        get { return true; }
        set
        {

        }
    }

    public int Priority
    {
        get { return 9999; }
    }

    public void SetSortingName(string sorting)
    {
        // Swaps the part before the first underscore: "05_Promo" with sorting "02" becomes
        // "02_Promo", a name without an underscore is kept whole, and "a_b_c" becomes
        // "<sorting>_b", dropping "_c".
        string[] split = gameObject.name.Split('_');
        string nameWithoutPrefix = split.Length > 1 ? split[1] : split[0];
        gameObject.name = sorting + "_" + nameWithoutPrefix;
    }
}
