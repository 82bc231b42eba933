/*
 * Holds the handlers for the level's UI buttons, which forward to the shared scene managers.
 * Retrying is ignored while FadeManager is fading. In the stage editor it goes to that editor
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ButtonScript : MonoBehaviour {
    bool isFirst = true;

	public void Reset()
    {
        if (FadeManager.Instance.isFading)
        {
            print("今Fadingなのでノーカン");
            return;
        }

        // In the stage editor, its own retry replaces the normal reset and ad check.
        if (StageEdditorManager.Instance)
        {
            StageEdditorManager.Instance.RetryStage();
            return;
        }

        ApplovinManager.Instance.RetryAndInterstitialCheck();
        SpriteSlicer2DDemoManager.Instance.ResetScene();

    }

   
   

    
    public void ResettWithRotate(GameObject obj)
    {
        // Restores normal time before the tween and the one-second wait, because both run on
        // scaled time.
        Time.timeScale = 1;
        // Allows only one animated reset for each instance of this component.
        if (!isFirst) return;
        isFirst = false;

        // Spins the first child toward 2000 degrees over 2 seconds; the reset fires after 1
        // second, partway through the spin.
        obj.transform.GetChild(0).DORotate(new Vector3(0, 0, 2000), 2, RotateMode.FastBeyond360).SetEase(Ease.InCubic);
        StartCoroutine(waitAndReset());
    }


    IEnumerator waitAndReset()
    {
        SEManager.Instance.Makimodoshi.Play();

        yield return new WaitForSeconds(1);

        // Fading is checked again after the wait, since a scene change may have begun during it.
        if (FadeManager.Instance.isFading)
        {
            print("今Fadingなのでノーカン");
        }else
        {
            ApplovinManager.Instance.RetryAndInterstitialCheck();
            SpriteSlicer2DDemoManager.Instance.ResetScene();
        }
        
    }



    public void Next()
    {
        SpriteSlicer2DDemoManager.Instance.NextScene();
    }

    public void Next2()
    {
        SpriteSlicer2DDemoManager.Instance.NextScene2();
    }


    public void Back()
    {
        SpriteSlicer2DDemoManager.Instance.BackScene();
    }

    public void Home()
    {
        SpriteSlicer2DDemoManager.Instance.HomeScene();
    }

    public void Hint()
    {
        SpriteSlicer2DDemoManager.Instance.HintButton();
    }

}
