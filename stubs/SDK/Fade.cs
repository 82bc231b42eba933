// Stand-in for the Fade screen-fade component: plain, not the real asset; Range animates, nothing is drawn.
using System;
using System.Collections;
using UnityEngine;

public class Fade : MonoBehaviour
{
    // Current cover amount: 0 = clear, 1 = fully faded.
    public float Range { get; private set; }
    [NonSerialized] int run;

    public void FadeIn(float time, Action action = null) { StartCoroutine(Animate(0f, 1f, time, action)); }

    public void FadeOut(float time, Action action = null) { StartCoroutine(Animate(1f, 0f, time, action)); }

    // A newer fade supersedes a running one.
    IEnumerator Animate(float from, float to, float time, Action action)
    {
        int id = ++run;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            Range = from + (to - from) * t / time;
            yield return null;
            if (id != run) yield break;
        }
        Range = to;
        if (action != null) action();
    }
}
