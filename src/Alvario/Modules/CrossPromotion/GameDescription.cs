/*
 * One game entry from the crosspromo JSON, with fields named after the JSON keys so JsonUtility
 * can map them. GamesMenu reads text, link_url, identifier and the first image's link_img.
 */
using System;
using System.Collections.Generic;

namespace Alvario.Modules.CrossPromotion
{
    [Serializable]
    public class GameDescription : JsonData
    {
        public int id;
        public string header;
        public string text;
        public List<ImageDescription> images;
        public string link_url;
        public string identifier;
        public bool crosspromotion_active;
        public string crosspromotion_reward;
        public string crosspromotion_currency;
        public string description_unity;
    }


    /// <summary>
    /// Items matches the wrapper key that ProcessJsonData adds.
    /// </summary>
    [Serializable]
    public class GameDescriptionList : JsonDataList
    {
        public List<GameDescription> Items;
    }
}
