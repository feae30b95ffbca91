// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: images, buttons, events and drag handlers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> persistent = new List<UnityAction>();
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>Stand-in only: a listener as the editor wires it; Instantiate gives the copy the same call on its own objects.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            persistent.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in persistent.Concat(listeners).ToArray())
            {
                call();
            }
        }

        internal void CopyPersistent(UnityEvent original, Func<object, object> remap)
        {
            foreach (UnityAction call in original.persistent)
            {
                persistent.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(call.Target), call.Method));
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>
    /// This stub Button has no pointer handling, so nothing checks interactable before onClick
    /// runs. Unity's Button invokes onClick on a click only while it is active and interactable.
    /// </summary>
    public class Button : Behaviour
    {
        public bool interactable = true;

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
