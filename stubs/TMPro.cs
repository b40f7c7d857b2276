// Stand-in for TextMeshPro (TMPro): a text component that keeps its text, font, size, alignment
// and flags; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public float fontSize = 36;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public bool enableWordWrapping = true;
        public bool isOverlay;
    }
}
