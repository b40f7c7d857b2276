/*
 * Drives the PowerButton, PowerJoystick and PowerDPad touch controls with no input system: each
 * control is built on a scaled canvas and fed pointer events directly, or through Input.touches
 * and the mouse when the platform or editor flag is set. TouchFixture builds the canvas, child
 * rects and images, records UnityEvents into Events, and shares one PointerEventData between
 * Press, Release and drags. Each test class wires a control by hand or loads the joystick scene,
 * runs a frame so layout is done, then checks events, axis values, fills and sizes after counted
 * 1/16 s frames.
 */
using System;
using System.Collections.Generic;
using SyreRix;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A canvas (CanvasScaler, reference 1920x1080) holding a control with its child RectTransforms
/// and Images, as the control's prefab has them, and a main camera of the given pixel size.
/// </summary>
public abstract class TouchFixture : Fresh
{
    /// <summary>
    /// Names logged by Listen in the order the control invokes its UnityEvents; tests compare whole
    /// sequences against this list.
    /// </summary>
    protected readonly List<string> Events = new List<string>();
    /// <summary>
    /// Shared by Press, Release and the tests' direct OnDrag calls, so a release reports the last
    /// position set by either.
    /// </summary>
    protected readonly PointerEventData Pointer = new PointerEventData(null);

    /// <summary>
    /// Sets the screen and the main camera to the given pixel size. The canvas is created inactive,
    /// so a control added under it stays disabled until Load has set every reference and activates
    /// it. The CanvasScaler scales from a 1920x1080 reference.
    /// </summary>
    protected static RectTransform Canvas(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.pixelWidth = width;
        camera.pixelHeight = height;
        var canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        var scaler = canvas.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(1920, 1080);
        return canvas.AddComponent<RectTransform>();
    }

    /// <summary>
    /// With stretch the anchors span the whole parent and the size delta is zero, so the rect
    /// covers its parent exactly; otherwise it keeps the default anchors.
    /// </summary>
    protected static RectTransform Child(Transform parent, string name, bool stretch = false)
    {
        var rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        if (stretch)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
        }
        return rect;
    }

    protected static Image Image(Transform parent, string name)
    {
        return Child(parent, name).gameObject.AddComponent<Image>();
    }

    /// <summary>
    /// Four images named 0 to 3 under one parent, the form of the effect image arrays the DPad
    /// takes.
    /// </summary>
    protected static Image[] Images(Transform parent)
    {
        return new[] { Image(parent, "0"), Image(parent, "1"), Image(parent, "2"), Image(parent, "3") };
    }

    /// <summary>
    /// Adds a persistent listener, so the name is logged each time the control invokes the event.
    /// </summary>
    protected void Listen(UnityEngine.Events.UnityEvent unityEvent, string name)
    {
        UnityEventTools.AddPersistentListener(unityEvent, () => Events.Add(name));
    }

    protected void Press(IPointerDownHandler control, Vector2 at)
    {
        Pointer.position = at;
        control.OnPointerDown(Pointer);
    }

    protected void Release(IPointerUpHandler control)
    {
        control.OnPointerUp(Pointer);
    }

    /// <summary>
    /// World position plus the rect's local centre, scaled by lossyScale. On these canvases that is
    /// the screen point in the middle of the rect, which tests press as a hit inside it.
    /// </summary>
    protected static Vector2 Centre(RectTransform rect)
    {
        return (Vector2)rect.position + rect.rect.center * (Vector2)rect.lossyScale;
    }
}

public class PowerButtonTests : TouchFixture
{
    PowerButton _button;

