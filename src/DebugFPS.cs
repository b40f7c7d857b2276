/*
 * Builds an on-screen stats readout. On Awake it creates a GameObject with a RectTransform, a
 * Button and a TextMeshPro label, and the DebugController places it at the chosen anchor. Update
 * counts frames, and once per _updateInterval seconds of real time it computes current and
 * running-average FPS, colour-codes them and the memory figures, appends any enabled device lines
 * and writes the label in one assignment. A click swaps the anchor side, and Update re-anchors on
 * the next frame.
 */
using System.Diagnostics;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(DebugController))]
public class DebugFPS : MonoBehaviour
{
    [SerializeField]
    private DebugController.AnchorType _anchor;
    /// <summary>
    /// Last anchor actually applied; Update compares it with _anchor so an inspector edit or a
    /// click re-anchors the label once rather than every frame.
    /// </summary>
    private DebugController.AnchorType _previousAnchor;
    [SerializeField]
    private TMP_FontAsset _fontAsset;

    [SerializeField]
    private float _updateInterval = 1.0f;
    /// <summary>
    /// Real-time timestamp of the last report; frames counted since then divided by the elapsed
    /// time give the interval's FPS.
    /// </summary>
    private float _lastInterval = 0.0f;
    private int _frames = 0;
    /// <summary>
    /// TextMeshPro rich-text colour tags; Update picks one per line from fixed thresholds.
    /// </summary>
    private string _goodColor = "<#5BF96FFF>";
    private string _warningColor = "<#ECE058FF>";
    private string _errorColor = "<#F95B5BFF>";
    private string _fpsColor;
    private string _fpsAvgColor;
    private string _memColor;
    private string _deviceColor = "<#C3C3C3FF>";
    /// <summary>
    /// Running sum of every reported FPS value and the number of reports; their quotient is the AVG
    /// line, which is never reset and so averages all intervals since the component started.
    /// </summary>
    private float _framesAvg = 0.0f;
    private float _framesAvgTick = 0.0f;
    [SerializeField]
    private float _primaryFontSize = 4.5f;
    [SerializeField]
    private float _secondaryFontSize = 4.5f;
    [SerializeField]
    private bool _fpsData = true;
    [SerializeField]
    private bool _editor = false;
    [SerializeField]
    private bool _platform;
    [SerializeField]
    private bool _cpuModel;
    [SerializeField]
    private bool _gpuModel;
    [SerializeField]
    private bool _gpuApi;
    [SerializeField]
    private bool _gpuSpec;
    [SerializeField]
    private bool _ramSize;
    [SerializeField]
    private bool _screenData;
    [SerializeField]
    private bool _deviceModel;
    [SerializeField]
    private bool _memory = true;

    private RectTransform _rectTransform;
    private Button _button;
    private TextMeshProUGUI _text;
    private StringBuilder _stringBuilder;
    private DebugController _debugController;

