/*
 * When share is called, passes a fixed title, a fixed URL and the file image.png under
 * Application.persistentDataPath to SocialConnector.Share; Start and Update do nothing.
 */
using UnityEngine;

namespace SocialConnector
{
    public class ShareImage : MonoBehaviour
    {
        private string imagePath
        {
            get { return Application.persistentDataPath + "/image.png"; }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        
        public void share()
        {
            SocialConnector.Share("Social Connector", "https://github.com/anchan828/social-connector" ,imagePath);
        }
    }
}
