// Stand-in for Unity's UI modules (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events,
// UnityEngine.Profiling, UnityEngine.Assertions): components that keep their state; nothing is
// drawn and no EventSystem raycasts: the host calls the pointer interfaces itself.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        internal readonly List<UnityAction> persistent = new List<UnityAction>();
        readonly List<UnityAction> _runtime = new List<UnityAction>();

        public void AddListener(UnityAction call) { _runtime.Add(call); }
        public void RemoveListener(UnityAction call) { _runtime.Remove(call); }
        public void RemoveAllListeners() { _runtime.Clear(); }

        /// <summary>
        /// Counts only the listeners set in the inspector, as Unity does.
        /// </summary>
        public int GetPersistentEventCount() { return persistent.Count; }

        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray())
            {
                call();
            }
            foreach (UnityAction call in _runtime.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, whereas Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public int pointerId { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum Origin360
        {
            Bottom,
            Right,
            Top,
            Left,
        }

        public Sprite sprite;
        public float fillAmount = 1;
        public int fillOrigin;
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// This stub invokes onClick on every call. Unity's Button first returns unless the pressed
        /// button is the left one and the button is active and interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    /// <summary>
    /// On a root canvas, sizes the canvas to the screen at its scale factor, as an overlay canvas
    /// is: one world unit a screen pixel, the canvas centred on the screen.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
        public float scaleFactor = 1;

        protected override void OnEnable()
        {
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        void Handle()
        {
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                double logWidth = Math.Log(Screen.width / referenceResolution.x, 2);
                double logHeight = Math.Log(Screen.height / referenceResolution.y, 2);
                scaleFactor = (float)Math.Pow(2, logWidth + (logHeight - logWidth) * matchWidthOrHeight);
            }
            if (transform is RectTransform canvas && !(canvas.parent is RectTransform))
            {
                canvas.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
                canvas.sizeDelta = new Vector2(Screen.width, Screen.height) / scaleFactor;
                canvas.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            }
        }
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// This process's resident memory.
        /// </summary>
        public static long GetTotalReservedMemoryLong()
        {
            // Unity reports the memory its own allocators have reserved, not the process working
            // set.
            return Process.GetCurrentProcess().WorkingSet64;
        }

        /// <summary>
        /// What the managed heap holds now.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong()
        {
            // Unity's value counts memory allocated by Unity itself, not the managed heap.
            return GC.GetTotalMemory(false);
        }
    }
}

namespace UnityEngine.Assertions
{
    // Imported by the SyreRix files; nothing in it is called.
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>
    /// Stand-in for the editor's tool that adds an inspector (persistent) listener.
    /// </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.persistent.Add(call);
        }
    }
}
