// Stand-in for Steamworks.NET (SteamManager, Steamworks.SteamFriends): plain, not the real SDK; Steam is off unless the host sets SteamManager.Initialized.
using System;
using UnityEngine;

public static class SteamManager
{
    public static bool Initialized;

    static SteamManager() { Engine.OnReset += () => Initialized = false; }
}

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }
    }
}
