/*
 * Places RectTransforms at one of six anchor points of this object. GetAnchorPoint maps each
 * AnchorType to normalized coordinates. SetAnchorPosition reparents the rect under this transform,
 * sets both anchors and the pivot to that point and zeroes the offset, so the rect sits flush
 * against that corner or edge middle. The overload also aligns a text to the same side.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Holds the debug overlays on its own canvas, each anchored at a corner or edge middle.
/// </summary>
[DisallowMultipleComponent]
public class DebugController : MonoBehaviour
{
    public enum AnchorType
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public void SetAnchorPosition(AnchorType anchor, RectTransform rectTransform)
    {
        Vector2 point = GetAnchorPoint(anchor);
        // Passing false keeps the rect's local values, so the anchors set next are relative to
        // this transform.
        rectTransform.SetParent(transform, false);
        rectTransform.anchorMin = point;
        rectTransform.anchorMax = point;
        // With the pivot equal to the anchor, e.g. TopRight at (1, 1), a zero anchoredPosition
        // puts the rect's top right corner on the parent's top right corner.
        rectTransform.pivot = point;
        rectTransform.anchoredPosition = Vector2.zero;
    }

    public void SetAnchorPosition(AnchorType anchor, RectTransform rectTransform, TextMeshProUGUI text)
    {
        SetAnchorPosition(anchor, rectTransform);
        if (anchor == AnchorType.TopLeft)
        {
            text.alignment = TextAlignmentOptions.TopLeft;
        }
        else if (anchor == AnchorType.TopCenter)
        {
            text.alignment = TextAlignmentOptions.Top;
        }
        else if (anchor == AnchorType.TopRight)
        {
            text.alignment = TextAlignmentOptions.TopRight;
        }
        else if (anchor == AnchorType.BottomLeft)
        {
            text.alignment = TextAlignmentOptions.BottomLeft;
        }
        else if (anchor == AnchorType.BottomCenter)
        {
            text.alignment = TextAlignmentOptions.Bottom;
        }
        else
        {
            text.alignment = TextAlignmentOptions.BottomRight;
        }
    }

    Vector2 GetAnchorPoint(AnchorType anchor)
    {
        if (anchor == AnchorType.TopLeft)
        {
            return new Vector2(0f, 1f);
        }
        else if (anchor == AnchorType.TopCenter)
        {
            return new Vector2(0.5f, 1f);
        }
        else if (anchor == AnchorType.TopRight)
        {
            return new Vector2(1f, 1f);
        }
        else if (anchor == AnchorType.BottomLeft)
        {
            return new Vector2(0f, 0f);
        }
        else if (anchor == AnchorType.BottomCenter)
        {
            return new Vector2(0.5f, 0f);
        }

        // BottomRight and any value not matched above both return (1, 0).
        return new Vector2(1f, 0f);
    }
}
