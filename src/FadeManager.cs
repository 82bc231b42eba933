/*
 * Fades the screen to black and back around scene loads. It draws a full-screen texture in OnGUI,
 * and one instance persists across scenes. Scenes load by name or by build index, with 0.5 seconds
 * per half by default. A new request is dropped while isFading is set, and other scripts read that
 * flag to ignore input during a fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fade Manager
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    /// <summary>
    /// A single white pixel; GUI.color tints it black with the current alpha.
    /// </summary>
    private Texture2D blackTexture;
    /// <summary>
    /// 0 is clear and 1 is fully black; the transition coroutines animate it.
    /// </summary>
    private float fadeAlpha;

    [HideInInspector]
    public bool isFading;

    public void Awake()
    {
        // Removes only this duplicate component, not its GameObject.
        if (this != Instance)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        StartCoroutine(makeTexture());
    }

    IEnumerator makeTexture()
    {
        // Built after the frame has ended, so the texture does not exist during the first frame.
        yield return new WaitForEndOfFrame();

        blackTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        blackTexture.ReadPixels(new Rect(0, 0, 1, 1), 0, 0, false);
        blackTexture.SetPixel(0, 0, Color.white);
        blackTexture.Apply();
    }


    /// <summary>
    /// Raises the GU event.
    /// </summary>
    public void OnGUI()
    {
        // Draws nothing between fades.
        if (!isFading) return;


        GUI.color = new Color(0, 0, 0, fadeAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
    }


    /// <summary>
    /// Loads the level.
    /// </summary>
    /// <param name="scene">Scene.</param>
    /// <param name="interval">Interval.</param>
    public void LoadLevel(string scene, float interval)
    {
        StartCoroutine(TransScene(scene, interval));
    }
    public void LoadLevel(int scene, float interval)
    {
        StartCoroutine(TransScene2(scene, interval));
    }

    public void LoadLevel(string scene)
    {
        StartCoroutine(TransScene(scene, 0.5f));
    }
    public void LoadLevel(int scene)
    {
        StartCoroutine(TransScene2(scene, 0.5f));
    }

    /// <summary>
    /// Transs the scene.
    /// </summary>
    /// <returns>The scene.</returns>
    /// <param name="scene">Scene.</param>
    /// <param name="interval">Interval.</param>
    private IEnumerator TransScene(string scene, float interval)
    {
        // Only the load-by-name path restores the volume and stops the roll sound.
        AudioListener.volume = 1;
        SEManager.Instance.Roll.Stop();

        if (FadeManager.Instance.isFading)
        {
            print("今Fadingだからダメ");



        }
        else
        {
            //黒くする
            isFading = true;
            // The time comes from Time.deltaTime, so the fade follows Time.timeScale. With
            // interval 0.5, at time 0.25 the alpha is 0.5.
            float time = 0;
            while (time <= interval)
            {
                fadeAlpha = Mathf.Lerp(0f, 1f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }

            //シーン切替
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);

            //明るくする
            time = 0;
            // Continues after the load because this object survives scene changes, and uncovers
            // the new scene over the same interval.
            while (time <= interval)
            {
                fadeAlpha = Mathf.Lerp(1f, 0f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }

            // Only now will new fade requests be accepted.
            isFading = false;

        }
    }

    /// <summary>
    /// Same fade as TransScene, but it loads by build index and does not touch the volume or
    /// sounds.
    /// </summary>
    private IEnumerator TransScene2(int scene, float interval)
    {


        if (FadeManager.Instance.isFading)
        {
            print("今Fadingだからダメ");
        }
        else
        {
            //黒くする
            isFading = true;
            float time = 0;
            while (time <= interval)
            {
                fadeAlpha = Mathf.Lerp(0f, 1f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }

            //シーン切替
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);

            //明るくする
            time = 0;
            while (time <= interval)
            {
                fadeAlpha = Mathf.Lerp(1f, 0f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }

            isFading = false;
        }




    }
}
