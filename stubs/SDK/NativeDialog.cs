// Stand-in for the native dialog plugin (DialogManager): plain, not the real plugin; the host answers dialogs via DialogManager.Answer.
using System;
using UnityEngine;

public class DialogManager
{
    static DialogManager instance;
    static Action<bool> pending;
    public static DialogManager Instance { get { return instance ?? (instance = new DialogManager()); } }

    static DialogManager() { Engine.OnReset += () => { instance = null; pending = null; }; }

    string yes = "Yes", no = "No";

    public void SetLabel(string decide, string cancel, string close)
    {
        yes = decide;
        no = cancel;
    }

    public void ShowSelectDialog(string msg, Action<bool> callback)
    {
        Engine.Record("dialog " + msg + " [" + yes + "/" + no + "]");
        pending = callback;
    }

    // Host control: answers the open dialog (the player pressed yes or no).
    public static void Answer(bool yes)
    {
        var callback = pending;
        pending = null;
        if (callback != null) callback(yes);
    }
}
