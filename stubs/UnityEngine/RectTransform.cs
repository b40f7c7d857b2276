// Stand-in for Unity's RectTransform and RectTransformUtility: the rect from the parent's rect,
// the anchors, sizeDelta and pivot; the anchored position measured from the anchors; hit tests of
// screen points against the rect's world corners.
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _sizeDelta = new Vector2(100, 100);
        Vector2 _anchoredPosition;
        float _z;

        internal override void TakeOver(Transform old)
        {
            base.TakeOver(old);
            _z = old.localPosition.z;
        }

        public Vector2 anchorMin { get { return _anchorMin; } set { Vector2 was = _anchorMin; _anchorMin = value; if (was != value) { DimensionsChanged(); } } }
        public Vector2 anchorMax { get { return _anchorMax; } set { Vector2 was = _anchorMax; _anchorMax = value; if (was != value) { DimensionsChanged(); } } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { Vector2 was = _sizeDelta; _sizeDelta = value; if (was != value) { DimensionsChanged(); } } }
        public Vector2 anchoredPosition { get { return _anchoredPosition; } set { _anchoredPosition = value; } }

        public Vector2 offsetMin
        {
            get { return _anchoredPosition - _sizeDelta * _pivot; }
            set
            {
                Vector2 offset = value - offsetMin;
                _anchoredPosition += offset * (Vector2.one - _pivot);
                sizeDelta = _sizeDelta - offset;
            }
        }

        public Vector2 offsetMax
        {
            get { return _anchoredPosition + _sizeDelta * (Vector2.one - _pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                _anchoredPosition += offset * _pivot;
                sizeDelta = _sizeDelta + offset;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = ParentSize() * (_anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 p = AnchorReference() + _anchoredPosition;
                return new Vector3(p.x, p.y, _z);
            }
            set
            {
                _anchoredPosition = (Vector2)value - AnchorReference();
                _z = value.z;
            }
        }

        Vector2 ParentSize()
        {
            return parent is RectTransform p ? new Vector2(p.rect.width, p.rect.height) : Vector2.zero;
        }

        /// <summary>
        /// The point among the anchors that the pivot picks, in the parent's local space.
        /// </summary>
        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            Vector2 anchor = _anchorMin + (_anchorMax - _anchorMin) * _pivot;
            return new Vector2(r.x + r.width * anchor.x, r.y + r.height * anchor.y);
        }

        /// <summary>
        /// Tells the UI components of this object and of the children whose size follows it,
        /// as Unity does when a rect changes size.
        /// </summary>
        void DimensionsChanged()
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in gameObject.components.ToArray())
            {
                if (c is Behaviour b && b.awoken && b.enabled)
                {
                    Engine.Invoke(b, "OnRectTransformDimensionsChange");
                }
            }
            foreach (Transform child in _children.ToArray())
            {
                if (child is RectTransform r && r._anchorMin != r._anchorMax)
                {
                    r.DimensionsChanged();
                }
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Without a camera the screen point is taken in the canvas's world space (an overlay
        /// canvas, one unit a pixel); with one, it is put through the camera first.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 point = cam == null ? screenPoint : (Vector2)cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            Vector2 local = rect.InverseTransformPoint(new Vector3(point.x, point.y, rect.position.z));
            return rect.rect.Contains(local);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }
    }
}
