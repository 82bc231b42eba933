/*
 * Logs the current time about once a second for as long as the component's coroutine runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class TestComponent : MonoBehaviour
{
    private IEnumerator Start ()
    {
        while (true)
        {
            Debug.LogFormat ("Time:{0}", DateTime.Now);
            yield return new WaitForSeconds (1f);
        }
    }
}
