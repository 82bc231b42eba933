/*
 * Survives scene loads and quits the application whenever Escape is held.
 */
using UnityEngine;

public class ESCQuit : MonoBehaviour
{
  void Start () {
    DontDestroyOnLoad(this.gameObject);
  }

  void Update(){

    if (Input.GetKey(KeyCode.Escape)){
      Application.Quit();
    }
  }
}
