/*
 * Tests the debug overlays against real Debug calls and frames. Load builds one inactive canvas
 * carrying DebugController, DebugScreen, DebugFPS and DebugButton, fills their fields, optionally
 * adds a DebugFile, and activates the canvas last before returning the requested component.
 * Overlay looks up a child that the controller built, by name. ScreenText and LogFile read back
 * what the screen overlay shows and what was written to debug.log.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DebugTests : Fresh
{
    DebugController _controller;
    GameObject _buttonPrefab;

    /// <summary>
    /// The debug scene: a DebugController canvas with DebugScreen, DebugFPS and DebugButton
    /// beside it, and, unless left out, a DebugFile.
    /// </summary>
    T Load<T>(bool withDebugFile = true, bool overlaysEnabled = true) where T : Component
    {
        var canvas = new GameObject("Debug Canvas");
        // The canvas stays inactive until every field is set, so the components start up with
        // their full configuration.
        canvas.SetActive(false);
        canvas.AddComponent<RectTransform>();
        _controller = canvas.AddComponent<DebugController>();
        var screen = canvas.AddComponent<DebugScreen>();
        Engine.SetField(screen, "_fontAsset", ScriptableObject.CreateInstance<TMP_FontAsset>());
        screen.enabled = overlaysEnabled;
        var fps = canvas.AddComponent<DebugFPS>();
        Engine.SetField(fps, "_platform", true);
        Engine.SetField(fps, "_cpuModel", true);
        Engine.SetField(fps, "_gpuSpec", true);
        Engine.SetField(fps, "_ramSize", true);
        fps.enabled = overlaysEnabled;
        var prefabs = new GameObject("Prefabs");
        // The inactive parent keeps the button prefab asleep; it only serves as a template.
        prefabs.SetActive(false);
        _buttonPrefab = new GameObject("Button");
        _buttonPrefab.AddComponent<RectTransform>();
        _buttonPrefab.AddComponent<Button>();
        _buttonPrefab.transform.SetParent(prefabs.transform);
        Engine.SetField(canvas.AddComponent<DebugButton>(), "_buttonPrefab", _buttonPrefab);
        if (withDebugFile)
        {
            new GameObject("DebugFile").AddComponent<DebugFile>();
        }
        canvas.SetActive(true);
        FirstUseOfDebug();
        return canvas.GetComponent<T>();
    }

    Transform Overlay(string name)
    {
        // Enumerating a Transform yields its direct children; the result is null when no child has
        // that name, which the disabled-overlay test relies on.
        return _controller.transform.Cast<Transform>().FirstOrDefault(t => t.name == name);
    }

    string ScreenText
    {
        get { return Overlay("Debug Screen").GetComponent<TextMeshProUGUI>().text; }
    }

    string LogFile
    {
        get { return File.ReadAllText(Path.Combine(Application.persistentDataPath, "debug.log")); }
    }

    [Fact]
    public void DebugLogReachesTheFileAndTheScreen()
    {
        Load<DebugScreen>();

        Debug.Log("hello");

        // Carriage returns are removed so the comparison holds whatever line ending the file
        // writer uses.
        Assert.Equal("[Log] hello\n", LogFile.Replace("\r", ""));
        Assert.Equal("<#FFFFFFFF>hello</color>\n", ScreenText);
    }

    [Fact]
    public void ScreenKeepsTheLastSevenMessagesInTheirColours()
    {
        DebugScreen screen = Load<DebugScreen>();

        for (int i = 1; i <= 5; i++)
        {
            Debug.Log("log " + i);
        }
        Debug.LogWarning("careful");
        Debug.LogError("broken");
        screen.LogException("thrown");

        // Eight messages are sent and only the last seven are kept, so log 1 drops out. Plain logs
        // are white, the warning yellow, the error red, and the exception shown through
        // LogException purple.
        Assert.Equal("<#FFFFFFFF>log 2</color>\n<#FFFFFFFF>log 3</color>\n<#FFFFFFFF>log 4</color>\n" +
                     "<#FFFFFFFF>log 5</color>\n<#ECE058FF>careful</color>\n<#F95B5BFF>broken</color>\n" +
                     "<#E35BF9FF>thrown</color>\n", ScreenText);
        Assert.Contains("[LogWarning] careful", LogFile);
        Assert.Contains("[LogError] broken", LogFile);
    }

    [Fact]
    public void WithoutADebugFileNothingIsLogged()
    {
        Load<DebugScreen>(withDebugFile: false);

        Debug.LogError("lost");

        Assert.Equal("", ScreenText);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "debug.log")));
    }

    /// <summary>
    /// The frame rates give three colour bands: 64 fps is green, 16 fps yellow, 4 fps red. At 1/64
    /// s a frame, 15.625 ms is shown rounded to 15.63.
    /// </summary>
    [Theory]
    [InlineData(1 / 64f, "<#5BF96FFF>FPS: 64 [15.63 MS]", "<#5BF96FFF>AVG: 64 [15.63 MS]")]
    [InlineData(1 / 16f, "<#ECE058FF>FPS: 16 [62.5 MS]", "<#ECE058FF>AVG: 16 [62.5 MS]")]
    [InlineData(1 / 4f, "<#F95B5BFF>FPS: 4 [250 MS]", "<#F95B5BFF>AVG: 4 [250 MS]")]
    public void FpsTextIsColouredByRate(float frame, string fpsLine, string avgLine)
    {
        Load<DebugFPS>();

        // The first interval counts from the start of the clock; the second is measured alone.
        for (int i = 0; i < 2 * (int)(1.5f / frame); i++)
        {
            // At 1/64 s a frame, 1.5 / frame is 96, so the loop runs 192 frames, which is three
            // seconds of clock; at 1/4 s it runs 12 frames, again three seconds.
            Engine.RunFrame(frame);
        }

        string[] lines = Overlay("Debug FPS").GetComponent<TextMeshProUGUI>().text.Split('\n');
        // Only the first line carries the opening bold tag.
        Assert.Equal("<b>" + fpsLine, lines[0]);
        Assert.Equal(avgLine, lines[1]);
        Assert.Contains("FF>MEM TOTAL: ", lines[2]);
        Assert.Contains("FF>MEM ALLOC: ", lines[3]);
        Assert.StartsWith("<#C3C3C3FF><size=4.5>OS: ", lines[4]);
        Assert.StartsWith("CPU: ", lines[5]);
        // The expected GPU line shows N/A for both shader model and VRAM.
        Assert.Equal("GPU: SM: N/A, VRAM: N/A", lines[6]);
        Assert.StartsWith("RAM: ", lines[7]);
    }

    [Fact]
    public void ClickMirrorsTheOverlayAndUpdateReanchorsIt()
    {
        Load<DebugScreen>();
        Transform screen = Overlay("Debug Screen");
        Transform fps = Overlay("Debug FPS");
        Assert.Equal(new Vector2(0, 1), ((RectTransform)screen).anchorMin);
        Assert.Equal(TextAlignmentOptions.TopLeft, screen.GetComponent<TextMeshProUGUI>().alignment);

        // Both overlays are clicked before a single frame runs, so the re-anchoring for both is
        // checked after one update.
        screen.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
        fps.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
        Engine.RunFrame(Frame);

        Assert.Equal(new Vector2(1, 1), ((RectTransform)screen).anchorMax);
        Assert.Equal(new Vector2(1, 1), ((RectTransform)screen).pivot);
        Assert.Equal(TextAlignmentOptions.TopRight, screen.GetComponent<TextMeshProUGUI>().alignment);
        Assert.Equal(new Vector2(1, 1), ((RectTransform)fps).anchorMin);
        // After the update the FPS overlay is expected first among the siblings and the screen
        // overlay last.
        Assert.Equal(0, fps.GetSiblingIndex());
        Assert.Equal(_controller.transform.childCount - 1, screen.GetSiblingIndex());
    }

    [Fact]
    public void DebugButtonIsAnchoredAtItsCorner()
    {
        DebugButton button = Load<DebugButton>();

        Transform demo = Overlay("Demo Button");
        // The demo button that DebugButton builds must be the same object it exposes as
        // ButtonHandle.
        Assert.Same(demo.GetComponent<Button>(), button.ButtonHandle);
        Assert.Equal(new Vector2(1, 1), ((RectTransform)demo).anchorMin);
    }

    [Fact]
    public void DisabledOverlaysBuildNothingEvenWhenEnabledLater()
    {
        DebugFPS fps = Load<DebugFPS>(overlaysEnabled: false);
        Assert.Null(Overlay("Debug FPS"));

        // Enabling both overlays after start-up must not build them. File logging still works,
        // which shows the DebugFile is unaffected.
        fps.enabled = true;
        fps.GetComponent<DebugScreen>().enabled = true;
        Run(2);
        Debug.Log("later");

        Assert.Null(Overlay("Debug FPS"));
        Assert.Null(Overlay("Debug Screen"));
        Assert.Equal("[Log] later\n", LogFile.Replace("\r", ""));
    }
}