    /// <summary>
    /// Sets every reference on the hierarchy built by hand, places the button at 0.1 of the
    /// landscape width and height, and hooks each UnityEvent to Events. The optional callback
    /// changes settings before activation. InitButton and one frame then leave the layout and state
    /// ready.
    /// </summary>
    PowerButton Load(int width = 1920, int height = 1080, Action<PowerButton> inspector = null)
    {
        RectTransform canvas = Canvas(width, height);
        RectTransform root = Child(canvas, "PowerButton", true);
        _button = root.gameObject.AddComponent<PowerButton>();
        PowerButton b = _button;
        b.buttonName = "Fire";
        b.buttonRectTransform = Child(root, "Button");
        b.touchAreaRectTransform = Child(b.buttonRectTransform, "Touch Area");
        b.buttonImage = Image(b.buttonRectTransform, "Image");
        b.buttonButtonRectTransform = (RectTransform)b.buttonImage.transform;
        b.buttonUnderlayImage = Image(b.buttonRectTransform, "Underlay");
        b.buttonUnderlayRectTransform = (RectTransform)b.buttonUnderlayImage.transform;
        b.buttonOverlayAImage = Image(b.buttonRectTransform, "Overlay A");
        b.buttonOverlayARectTransform = (RectTransform)b.buttonOverlayAImage.transform;
        b.buttonOverlayBImage = Image(b.buttonRectTransform, "Overlay B");
        b.buttonOverlayBRectTransform = (RectTransform)b.buttonOverlayBImage.transform;
        b.buttonPowerUpImage = Image(b.buttonRectTransform, "Power Up");
        b.buttonPowerUpRectTransform = (RectTransform)b.buttonPowerUpImage.transform;
        b.buttonRefreshImage = Image(b.buttonRectTransform, "Refresh");
        b.buttonRefreshRectTransform = (RectTransform)b.buttonRefreshImage.transform;
        b.buttonRefreshFillImage = Image(b.buttonRefreshRectTransform, "Refresh Fill");
        b.buttonShadowImage = Image(b.buttonRectTransform, "Shadow");
        b.buttonShadowRectTransform = (RectTransform)b.buttonShadowImage.transform;
        b.buttonPositionXLandscapeSlider = 0.1f;
        b.buttonPositionYLandscapeSlider = 0.1f;
        Listen(b.onPowerButtonDown, "down");
        Listen(b.onPowerButtonUp, "up");
        Listen(b.onTap, "tap");
        Listen(b.onHoldAndRelease, "hold");
        Listen(b.onPowerUp, "power up");
        Listen(b.onRefreshed, "refreshed");
        inspector?.Invoke(b);
        canvas.gameObject.SetActive(true);
        b.InitButton();
        Engine.RunFrame(Frame);
        return b;
    }

    Vector2 Inside
    {
        get { return Centre(_button.buttonRectTransform); }
    }

    /// <summary>
    /// A press at (1000, 900) is outside the button and raises nothing. At 1920x1080 the 0.1
    /// sliders place it at (192, 108), and with a size of 288 its centre is 144 further along each
    /// axis.
    /// </summary>
    [Fact]
    public void PressInsideRaisesDownAndReleaseRaisesUp()
    {
        PowerButton button = Load();

        Press(button, new Vector2(1000, 900));
        Release(button);
        Assert.Empty(Events);
        Press(button, Inside);
        Assert.Equal(PowerButton.ButtonState.PRESSED, button.buttonState);
        Release(button);

        Assert.Equal(new[] { "down", "up" }, Events);
        Assert.Equal(new Vector2(288, 288), button.buttonRectTransform.sizeDelta);
        Assert.Equal(new Vector3(192, 108, 0), button.buttonRectTransform.localPosition);
        Assert.Equal(new Vector2(192 + 144, 108 + 144), Inside);
    }

    /// <summary>
    /// After two taps 4 frames apart exactly one "tap" has been raised. Two more taps 10 frames
    /// (0.625 s) apart raise no further tap.
    /// </summary>
    [Fact]
    public void TapsCountOnlyWithinTimeToTap()
    {
        PowerButton button = Load(inspector: b => b.useTapEvents = true);

        Press(button, Inside);
        Release(button);
        Run(0.25f);
        Press(button, Inside);
        Release(button);
        Assert.Single(Events, "tap");
        Run(0.25f);
        Press(button, Inside);
        Release(button);
        Run(0.625f);
        Press(button, Inside);
        Release(button);

        Assert.Single(Events, "tap");
    }

