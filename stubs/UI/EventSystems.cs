// Stand-in for Unity's UnityEngine.EventSystems / UnityEngine.Events (UnityEvent) and UnityEditor.Events.UnityEventTools: plain, not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>
    /// Unlike Unity's EventSystem, this one is empty: it sends no pointer or drag events, so the
    /// handlers here run only when called directly.
    /// </summary>
    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 delta { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase : ICloneRemap
    {
        // Persistent call: the delegate (target is a UnityEngine.Object) and, if hasArg, its fixed argument.
        internal class PCall { public Delegate call; public object arg; public bool hasArg; }
        List<PCall> persistent = new List<PCall>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() { runtime.Clear(); }

        internal void AddPersistent(Delegate call, object arg, bool hasArg)
        {
            if (!(call.Target is Object)) throw new ArgumentException("Persistent listener target must be a UnityEngine.Object");
            persistent.Add(new PCall { call = call, arg = arg, hasArg = hasArg });
        }

        static bool Alive(Delegate d) { return !(d.Target is Object o) || o; }

        protected void Call(params object[] args)
        {
            var calls = new List<(Delegate, object[])>();
            foreach (var p in persistent) calls.Add((p.call, p.hasArg ? new[] { p.arg } : args));
            foreach (var d in runtime) calls.Add((d, args));
            foreach (var (d, a) in calls)
            {
                if (!Alive(d)) continue;
                try { d.DynamicInvoke(a); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        public object CloneRemap(Func<Object, Object> remap)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.runtime = new List<Delegate>();
            e.persistent = new List<PCall>();
            foreach (var p in persistent)
            {
                var target = remap((Object)p.call.Target);
                var call = target is null || ReferenceEquals(target, p.call.Target) ? p.call : Delegate.CreateDelegate(p.call.GetType(), target, p.call.Method);
                e.persistent.Add(new PCall { call = call, arg = p.arg is Object o ? remap(o) : p.arg, hasArg = p.hasArg });
            }
            return e;
        }
    }

    /// <summary>
    /// Unity's UnityEvent also has RemoveListener. Here runtime listeners can only be added one by
    /// one or cleared all at once.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { runtime.Add(call); }
        public void Invoke() { Call(); }
    }

    /// <summary>
    /// Unlike Unity's UnityEvent&lt;T0&gt;, this class has no AddListener, so only persistent
    /// listeners can reach it.
    /// </summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { Call(arg0); }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistent(call, null, false); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.AddPersistent(call, null, false); }
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) { unityEvent.AddPersistent(call, argument, true); }
        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument) { unityEvent.AddPersistent(call, argument, true); }
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) { unityEvent.AddPersistent(call, argument, true); }
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object { unityEvent.AddPersistent(call, argument, true); }
    }
}
