/*
 * JSON model for one news item, with fields named after the JSON keys.
 */
using System;

namespace Alvario.Modules.CrossPromotion
{
    [Serializable]
    public class NewsArticle : JsonData
    {
        public string date;
        public string icon;
        public string title;
        public string teaser;
        public string html;
    }
}