    /// <summary>
    /// A 16-frame hold raises no "hold". A 33-frame (2.0625 s) hold does, with "hold" raised
    /// between "down" and "up".
    /// </summary>
    [Fact]
    public void HoldAndReleaseFiresOnlyAfterHoldTime()
    {
        PowerButton button = Load(inspector: b => b.useHoldAndReleaseEvents = true);

        Press(button, Inside);
        Run(1);
        Release(button);
        Assert.DoesNotContain("hold", Events);
        Press(button, Inside);
        Run(2.0625f);
        Release(button);

        Assert.Equal(new[] { "down", "up", "down", "hold", "up" }, Events);
    }

    /// <summary>
    /// After 1 s held, the fill is (1 - 0.5 delay) / 1 s = 0.5. Two frames after release it drains
    /// at speed 2 to about 0.5 - 0.25 = 0.25, and within 1 s it is empty with no event. A 2 s hold
    /// fills to 1, and releasing fires "power up" and resets the fill to 0.
    /// </summary>
    [Fact]
    public void PowerUpFillsAfterItsDelayFiresWhenFullAndDrainsWhenReleasedEarly()
    {
        PowerButton button = Load(inspector: b =>
        {
            b.usePowerUpEfx = true;
            b.powerUpDelay = 0.5f;
            b.powerUpTime = 1;
            b.powerUpCancelSpeed = 2;
        });

        Press(button, Inside);
        Run(1);
        Assert.Equal(0.5f, button.buttonPowerUpImage.fillAmount, 3);
        Release(button);
        Run(0.125f);
        Assert.InRange(button.buttonPowerUpImage.fillAmount, 0.2f, 0.3f);
        Run(1);
        Assert.True(button.buttonPowerUpImage.fillAmount <= 0);
        Assert.DoesNotContain("power up", Events);

        Press(button, Inside);
        Run(2);
        Assert.Equal(1, button.buttonPowerUpImage.fillAmount);
        Release(button);
        Run(Frame);
        Assert.Contains("power up", Events);
        Assert.Equal(0, button.buttonPowerUpImage.fillAmount);
    }

    /// <summary>
    /// During the 1 s refresh after a tap, a press leaves the state RELEASED and the refresh image
    /// shown. When it ends, "refreshed" is raised, the image is hidden and presses work again.
    /// </summary>
    [Fact]
    public void RefreshBlocksPressesUntilRefreshed()
    {
        PowerButton button = Load(inspector: b =>
        {
            b.useRefreshEfx = true;
            b.refreshTime = 1;
        });

        Press(button, Inside);
        Release(button);
        Run(0.5f);
        Press(button, Inside);
        Assert.Equal(PowerButton.ButtonState.RELEASED, button.buttonState);
        Assert.True(button.buttonRefreshImage.enabled);
        Run(0.5f);
        Assert.Equal(new[] { "down", "up", "refreshed" }, Events);
        Assert.False(button.buttonRefreshImage.enabled);
        Press(button, Inside);

        Assert.Equal(PowerButton.ButtonState.PRESSED, button.buttonState);
    }

    /// <summary>
    /// The static delegates record auto-fire repeats, which the instance UnityEvents do not show.
    /// The first 0.5 s hold and its release give the first six entries and the second press gives
    /// the last. Turning the object off and on leaves it RELEASED, with no repeats in the last 8
    /// frames.
    /// </summary>
    [Fact]
    public void AutoFireRepeatsUpThenDownOnlyWhileHeld()
    {
        PowerButton button = Load(inspector: b =>
        {
            b.autoFire = true;
            b.autoFireDelay = 0.25f;
        });
        var fired = new List<string>();
        PowerButton.OnPowerButtonDownAction down = sender => fired.Add("down");
        PowerButton.OnPowerButtonUpAction up = sender => fired.Add("up");
        PowerButton.OnPowerButtonDown += down;
        PowerButton.OnPowerButtonUp += up;
        try
        {
            Press(button, Inside);
            Run(0.5f);
            Release(button);
            Run(0.5f);
            Press(button, Inside);
            button.gameObject.SetActive(false);
            button.gameObject.SetActive(true);
            Run(0.5f);
        }
        finally
        {
            PowerButton.OnPowerButtonDown -= down;
            PowerButton.OnPowerButtonUp -= up;
        }

        Assert.Equal(new[] { "down", "up", "down", "up", "down", "up", "down" }, fired);
        Assert.Equal(PowerButton.ButtonState.RELEASED, button.buttonState);
    }

