/*
 * Image entry of a game description; GamesMenu uses only link_img, through the texture cache.
 */
using System;

namespace Alvario.Modules.CrossPromotion
{
    [Serializable]
    public class ImageDescription
    {        
        public string app_id;
        public string subdomain;
        public string lang;
        public string orientation;
        public string filename;
        public string link_img;
    }
}
