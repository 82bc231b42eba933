/*
 * When Steam is initialized, logs the current user's Steam display name at startup.
 */
using UnityEngine;

public class SteamScript : MonoBehaviour {
  void Start () {
    if (SteamManager.Initialized) {
      print(1);
      Debug.Log(Steamworks.SteamFriends.GetPersonaName());
    }
  }
}