    /// <summary>
    /// While pressed, axisValue holds 1, or -1 with negativeAxis; one frame after release it is
    /// back to 0.
    /// </summary>
    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, -1)]
    public void ButtonToAxisHoldsItsValueWhilePressed(bool negative, float value)
    {
        PowerButton button = Load(inspector: b =>
        {
            b.buttonToAxis = true;
            b.negativeAxis = negative;
        });

        Press(button, Inside);
        Run(Frame);
        Assert.Equal(value, button.axisValue);
        Release(button);
        Run(Frame);
        Assert.Equal(0, button.axisValue);
    }

    /// <summary>
    /// In portrait the size is still 288, and RightTop puts the pivot at the top-right corner. X 2
    /// acts as 1, moving the button the full 1080 width left, and Y 0.5 moves it 960 down. Size 5
    /// gives 864, which is 3 times 288, so both setters clamp.
    /// </summary>
    [Fact]
    public void PortraitLayoutAndClampedSetters()
    {
        PowerButton button = Load(1080, 1920, b => b.buttonPortraitAlignment = PowerButton.ButtonPortraitAlignment.RightTop);

        Assert.Equal(new Vector2(288, 288), button.buttonRectTransform.sizeDelta);
        Assert.Equal(new Vector2(1, 1), button.buttonRectTransform.pivot);
        button.SetButtonPositionPortraitX(2);
        button.SetButtonPositionPortraitY(0.5f);
        button.SetButtonSizePortrait(5);

        Assert.Equal(new Vector3(-1080, -960, 0), button.buttonRectTransform.localPosition);
        Assert.Equal(new Vector2(864, 864), button.buttonRectTransform.sizeDelta);
    }

    /// <summary>
    /// With the platform set to Android the button reads Input.touches each frame. Only the finger
    /// that began inside (id 3) can release it, so finger 5 ending elsewhere leaves it PRESSED.
    /// </summary>
    [Fact]
    public void AndroidTouchesFollowOnlyThePressingFinger()
    {
        Application.platform = RuntimePlatform.Android;
        PowerButton button = Load();

        Input.touches = new[] { new Touch { fingerId = 3, position = Inside, phase = TouchPhase.Began } };
        Engine.RunFrame(Frame);
        Input.touches = new[] { new Touch { fingerId = 5, position = Vector2.zero, phase = TouchPhase.Ended } };
        Engine.RunFrame(Frame);
        Assert.Equal(PowerButton.ButtonState.PRESSED, button.buttonState);
        Input.touches = new[] { new Touch { fingerId = 3, position = Inside, phase = TouchPhase.Ended } };
        Engine.RunFrame(Frame);

        Assert.Equal(new[] { "down", "up" }, Events);
    }

    /// <summary>
    /// With isEditor set the button follows the left mouse button: held over Inside for one frame,
    /// then let go.
    /// </summary>
    [Fact]
    public void EditorMousePressesAndReleases()
    {
        Application.isEditor = true;
        PowerButton button = Load();

        Input.mousePosition = Inside;
        Input.SetMouseButton(0, true);
        Engine.RunFrame(Frame);
        Input.SetMouseButton(0, false);
        Engine.RunFrame(Frame);

        Assert.Equal(new[] { "down", "up" }, Events);
    }
}