    private void Awake()
    {
        // If the component is disabled at Awake, nothing is created and _stringBuilder stays null,
        // which Update checks before doing anything.
        if (!enabled)
        {
            return;
        }

        _stringBuilder = new StringBuilder();
        // Takes the first DebugController found in the scene, which need not be the one required
        // on this GameObject.
        _debugController = FindObjectOfType<DebugController>();

        var instance = new GameObject("Debug FPS");
        _rectTransform = instance.AddComponent<RectTransform>();
        _button = instance.AddComponent<Button>();
        // Makes the whole readout clickable; each click goes through ChangeAnchorPosition.
        _button.onClick.AddListener(ChangeAnchorPosition);
        _text = instance.AddComponent<TextMeshProUGUI>();

        if (_fontAsset != null)
        {
            _text.font = _fontAsset;
        }

        _text.enableWordWrapping = false;
        _text.fontSize = _primaryFontSize;
        _text.isOverlay = true;
        _debugController.SetAnchorPosition(_anchor, _rectTransform, _text);
        _previousAnchor = _anchor;
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (_stringBuilder == null)
        {
            return;
        }

        if (_anchor != _previousAnchor)
        {
            _debugController.SetAnchorPosition(_anchor, _rectTransform, _text);
            // Top anchors move to the front of the sibling list and all others to the back, which
            // changes their draw order among siblings.
            if (_anchor == DebugController.AnchorType.TopLeft || _anchor == DebugController.AnchorType.TopCenter ||
                _anchor == DebugController.AnchorType.TopRight)
            {
                _rectTransform.SetAsFirstSibling();
            }
            else
            {
                _rectTransform.SetAsLastSibling();
            }
            _previousAnchor = _anchor;
        }

        // Keeps the label in step with _primaryFontSize if that value is edited at runtime.
        if (_text.fontSize != _primaryFontSize)
        {
            _text.fontSize = _primaryFontSize;
        }

        _frames++;
        float timeNow = Time.realtimeSinceStartup;
        // Example: with a 1 s interval, 58 frames over 1.02 s give fps ≈ 56.9 and ms = 1000 / 56.9
        // ≈ 17.58; the Max guard keeps ms finite when fps is 0.
        if (timeNow > _lastInterval +
            _updateInterval)
        {
            float fps = _frames / (timeNow - _lastInterval);
            float ms = 1000.0f / Mathf.Max(fps, 0.00001f);

            _framesAvgTick++;
            _framesAvg += fps;
            // The average is truncated to an int before msAvg is derived. After reports of 60 and
            // 45 FPS, _framesAvg is 105, fpsAvg is 52 and msAvg shows 19.23.
            int fpsAvg = (int)(_framesAvg / _framesAvgTick);
            float msAvg = 1000.0f / Mathf.Max(fpsAvg, 0.00001f);
            string avgFormatted = fpsAvg.ToString();
            string msAvgFormatted = msAvg.ToString("#.##");

            // Below 10 FPS gets the error colour, 10 up to 30 the warning colour, and 30 or more
            // the good colour; the average line uses the same bands.
            if (fps < 10)
            {
                _fpsColor = _errorColor;
            }
            else if (fps < 30)
            {
                _fpsColor = _warningColor;
            }
            else
            {
                _fpsColor = _goodColor;
            }

            if (fpsAvg < 10)
            {
                _fpsAvgColor = _errorColor;
            }
            else if (fpsAvg < 30)
            {
                _fpsAvgColor = _warningColor;
            }
            else
            {
                _fpsAvgColor = _goodColor;
            }

            _stringBuilder.Length = 0;

            // Without a custom font, the whole readout is wrapped in bold tags, and the closing
            // tag is added after the device lines.
            if (_fontAsset == null)
            {
                _stringBuilder.Append("<b>");
            }

            if (_fpsData)
            {
                // Format "#" rounds to a whole number and prints nothing for 0; "#.##" keeps up to
                // two decimals, so 16.666 becomes 16.67.
                _stringBuilder.Append(_fpsColor).Append("FPS: ").Append(fps.ToString("#")).Append(" [").Append(
                    ms.ToString("#.##")).Append(" MS]\n");
                _stringBuilder.Append(_fpsAvgColor).Append("AVG: ").Append(avgFormatted).Append(" [").Append(
                    msAvgFormatted).Append(" MS]\n");
            }

            if (_memory)
            {
                // Dividing by 1048576 (1024 × 1024) turns bytes into megabytes. Both memory lines
                // share one colour chosen from the reserved total: under 25 MB good, under 50 MB
                // warning, otherwise error.
                float bytes = (Profiler.GetTotalReservedMemoryLong() / 1048576f);
                string bytesFormatted = bytes.ToString("#.##");
                float bytesAlloc = (Profiler.GetTotalAllocatedMemoryLong() / 1048576f);
                string bytesAllocFormatted = bytesAlloc.ToString("#.##");
                if (bytes < 25)
                {
                    _memColor = _goodColor;
                }
                else if (bytes < 50)
                {
                    _memColor = _warningColor;
                }
                else
                {
                    _memColor = _errorColor;
                }
                _stringBuilder.Append(_memColor).Append("MEM TOTAL: ").Append(bytesFormatted).Append(" MB\n");
                _stringBuilder.Append(_memColor).Append("MEM ALLOC: ").Append(bytesAllocFormatted).Append(" MB\n");
            }

            // Device specification...
            _stringBuilder.Append(_deviceColor);
            _stringBuilder.Append("<size=").Append(_secondaryFontSize).Append(">");

            if (_platform)
            {
                _stringBuilder.Append("OS: ").Append(SystemInfo.operatingSystem).Append(" [").Append(Application.platform).Append(
                    "]\n");
            }

            if (_cpuModel)
            {
                _stringBuilder.Append("CPU: ").Append(SystemInfo.processorType).Append(" [").Append(
                    SystemInfo.processorCount).Append(" cores]\n");
            }

            if (_gpuModel)
            {
                _stringBuilder.Append("GPU: ").Append(SystemInfo.graphicsDeviceName).Append("\n");
            }

            if (_gpuApi)
            {
                _stringBuilder.Append("GPU: ").Append(SystemInfo.graphicsDeviceVersion).Append(" [").Append(
                    SystemInfo.graphicsDeviceType).Append("]\n");
            }

            if (_gpuSpec)
            {
                _stringBuilder.Append("GPU: SM: ");
                int num = SystemInfo.graphicsShaderLevel;
                // Shader level is a two-digit number split into major and minor, so 45 prints as
                // 4.5; values outside 10–99 print N/A, as does a VRAM size of 0 or less.
                if (num >= 10 && num <= 99)
                {
                    _stringBuilder.Append((num / 10).ToString()).Append('.').Append((num % 10).ToString());
                }
                else
                {
                    _stringBuilder.Append("N/A");
                }

                _stringBuilder.Append(", VRAM: ");
                num = SystemInfo.graphicsMemorySize;
                if (num > 0)
                {
                    _stringBuilder.Append(num.ToString()).Append(" MB\n");
                }
                else
                {
                    _stringBuilder.Append("N/A\n");
                }
            }

            if (_ramSize)
            {
                // The RAM line is left out entirely when the reported size is not positive.
                int num = SystemInfo.systemMemorySize;
                if (num > 0)
                {
                    _stringBuilder.Append("RAM: ").Append(num.ToString()).Append(" MB\n");
                }
            }

            if (_screenData)
            {
                Resolution resolution = Screen.currentResolution;
                _stringBuilder.Append("SCR: ").Append(resolution.width.ToString()).Append("x").Append(
                        resolution.height.ToString()).Append("@").Append(resolution.refreshRate.ToString()).Append(
                        "Hz [window size: ").Append(Screen.width.ToString()).Append("x").Append(Screen.height.ToString());
                float dpi = Screen.dpi;
                // DPI is added only when the platform reports a positive value; otherwise the
                // bracket is closed without it.
                if (dpi > 0)
                {
                    _stringBuilder.Append(", DPI: ").Append(dpi.ToString()).Append("]\n");
                }
                else
                {
                    _stringBuilder.Append("]\n");
                }
            }

            if (_deviceModel)
            {
                _stringBuilder.Append("Model: ").Append(SystemInfo.deviceModel).Append("\n");
            }

            if (_fontAsset == null)
            {
                _stringBuilder.Append("</b>");
            }

            _text.text = _stringBuilder.ToString();

            _frames = 0;
            _lastInterval = timeNow;
        }
    }

    /// <summary>
    /// Swaps left and right for the four corner anchors and keeps top or bottom. Any other anchor,
    /// such as TopCenter, is left as is, so clicks then do nothing.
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
