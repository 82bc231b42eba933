// Stand-in for the SocialConnector native share plugin: plain, not the real plugin; shares are only recorded.
using UnityEngine;

namespace SocialConnector
{
    public class SocialConnector
    {
        public static void Share(string text, string url, string imagePath)
        {
            Engine.Record("share text=" + text + " url=" + url + " image=" + imagePath);
        }
    }
}