public class PowerJoystickTests : TouchFixture
{
    /// <summary>
    /// The movement range is 115 units, so a drag of (46, -23) gives 46/115 = 0.4 and -23/115 =
    /// -0.2; release sets both back to 0.
    /// </summary>
    [Fact]
    public void PressAndDragGiveAxisValuesAndReleaseResetsThem()
    {
        PowerJoystick joystick = Scene.LoadJoystick(1920, 1080).Joystick;
        Engine.RunFrame(Frame);
        Vector2 centre = Centre(joystick.joystickRectTransform);

        Press(joystick, centre);
        Pointer.position = centre + new Vector2(46, -23);
        joystick.OnDrag(Pointer);

        Assert.Equal(115, joystick.joystickMovementRange);
        Assert.Equal(0.4f, joystick.GetHorizontalAxisValue(), 3);
        Assert.Equal(-0.2f, joystick.GetVerticalAxisValue(), 3);
        Release(joystick);
        Assert.Equal(0, joystick.GetHorizontalAxisValue());
        Assert.Equal(0, joystick.GetVerticalAxisValue());
    }

    /// <summary>
    /// The drag (345, 460) is 575 long, five times the 115 range. A circular boundary scales it to
    /// the unit circle, giving (0.6, 0.8); a square one clamps each axis to 1.
    /// </summary>
    [Theory]
    [InlineData(PowerJoystick.Boundary.Circular, 0.6f, 0.8f)]
    [InlineData(PowerJoystick.Boundary.Square, 1, 1)]
    public void BoundaryClampsTheStick(PowerJoystick.Boundary boundary, float x, float y)
    {
        PowerJoystick joystick = Scene.LoadJoystick(1920, 1080).Joystick;
        joystick.SetJoystickBoundary(boundary);
        Engine.RunFrame(Frame);
        Vector2 centre = Centre(joystick.joystickRectTransform);

        Press(joystick, centre);
        Pointer.position = centre + new Vector2(345, 460);
        joystick.OnDrag(Pointer);

        Assert.Equal(x, joystick.GetHorizontalAxisValue(), 3);
        Assert.Equal(y, joystick.GetVerticalAxisValue(), 3);
    }

    /// <summary>
    /// A push of (0.1, 0.1) lies inside the 0.2 dead zone and reads 0. At (11.5, 92) the push is
    /// large enough, and the horizontal value still reads 0.1, so the zone is not applied per axis.
    /// With the horizontal axis name empty, only the vertical value of 92/115 = 0.8 is reported.
    /// </summary>
    [Fact]
    public void DeadZoneZeroesSmallPushesAndAnUnnamedAxisIsNeverWritten()
    {
        PowerJoystick joystick = Scene.LoadJoystick(1920, 1080).Joystick;
        joystick.SetJoystickDeadZone(0.2f);
        Engine.RunFrame(Frame);
        Vector2 centre = Centre(joystick.joystickRectTransform);

        Press(joystick, centre + new Vector2(11.5f, 11.5f));
        Assert.Equal(0, joystick.GetHorizontalAxisValue());
        Assert.Equal(0, joystick.GetVerticalAxisValue());
        Pointer.position = centre + new Vector2(11.5f, 92);
        joystick.OnDrag(Pointer);
        Assert.Equal(0.1f, joystick.GetHorizontalAxisValue(), 3);
        Release(joystick);

        joystick.joystickAxisHorizontal = "";
        Press(joystick, centre + new Vector2(46, 92));
        Assert.Equal(0, joystick.GetHorizontalAxisValue());
        Assert.Equal(0.8f, joystick.GetVerticalAxisValue(), 3);
    }

