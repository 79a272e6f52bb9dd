/*
 * Base item type and list holder for the menu JSON models; Json keeps the last wrapped response.
 */
using System;
using System.Collections.Generic;

namespace Alvario.Modules.CrossPromotion
{
    [Serializable]
    public abstract class JsonData
    {

    }


    [Serializable]
    public class JsonDataList
    {
        public List<JsonData> Items;
        public string Json { get; set; }
    }
}
