/*
 * Captures the frame into a sprite that persists across scene loads, fits it over the main
 * camera's view, then loads "Cleared_Editor" when InEditor is set and "Cleared" otherwise. The
 * per-axis factors compare the camera's pixel size with a 1242×2208 reference, so the trimmed
 * border scales with resolution. SetVelocityForRigidbody2D tweens a transform out and back and
 * then loads the same cleared scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

class goScreenCapture : MonoBehaviour{
    private static GameObject ScreenImage;
    /// <summary>
    /// Static initializers run once, when the class is first used, so these values reflect the
    /// screen and main camera at that moment and are not updated later.
    /// </summary>
    static float camX = Screen.width * Camera.main.rect.width;
    static float camY = Screen.height * Camera.main.rect.height;
    static float xPer = camX / 1242;
    static float yPer = camY / 2208;
    public static bool InEditor = false;

    public static IEnumerator LoadScreenshot()
    {
        // ReadPixels reads the back buffer, so this waits until rendering of the frame has
        // finished.
        yield return new WaitForEndOfFrame();

        ScreenCapture.CaptureScreenshot("image.png");

        // The texture is 0.2 × factor smaller than the view on each axis; with camX 1242, xPer is
        // 1 and x is (int)1241.8 = 1241.
        int x = (int)(camX - 0.2f * xPer);
        int y = (int)(camY - 0.2f * yPer);
        var texture = new Texture2D(x, y, TextureFormat.RGB24, false);

        // Offsets that centre the camera's viewport within the screen.
        float leftTopX = (Screen.width - camX) / 2;
        float leftTopY = (Screen.height - camY) / 2;

        texture.ReadPixels(new Rect(leftTopX + 0.1f * xPer, leftTopY + 0.1f * yPer, (int)(camX - 0.1f * xPer), (int)(camY - 0.1f * yPer)), 0, 0);
        texture.Apply();

        ScreenImage = new GameObject("ScreenImage");
        DontDestroyOnLoad(ScreenImage);

        Rigidbody2D rig2D = ScreenImage.AddComponent<Rigidbody2D>();
        rig2D.isKinematic = true;
        ScreenImage.AddComponent<SpriteRenderer>();

        ScreenImage.GetComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(0, 0, x, y), new Vector2(0.5f, 0.5f));
        FillScreen(ScreenImage);
        ScreenImage.GetComponent<SpriteRenderer>().sortingLayerName = "Forward";
        ScreenImage.AddComponent<BoxCollider2D>();


        // A collider and the rod script are added so the captured image can be handled like other
        // objects in the cleared scene.
        ScreenImage.AddComponent<RodScript>();


        endZoom();
    }

    public static void SetVelocityForRigidbody2D(float direction, float distance, Transform tra)
    {
        Vector2 vel;

        //度数からラジアンへ
        //x,y成分へ
        vel.x = Mathf.Cos(Mathf.Deg2Rad * direction) * distance;
        vel.y = Mathf.Sin(Mathf.Deg2Rad * direction) * distance;

        Vector2 goalPos = tra.position;

        // vel is used as a world position. The transform moves to the point at distance from the
        // origin in direction degrees over 0.04 s (direction 90 and distance 2 give (0, 2)),
        // returns to its start over 0.14 s, then loads the cleared scene.
        tra.DOMove(vel, 0.04f).OnComplete(() => tra.DOMove(goalPos, 0.14f).OnComplete(endZoom));
    }

    private static void endZoom()
    {
        if (InEditor)
        {
            SceneManager.LoadScene("Cleared_Editor");
        }
        else
        {
            SceneManager.LoadScene("Cleared");
        }
    }

    private static void FillScreen(GameObject spObj)
    {
        var sr = spObj.GetComponent<SpriteRenderer>();
        // An orthographic view is 2 × orthographicSize world units tall; the width follows the
        // camera's pixel aspect camX / camY.
        var height = Camera.main.orthographicSize * 2;
        var width = height / camY * camX; 
        var spriteWidth = sr.sprite.bounds.size.x;
        var spriteHeight = sr.sprite.bounds.size.y;

        spObj.transform.localScale = new Vector3(width / (spriteWidth) - 0.1f * xPer, height / (spriteHeight) - 0.1f * yPer);
        var pos = Camera.main.transform.position;
        // z is set to 0 so the sprite lies in the 2D plane rather than at the camera's depth.
        pos.z = 0;
        spObj.transform.position = pos;
    }
}