    /// <summary>
    /// A press at 46 gives 0.4, under the 0.5 trigger, so nothing fires. Dragging to 92 gives 0.8
    /// and fires "down", and release fires "up".
    /// </summary>
    [Fact]
    public void TriggerButtonsFireWhenAnAxisPassesItsTrigger()
    {
        PowerJoystick joystick = Scene.LoadJoystick(1920, 1080).Joystick;
        joystick.usePosXAxisAsButton = true;
        joystick.hPosButtonName = "Right";
        joystick.hPosButtonTrigger = 0.5f;
        var fired = new List<string>();
        PowerJoystick.OnJoyPosHTriggerButtonDownAction down = sender => fired.Add("down");
        PowerJoystick.OnJoyPosHTriggerButtonUpAction up = sender => fired.Add("up");
        PowerJoystick.OnJoyPosHTriggerButtonDown += down;
        PowerJoystick.OnJoyPosHTriggerButtonUp += up;
        try
        {
            Engine.RunFrame(Frame);
            Vector2 centre = Centre(joystick.joystickRectTransform);
            Press(joystick, centre + new Vector2(46, 0));
            Engine.RunFrame(Frame);
            Pointer.position = centre + new Vector2(92, 0);
            joystick.OnDrag(Pointer);
            Engine.RunFrame(Frame);
            Release(joystick);
            Engine.RunFrame(Frame);
        }
        finally
        {
            PowerJoystick.OnJoyPosHTriggerButtonDown -= down;
            PowerJoystick.OnJoyPosHTriggerButtonUp -= up;
        }

        Assert.Equal(new[] { "down", "up" }, fired);
    }

    /// <summary>
    /// The sliders limit the dynamic area to the right half of the screen. A touch beginning at
    /// (1400, 500) centres the joystick there, shows the thumbstick and counts a one-tap tap.
    /// Moving 46 up reads 0.4. Ending the touch hides the stick and zeroes the axes; a cancelled
    /// touch does the same.
    /// </summary>
    [Fact]
    public void DynamicJoystickAppearsUnderTheFingerAndHidesOnRelease()
    {
        Application.platform = RuntimePlatform.Android;
        PowerJoystick joystick = Scene.LoadJoystick(1920, 1080).Joystick;
        joystick.dynamicAreaXLandscapeSlider = 0.5f;
        joystick.dynamicAreaWidthLandscapeSlider = 0.5f;
        joystick.dynamicAreaHeightLandscapeSlider = 1;
        joystick.visibilityMode = PowerJoystick.VisibilityMode.OnTouch;
        joystick.useTapEvents = true;
        joystick.SetTargetTapCount(1);
        Listen(joystick.onTap, "tap");
        joystick.SetJoystickPositionMode(PowerJoystick.PositionMode.Dynamic);
        Engine.RunFrame(Frame);

        Input.touches = new[] { new Touch { fingerId = 2, position = new Vector2(1400, 500), phase = TouchPhase.Began } };
        Engine.RunFrame(Frame);
        Assert.True(joystick.thumbstickRectTransform.gameObject.activeSelf);
        Assert.True(new Vector2(1400, 500) == Centre(joystick.joystickRectTransform));
        Assert.Equal(new[] { "tap" }, Events);
        Input.touches = new[] { new Touch { fingerId = 2, position = new Vector2(1400, 546), phase = TouchPhase.Moved } };
        Engine.RunFrame(Frame);
        Assert.Equal(0.4f, joystick.GetVerticalAxisValue(), 3);
        Input.touches = new[] { new Touch { fingerId = 2, position = new Vector2(1400, 546), phase = TouchPhase.Ended } };
        Engine.RunFrame(Frame);

        Assert.False(joystick.thumbstickRectTransform.gameObject.activeSelf);
        Assert.Equal(0, joystick.GetVerticalAxisValue());
        Input.touches = new[] { new Touch { fingerId = 4, position = new Vector2(1400, 500), phase = TouchPhase.Began } };
        Engine.RunFrame(Frame);
        Input.touches = new[] { new Touch { fingerId = 4, position = new Vector2(1400, 546), phase = TouchPhase.Moved } };
        Engine.RunFrame(Frame);
        Input.touches = new[] { new Touch { fingerId = 4, position = new Vector2(1400, 546), phase = TouchPhase.Canceled } };
        Engine.RunFrame(Frame);

        Assert.False(joystick.thumbstickRectTransform.gameObject.activeSelf);
        Assert.Equal(0, joystick.GetVerticalAxisValue());
    }

