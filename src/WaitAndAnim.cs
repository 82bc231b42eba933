/*
 * Activates this object's first child after waitTime seconds of real time, so changes to timeScale
 * don't shorten or lengthen the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitAndAnim : MonoBehaviour
{
    [SerializeField]
    private float waitTime;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(waitAndShow());
        
    }

    IEnumerator waitAndShow(){
        yield return new WaitForSecondsRealtime(waitTime);
        this.transform.GetChild(0).gameObject.SetActive(true);
    }

    
}
