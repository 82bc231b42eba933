/*
 * Button extensions that replace all click handlers with a single action and enable the button;
 * the text overload sets the child Text's label first.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScriptExtensions
{
    public static void SetNewButtonAction(this Button button, string text, UnityEngine.Events.UnityAction action)
    {
        button.GetComponentInChildren<Text>().text = text;
        button.SetNewButtonAction(action);
    }

        public static void SetNewButtonAction(this Button button, UnityEngine.Events.UnityAction action)
        {
            // Clearing the listeners first keeps repeated calls from stacking several actions on
            // one click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(action);
            button.enabled = true;
        }
}
