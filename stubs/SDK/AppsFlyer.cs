// Stand-in for the AppsFlyer Unity SDK (AppsFlyer static API): plain, not the real SDK; no networking.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppID(string appId) { Engine.Record("appsflyer app id " + appId); }

    public static void init(string devKey) { Engine.Record("appsflyer init " + devKey); }
}
