/*
 * Extension method that walks from a transform's parent up to the root. It calls the action on
 * every component implementing the given event interface. The transform itself is skipped, nearer
 * ancestors come first, and several matching components on one object each get a call.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


public static class FindInterface
{
    public static void DoParentEventSystemHandler<T>(this Transform self, Action<T> action) where T : IEventSystemHandler
    {
        var current = self.transform.parent;
        while (current != null)
        {
            foreach (var component in current.GetComponents<Component>())
            {
                if (component is T)
                {
                    action((T)(IEventSystemHandler)component);
                }
            }

            current = current.parent;
        }
    }
}
