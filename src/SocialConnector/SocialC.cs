/*
 * Builds a share text and an image file, then hands both to SocialConnector.Share. Each public
 * _share method starts a matching coroutine. Several of these hide the ad banner, capture the
 * screen to image.png and wait for the end of the frame. They then set the text, share, and show
 * the banner again. The text and URL fields are kept between calls, so a share that does not
 * assign one reuses the previous value. ShareForTitle shares a fixed texture instead of a
 * screenshot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

namespace SocialConnector
{
    public class SocialC : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is null until an instance wakes and then points to the last one
        /// that woke.
        /// </summary>
        public static SocialC Instance;

        private string text;
        private string URL;

        // インスペクタからドラッグ＆ドロップ
        [SerializeField]
        private Texture2D toplast;

        void Start()
        {

        }

        /// <summary>
        /// This is an absolute path under persistentDataPath. On mobile, CaptureScreenshot with a
        /// relative name also writes there, so the capture and this path refer to the same file.
        /// </summary>
        private string imagePath
        {
            get { return Application.persistentDataPath + ("/image.png"); }
        }

        void Awake()
        {
            Instance = this;
        }

        public void _share()
        {
            StartCoroutine(Share());
        }

        public void _shareForTitle()
        {
            StartCoroutine(ShareForTitle());
        }

        public void _shareForCleared()
        {
            StartCoroutine(ShareForCleared());
        }

        public void _shareForEdit(bool isCleared)
        {
            StartCoroutine(ShareForEdit(isCleared));
        }

        public void _share(string comment)
        {
            StartCoroutine(Share(comment));
        }

        public IEnumerator Share(string comment)
        {
            // Hiding the banner before the capture keeps the ad out of the screenshot.
            adHide();

            ScreenCapture.CaptureScreenshot("image.png");
            // The screenshot is taken at the end of the frame, so the coroutine waits before the
            // file is shared.
            yield return new WaitForEndOfFrame();

            // On any other platform, text and URL are not assigned here and keep the values from
            // the previous share.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                text = comment + "  #SlashDots";
                URL = string.Empty;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                text = comment + "  #SlashDots";
                URL = string.Empty;
            }
            yield return new WaitForSeconds(0);

            //Twitter Share
            SocialConnector.Share(text, URL, imagePath);

            // The banner returns only after the share call has been made.
            adShow();
        }

        public IEnumerator Share()
        {
            adHide();

            ScreenCapture.CaptureScreenshot("image.png");
            yield return new WaitForEndOfFrame();

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                text = " #SlashDots";
                URL = string.Empty;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                text = " #SlashDots";
                URL = string.Empty;
            }
            yield return new WaitForSeconds(0);

            //Twitter Share
            SocialConnector.Share(text, URL, imagePath);

            adShow();
        }

        /// <summary>
        /// Nothing is captured here; the image shared is whatever file is already at imagePath.
        /// </summary>
        public IEnumerator ShareForCleared()
        {
            adHide();

            // The stage comes from LevelLockChecker.PreSceneName, so a value of 12 gives "Stage12
            // CLEAR!!" with no space between.
            text = "Stage" + LevelLockChecker.PreSceneName + " CLEAR!! #SlashDots\n" + 
                "  [iOS]https://goo.gl/SydbPr \n [Android]https://goo.gl/f5sJLg";

            // 確認用
            print(text);

            // URL is not assigned in this method, so it keeps any value left by an earlier share.
            yield return new WaitForSeconds(0);

            //Twitter Share
            SocialConnector.Share(text, URL, imagePath);

            adShow();
        }

        public IEnumerator ShareForEdit(bool isCleared)
        {
            adHide();

            // When isCleared is true, the capture is skipped and the image already at imagePath is
            // shared.
            if(!isCleared)
            {
                ScreenCapture.CaptureScreenshot("image.png");
                yield return new WaitForEndOfFrame();
            }

            // Without a UserStageManager instance, the text falls back to the hashtag and store
            // links only.
            if(UserStageManager.Instance)
            {
                var id = UserStageManager.Instance.CurrentStageID;
                var isReleased = UserStageManager.Instance.CurrentIsReleased;

                // The stage ID is quoted only when it is non-empty and the stage is released;
                // otherwise the generic text is used.
                if(id.Length > 0 && isReleased)
                {
                    text = "STAGE ID : " + id + "\n #SlashDots\n"
                        + "  [iOS]https://goo.gl/SydbPr \n [Android]https://goo.gl/f5sJLg";
                }
                else
                {
                    text = "#SlashDots\n" +
                   "  [iOS]https://goo.gl/SydbPr \n [Android]https://goo.gl/f5sJLg";
                }
            }
            else
            {
                text = "#SlashDots\n" +
                   "  [iOS]https://goo.gl/SydbPr \n [Android]https://goo.gl/f5sJLg";
            }           

            // 確認用
            print(text);
            yield return new WaitForSeconds(0);

            //Twitter Share
            SocialConnector.Share(text, URL, imagePath);

            adShow();
        }

        public IEnumerator ShareForTitle()
        {
            // toplastをbyte配列に入れる
            // This replaces any earlier screenshot at imagePath with the toplast texture. The
            // banner is left alone because nothing is captured.
            byte[] bytes = toplast.EncodeToPNG();

            // 引数を絶対パスにしておかないと、Linux系プラットフォームで例外が発生する
            System.IO.File.WriteAllBytes(imagePath, bytes);

            yield return new WaitForEndOfFrame();
            // A fixed text is used on every platform, and URL is left as it was.
            text = "We love #SlashDots\n  [iOS]https://goo.gl/SydbPr \n [Android]https://goo.gl/f5sJLg";
            yield return new WaitForSeconds(0);

            //Twitter Share
            SocialConnector.Share(text, URL, imagePath);
        }

        /// <summary>
        /// Both helpers check ApplovinManager.Instance first, so sharing still works when no ad
        /// manager exists in the scene.
        /// </summary>
        private void adHide()
        {
            if(ApplovinManager.Instance)
            {
                ApplovinManager.Instance.HideBanner();
            }
        }

        private void adShow()
        {
            if(ApplovinManager.Instance)
            {
                ApplovinManager.Instance.ShowBanner();
            }
        }
    }
}