    /// <summary>
    /// At 1080x1920 the joystick is 432 square, and after one frame the canvas scaler's reference
    /// resolution is 1080x1920.
    /// </summary>
    [Fact]
    public void PortraitLayoutUsesTheReferenceHeight()
    {
        PowerJoystick joystick = Scene.LoadJoystick(1080, 1920).Joystick;
        Engine.RunFrame(Frame);

        Assert.Equal(new Vector2(432, 432), joystick.joystickRectTransform.sizeDelta);
        Assert.Equal(new Vector2(1080, 1920), joystick.transform.parent.GetComponent<CanvasScaler>().referenceResolution);
    }
}

public class PowerDPadTests : TouchFixture
{
    /// <summary>
    /// Wires every DPad reference on the hierarchy built by hand, lets the optional callback set
    /// options while still inactive, then activates the canvas, calls InitDPad and runs a frame.
    /// </summary>
    PowerDPad Load(Action<PowerDPad> inspector = null)
    {
        RectTransform canvas = Canvas(1920, 1080);
        RectTransform root = Child(canvas, "PowerDPad", true);
        PowerDPad d = root.gameObject.AddComponent<PowerDPad>();
        d.dynamicTouchArea = Child(root, "Dynamic Touch Area");
        d.dPadRectTransform = Child(root, "DPad");
        d.dPadImage = Image(d.dPadRectTransform, "Pad");
        d.dPadPadRectTransform = (RectTransform)d.dPadImage.transform;
        d.dPadShadowImage = Image(d.dPadRectTransform, "Shadow");
        d.dPadShadowRectTransform = (RectTransform)d.dPadShadowImage.transform;
        d.rotatorAImage = Image(d.dPadRectTransform, "Rotator A");
        d.dPadEfxRotatorARectTransform = (RectTransform)d.rotatorAImage.transform;
        d.rotatorBImage = Image(d.dPadRectTransform, "Rotator B");
        d.dPadEfxRotatorBRectTransform = (RectTransform)d.rotatorBImage.transform;
        d.rotatorCImage = Image(d.dPadRectTransform, "Rotator C");
        d.dPadEfxRotatorCRectTransform = (RectTransform)d.rotatorCImage.transform;
        d.dPadEfxArrowsRectTransform = Child(d.dPadRectTransform, "Arrows");
        d.arrowEfxImages = Images(d.dPadEfxArrowsRectTransform);
        d.dPadEfxDirectionIndicatorBRectTransform = Child(d.dPadRectTransform, "Direction Indicator B");
        d.directionIndicatorBEfxImages = Images(d.dPadEfxDirectionIndicatorBRectTransform);
        d.dPadEfxDirectionIndicatorCRectTransform = Child(d.dPadRectTransform, "Direction Indicator C");
        d.directionIndicatorCEfxImages = Images(d.dPadEfxDirectionIndicatorCRectTransform);
        inspector?.Invoke(d);
        canvas.gameObject.SetActive(true);
        d.InitDPad();
        Engine.RunFrame(Frame);
        return d;
    }

    /// <summary>
    /// In analog mode the range is 124, so a press 62 right reads 0.5. Dragging 500 down clamps to
    /// -1 vertical with 0 horizontal. The size is 384.
    /// </summary>
    [Fact]
    public void PressAndDragGiveAxisValuesAndReleaseResetsThem()
    {
        PowerDPad pad = Load(d => d.dPadMode = PowerDPad.DPadMode.Analog);
        Vector2 centre = Centre(pad.dPadRectTransform);

        Press(pad, centre + new Vector2(62, 0));
        Assert.Equal(0.5f, pad.GetHorizontalAxisValue(), 3);
        Pointer.position = centre + new Vector2(0, -500);
        pad.OnDrag(Pointer);
        Assert.Equal(0, pad.GetHorizontalAxisValue());
        Assert.Equal(-1, pad.GetVerticalAxisValue());
        Release(pad);

        Assert.Equal(0, pad.GetVerticalAxisValue());
        Assert.Equal(new Vector2(384, 384), pad.dPadRectTransform.sizeDelta);
        Assert.Equal(124, pad.dPadMovementRange);
    }

