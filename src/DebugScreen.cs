/*
 * Builds a tappable text overlay in Awake, lets the scene's DebugController place it, and fills it
 * with a rolling list of colour-tagged messages. The four public log methods differ only in the
 * colour tag they prepend. Each one trims the list, appends the new entry and rewrites the whole
 * text from the list. Update re-applies placement and sibling order whenever _anchor differs from
 * the last applied value. That change can come from the inspector or from a tap on the overlay.
 */
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rolling on-screen log holding at most _maxMessages coloured entries, oldest dropped first.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(DebugController))]
public class DebugScreen : MonoBehaviour
{
    [SerializeField]
    private DebugController.AnchorType _anchor;
    private DebugController.AnchorType _previousAnchor;
    [SerializeField]
    private TMP_FontAsset _fontAsset;
    [SerializeField]
    private int _maxMessages = 7;
    [SerializeField]
    private float _fontSize = 4.5f;

    private string _normalColor = "<#FFFFFFFF>";
    private string _warningColor = "<#ECE058FF>";
    private string _errorColor = "<#F95B5BFF>";
    private string _exceptionColor = "<#E35BF9FF>";

    private RectTransform _rectTransform;
    private Button _button;
    private TextMeshProUGUI _text;
    private List<string> _textList;
    private DebugController _debugController;

    void Awake()
    {
        // When the component starts disabled, nothing is created: the overlay object, _text,
        // _rectTransform and _textList all stay unset.
        if (!enabled)
        {
            return;
        }

        // Takes the first DebugController found in the scene, which need not be the one
        // RequireComponent adds to this object.
        _debugController = FindObjectOfType<DebugController>();

        var instance = new GameObject("Debug Screen");
        _rectTransform = instance.AddComponent<RectTransform>();
        _button = instance.AddComponent<Button>();
        // A tap only changes _anchor; the overlay actually moves on the next Update, when the
        // changed value is noticed.
        _button.onClick.AddListener(ChangeAnchorPosition);
        _text = instance.AddComponent<TextMeshProUGUI>();

        if (_fontAsset != null)
        {
            _text.font = _fontAsset;
        }

        _text.enableWordWrapping = false;
        _text.fontSize = _fontSize;
        _text.isOverlay = true;
        _debugController.SetAnchorPosition(_anchor, _rectTransform, _text);
        // Top anchors go to the last sibling and others to the first, the reverse of DebugFPS, and
        // the same rule is reapplied in Update on each anchor change.
        if (_anchor == DebugController.AnchorType.TopLeft || _anchor == DebugController.AnchorType.TopCenter ||
                _anchor == DebugController.AnchorType.TopRight)
        {
            _rectTransform.SetAsLastSibling();
        }
        else
        {
            _rectTransform.SetAsFirstSibling();
        }
        // Recording the applied anchor here keeps Update from repeating the same placement on the
        // first frame.
        _previousAnchor = _anchor;

        // Log calls before Awake, or on a component disabled at load, find this list null and
        // do nothing.
        _textList = new List<string>();
    }

    private void Start()
    {

    }

    private void Update()
    {
        // Comparing against the last applied anchor means placement and sibling order are
        // recomputed only on a change, not every frame.
        if (_anchor != _previousAnchor)
        {
            _debugController.SetAnchorPosition(_anchor, _rectTransform, _text);
            if (_anchor == DebugController.AnchorType.TopLeft || _anchor == DebugController.AnchorType.TopCenter ||
                _anchor == DebugController.AnchorType.TopRight)
            {
                _rectTransform.SetAsLastSibling();
            }
            else
            {
                _rectTransform.SetAsFirstSibling();
            }
            _previousAnchor = _anchor;
        }
    }

    public void Log(object message)
    {
        if (_textList == null)
        {
            return;
        }

        // Example: Log("hi") stores "<#FFFFFFFF>hi</color>\n". A null message concatenates as
        // empty text, so it still takes a slot in the list.
        var text = _normalColor + message + "</color>\n";
        // Drops the oldest entry before adding so the count never exceeds _maxMessages; with a
        // limit of 0 or less, only the newest entry is kept.
        if (_textList.Count >= _maxMessages && _textList.Count > 0)
        {
            _textList.RemoveAt(0);
        }

        _textList.Add(text);
        // The full text is rebuilt from the list on every call, so each message costs work
        // proportional to the messages held.
        _text.text = string.Empty;
        // Appending to _text.text inside the loop assigns the text property once per held entry,
        // on top of the reset above.
        for (int i = 0; i < _textList.Count; ++i)
        {
            _text.text += _textList[i];
        }
    }

    public void LogWarning(object message)
    {
        if (_textList == null)
        {
            return;
        }

        var text = _warningColor + message + "</color>\n";
        if (_textList.Count >= _maxMessages && _textList.Count > 0)
        {
            _textList.RemoveAt(0);
        }

        _textList.Add(text);
        _text.text = string.Empty;
        for (int i = 0; i < _textList.Count; ++i)
        {
            _text.text += _textList[i];
        }
    }

    public void LogError(object message)
    {
        if (_textList == null)
        {
            return;
        }

        var text = _errorColor + message + "</color>\n";
        if (_textList.Count >= _maxMessages && _textList.Count > 0)
        {
            _textList.RemoveAt(0);
        }

        // This method clears the text before adding to the list, while Log adds first; the output
        // is the same because the loop rebuilds everything.
        _text.text = string.Empty;
        _textList.Add(text);
        for (int i = 0; i < _textList.Count; ++i)
        {
            _text.text += _textList[i];
        }
    }

    public void LogException(object message)
    {
        if (_textList == null)
        {
            return;
        }

        var text = _exceptionColor + message + "</color>\n";
        if (_textList.Count >= _maxMessages && _textList.Count > 0)
        {
            _textList.RemoveAt(0);
        }

        // This follows the same order as LogError: clear the text, add the entry, then rebuild the
        // text from the whole list.
        _text.text = string.Empty;
        _textList.Add(text);
        for (int i = 0; i < _textList.Count; ++i)
        {
            _text.text += _textList[i];
        }
    }

    /// <summary>
    /// Swaps left and right on the same edge. TopCenter and any other anchor not listed stay as
    /// they are, so tapping such an overlay changes nothing.
    /// </summary>
    private void ChangeAnchorPosition()
    {
        if (_anchor == DebugController.AnchorType.TopLeft)
        {
            _anchor = DebugController.AnchorType.TopRight;
        }
        else if (_anchor == DebugController.AnchorType.TopRight)
        {
            _anchor = DebugController.AnchorType.TopLeft;
        }
        else if (_anchor == DebugController.AnchorType.BottomLeft)
        {
            _anchor = DebugController.AnchorType.BottomRight;
        }
        else if (_anchor == DebugController.AnchorType.BottomRight)
        {
            _anchor = DebugController.AnchorType.BottomLeft;
        }
    }
}
