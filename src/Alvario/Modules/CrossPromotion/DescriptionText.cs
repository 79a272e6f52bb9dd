/*
 * JSON item with a welcome text, and its list type, which ProcessJsonData fills through Items.
 */
using System;
using System.Collections.Generic;

namespace Alvario.Modules.CrossPromotion
{
    [Serializable]
    public class DescriptionText : JsonData
    {
        public string crosspromo_welcome;
    }


    [Serializable]
    public class DescriptionTextList : JsonDataList
    {
        public List<DescriptionText> Items;
    }
}
