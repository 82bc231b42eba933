// Stand-in for the Everyplay gameplay-recording SDK (Everyplay static API): plain, not the real SDK; nothing is captured.
using UnityEngine;

public static class Everyplay
{
    static bool recording, hasRecording;

    static Everyplay() { Engine.OnReset += () => recording = hasRecording = false; }

    /// <summary>
    /// Always true here; the real SDK reports device support.
    /// </summary>
    public static bool IsSupported() { return true; }

    public static bool IsRecording() { return recording; }

    public static void StartRecording()
    {
        recording = true;
        Engine.Record("everyplay recording started");
    }

    public static void StopRecording()
    {
        if (!recording) return;
        recording = false;
        hasRecording = true;
        Engine.Record("everyplay recording stopped");
    }

    public static void SetMetadata(string key, object value) { Engine.Record("everyplay metadata " + key + "=" + value); }

    public static void PlayLastRecording()
    {
        if (hasRecording) Engine.Record("everyplay play last recording");
    }
}