    /// <summary>
    /// Angles run clockwise from up, since x = sin and y = cos, at 40 units out. In four-direction
    /// mode 30 degrees snaps up, 60 right, 200 down and 300 left.
    /// </summary>
    [Theory]
    [InlineData(30, 0, 1)]
    [InlineData(60, 1, 0)]
    [InlineData(200, 0, -1)]
    [InlineData(300, -1, 0)]
    public void FourDirectionModeSnapsToTheNearestAxis(float degrees, float x, float y)
    {
        PowerDPad pad = Load(d => d.dPadMode = PowerDPad.DPadMode.DigitalFourDirections);
        double radians = degrees * Math.PI / 180;

        Press(pad, Centre(pad.dPadRectTransform) + new Vector2((float)Math.Sin(radians), (float)Math.Cos(radians)) * 40);

        Assert.Equal(x, pad.GetHorizontalAxisValue());
        Assert.Equal(y, pad.GetVerticalAxisValue());
    }

    /// <summary>
    /// The push (24.8, -24.8) is about 35.1 units long, about 0.28 of the 124 range, which is under
    /// the 0.3 dead zone, so both axes read 0.
    /// </summary>
    [Fact]
    public void DeadZoneKeepsSmallPushesAtZero()
    {
        PowerDPad pad = Load(d => d.dPadDeadZone = 0.3f);

        Press(pad, Centre(pad.dPadRectTransform) + new Vector2(24.8f, -24.8f));

        Assert.Equal(0, pad.GetHorizontalAxisValue());
        Assert.Equal(0, pad.GetVerticalAxisValue());
    }

    /// <summary>
    /// Finger 1 is held on the left half, outside the dynamic area, so the pad takes finger 2. Its
    /// Began touch centres the pad at (1400, 500), and 62 down reads -0.5. A cancel releases it
    /// like a release would.
    /// </summary>
    [Fact]
    public void DynamicPadTakesASecondFingerAndReleasesWhenItIsCancelled()
    {
        Application.platform = RuntimePlatform.Android;
        PowerDPad pad = Load(d =>
        {
            d.dPadMode = PowerDPad.DPadMode.Analog;
            d.dynamicAreaXLandscapeSlider = 0.5f;
            d.dynamicAreaWidthLandscapeSlider = 0.5f;
            d.dynamicAreaHeightLandscapeSlider = 1;
            d.positionMode = PowerDPad.PositionMode.Dynamic;
        });
        var held = new Touch { fingerId = 1, position = new Vector2(200, 300), phase = TouchPhase.Stationary };

        Input.touches = new[] { held, new Touch { fingerId = 2, position = new Vector2(1400, 500), phase = TouchPhase.Began } };
        Engine.RunFrame(Frame);
        Assert.True(new Vector2(1400, 500) == Centre(pad.dPadRectTransform));
        Input.touches = new[] { held, new Touch { fingerId = 2, position = new Vector2(1400, 438), phase = TouchPhase.Moved } };
        Engine.RunFrame(Frame);
        Assert.Equal(-0.5f, pad.GetVerticalAxisValue(), 3);
        Input.touches = new[] { held, new Touch { fingerId = 2, position = new Vector2(1400, 438), phase = TouchPhase.Canceled } };
        Engine.RunFrame(Frame);

        Assert.Equal(0, pad.GetVerticalAxisValue());
    }

    /// <summary>
    /// Doubling the landscape scale and calling InitDPad again gives a size of 768 and a movement
    /// range of 249, worked out again from the new size.
    /// </summary>
    [Fact]
    public void InitDPadTakesTheMovementRangeFromTheNewSize()
    {
        PowerDPad pad = Load();
        pad.dPadScaleLandscape = 2;

        pad.InitDPad();

        Assert.Equal(new Vector2(768, 768), pad.dPadRectTransform.sizeDelta);
        Assert.Equal(249, pad.dPadMovementRange);
    }
}
