/*
 * Turns pointer and touch positions into a virtual direction pad for Unity UI: horizontal and
 * vertical axis values read through the getters, static button-down and button-up events when an
 * axis crosses a threshold, and tap events after a set number of presses within a time window.
 * Layout runs through InitDPad or OnRectTransformDimensionsChange, which derive pivots, positions,
 * sizes and movement range from the parent CanvasScaler's reference resolution and from
 * referenceCamera, counting the screen as landscape when pixelWidth >= pixelHeight. Presses arrive
 * through the EventSystem handlers or, in dynamic mode, through Update polling touches on mobile
 * and the mouse in the editor, all sharing one touchData. SetDPadPosition feeds UpdateInputValues,
 * which uses GetDirection and SetAnalogDirectionImage, and stores the clamped offset in
 * analogDPadPos. Each frame the effect methods and HandleButtonInput read analogDPadPos;
 * OnPointerUp zeroes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SyreRix
{
    /// <summary>
    /// Makes Awake, Start, OnEnable and Update run in the editor as well; Update and the input
    /// setup in Awake and OnEnable check Application.isPlaying, while Start always runs the layout
    /// so the pad can be placed in edit mode.
    /// </summary>
    [ExecuteInEditMode]
    public class PowerDPad : UIBehaviour, IPointerDownHandler , IPointerUpHandler , IDragHandler 
    {
        public enum UseOrientation{
            Landscape,
            Portrait
        }
        public UseOrientation useOrientation = UseOrientation.Landscape;

        /// <summary>
        /// Both keeps the full offset; Horizontal or Vertical makes SetDPadPosition zero the other
        /// component before clamping, so only one axis can move.
        /// </summary>
        public enum UseAxis{
            Both,
            Horizontal,
            Vertical
        }
        public UseAxis useAxis = UseAxis.Both;

        // landscape alignment
        public enum DPadLandscapeAlignment{
            /// <summary>
            /// InitDPadAlignment maps each corner to a pivot, Left 0 or Right 1 on x and Bottom 0
            /// or Top 1 on y, for both this object and dPadRectTransform, and copies the corner
            /// into dynamicAreaAlignmentLandscape.
            /// </summary>
            LeftBottom,
            RightBottom,
            LeftTop,
            RightTop
        }
        
        /// <summary>
        /// Overwritten by InitDPadAlignment to match the dpad corner whenever the camera is
        /// landscape; InitDynamicAreaAlignment then turns it into the pivot of dynamicTouchArea.
        /// </summary>
        public enum DynamicAreaAlignmentLandscape{
            LeftBottom,
            RightBottom,
            LeftTop,
            RightTop
        }

        // portrait alignment
        public enum DPadPortraitAlignment{
            LeftBottom,
            RightBottom,
            LeftTop,
            RightTop
        }

        public enum DynamicAreaAlignmentPortrait{
            LeftBottom,
            RightBottom,
            LeftTop,
            RightTop
        }

        /// <summary>
        /// Static keeps the pad at its configured spot and only presses landing on the pad rect
        /// count; Dynamic moves the pad under any press that lands inside dynamicTouchArea.
        /// </summary>
        public enum PositionMode{
            Static,
            Dynamic
        }
        public PositionMode positionMode = PositionMode.Static;

        /// <summary>
        /// Analog passes the normalised offset straight through; every other mode goes through
        /// GetDirection, where the Digital modes force the length to 1 and the AnalogEight/Four
        /// modes keep the offset length but snap the angle to four or eight directions.
        /// </summary>
        public enum DPadMode{
            DigitalEightDirections,
            DigitalFourDirections,
            AnalogEightDirections,
            AnalogFourDirection,
            Analog
        }
        public DPadMode dPadMode;

        /// <summary>
        /// In dynamic mode OnEnable hides the pad for NotVisible and OnTouch, OnPointerDown shows
        /// it for OnTouch and AtStartAndOnTouch and hides it for OnlyAtStart, and OnPointerUp hides
        /// it for every value but AlwaysVisible.
        /// </summary>
        public enum VisibilityMode{
            //for static and dynamic
            AlwaysVisible,
            //only for dynamic
            OnTouch,
            AtStartAndOnTouch,
            OnlyAtStart,
            NotVisible
        }
        public VisibilityMode visibilityMode;
        
        // Gui position and size
        public DPadLandscapeAlignment dPadLandscapeAlignment = DPadLandscapeAlignment.LeftBottom;
        public DPadPortraitAlignment dPadPortraitAlignment = DPadPortraitAlignment.LeftBottom;

        /// <summary>
        /// InitDPadScale sets the pad side to 0.2 times this value times refWidth in landscape, for
        /// example 0.2 * 1 * 1920 = 384 canvas units; the setter clamps the value to 0.25..3.
        /// </summary>
        public float dPadScaleLandscape = 1f;
        public float dPadScalePortrait = 1f;
        public bool showFirstOptions = false;
        public bool showSecondOptions = false;
        public bool showThirdOptions = false;
        public bool showFourthOptions = false;
        public bool showFifthOptions = false;

        // effects
        public bool useArrowEfx = false;
        /// <summary>
        /// Each of these flags gates its per-frame call in Update and its object in HideDPad and
        /// ShowDPad; in edit mode SetSprites also sets that object's active state to match.
        /// </summary>
        public bool useDirectionIndicatorBEfx = false;
        public bool useDirectionIndicatorCEfx = false;
        public bool useRotationAEfx = false;
        public bool useRotationBEfx = false;
        public bool useRotationCEfx = false;
        public bool useShadows = false;
        /// <summary>
        /// Read only in dynamic mode: OnPointerUp moves the pad back to basePosition, the
        /// configured position, instead of leaving it where the last press placed it.
        /// </summary>
        public bool snapBackToStartPos;

        // movement range
        public int dPadMovementRange;

        // dead zone
        public float dPadDeadZone;

        // specify the camera for scaling
        public Camera referenceCamera;

        // landscape position
        public float dPadPositionXLandscapeSlider;
        /// <summary>
        /// The sliders are fractions of the reference resolution; InitDPadPosition turns them into
        /// whole canvas units and negates them for right or top corners, so refWidth 1920 and X
        /// slider 0.1 give 192, or -192 with a RightBottom alignment.
        /// </summary>
        public float dPadPositionYLandscapeSlider;
        public int dPadPositionXLandscape;
        public int dPadPositionYLandscape;
        /// <summary>
        /// Kept in step with dPadLandscapeAlignment by InitDPadAlignment, so a value set here alone
        /// is replaced at the next layout pass in landscape.
        /// </summary>
        public DynamicAreaAlignmentLandscape dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.LeftBottom;
        /// <summary>
        /// In InitDynamicAreaPosition the X slider scales refWidth and the Y slider scales the
        /// canvas height, computed as refWidth divided by the camera aspect.
        /// </summary>
        public float dynamicAreaXLandscapeSlider;
        public float dynamicAreaYLandscapeSlider;
        public int dynamicAreaPositionXLandscape;
        public int dynamicAreaPositionYLandscape;

        // touch area size landscape
        public float dynamicAreaWidthLandscapeSlider;
        /// <summary>
        /// InitDynamicTouchAreaSize makes the width refWidth * slider and the height refWidth /
        /// (pixelWidth / pixelHeight) * slider; with refWidth 1920 and a 1920x1080 camera, a height
        /// slider of 0.5 gives 1080 * 0.5 = 540.
        /// </summary>
        public float dynamicAreaHeightLandscapeSlider;
        public int dynamicAreaWidthLandscape;
        public int dynamicAreaHeightLandscape;

        // portrait position
        public float dPadPositionXPortraitSlider;
        public float dPadPositionYPortraitSlider;
        public int dPadPositionXPortrait;
        public int dPadPositionYPortrait;
        /// <summary>
        /// Like the landscape value, replaced by InitDPadAlignment with the dpad corner whenever
        /// the camera is portrait.
        /// </summary>
        public DynamicAreaAlignmentPortrait dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.LeftBottom;
        public float dynamicAreaXPortraitSlider;
        public float dynamicAreaYPortraitSlider;
        public int dynamicAreaPositionXPortrait;
        public int dynamicAreaPositionYPortrait;

        // touch area size portrait
        public float dynamicAreaWidthPortraitSlider;
        public float dynamicAreaHeightPortraitSlider;
        public int dynamicAreaWidthPortrait;
        public int dynamicAreaHeightPortrait;
        /// <summary>
        /// When false, InitDynamicAreaPosition activates the touch area object outside play mode so
        /// it can be seen while editing.
        /// </summary>
        public bool hideDynamicAreaInEditor = false;

        // shadow position
        public float dPadShadowPositionXSlider = 0;
        /// <summary>
        /// InitDPadPosition sets both offsetMin and offsetMax of the shadow to slider * 50, which
        /// moves the shadow without resizing it; a slider of 0.2 shifts it by 10 units.
        /// </summary>
        public float dPadShadowPositionYSlider = 0;
        public int dPadShadowPositionX;
        public int dPadShadowPositionY;

        // recttransforms
        public RectTransform dPadRectTransform;
        public RectTransform dPadPadRectTransform;
        /// <summary>
        /// Rectangle tested against press positions in dynamic mode; its pivot, position and size
        /// come from the dynamic-area Init methods.
        /// </summary>
        public RectTransform dynamicTouchArea;
        public RectTransform dPadEfxArrowsRectTransform;
        public RectTransform dPadEfxDirectionIndicatorBRectTransform;
        public RectTransform dPadEfxDirectionIndicatorCRectTransform;
        public RectTransform dPadShadowRectTransform;
        public RectTransform dPadEfxRotatorARectTransform;
        public RectTransform dPadEfxRotatorBRectTransform;
        public RectTransform dPadEfxRotatorCRectTransform;
        
        // images
        public Image dPadImage;
        public Image dPadShadowImage;
        public Image rotatorAImage;
        public Image rotatorBImage;
        public Image rotatorCImage;
        /// <summary>
        /// DirectionEfx indexes these arrays as 0 up, 1 right, 2 down, 3 left, so each needs at
        /// least four images while its effect is on.
        /// </summary>
        public Image[] arrowEfxImages;
        public Image[] directionIndicatorBEfxImages;
        public Image[] directionIndicatorCEfxImages;

        // sprites
        public Sprite dPadSprite;
        public Sprite dPadSpriteB;
        public Sprite dPadSpriteC;
        public Sprite arrowSprite;
        public Sprite directionIndicatorBSprite;
        public Sprite directionIndicatorCSprite;
        public Sprite rotatorASprite;
        public Sprite rotatorBSprite;
        public Sprite rotatorCSprite;
        public Sprite dPadShadowSprite;

        // specify use axis names
        public string dPadAxisHorizontal = "Horizontal";
        public string dPadAxisVertical = "Vertical";

        // colors
        public Color dPadTint = Color.white;
        public Color dPadShadowTint = Color.white;

        // effects variables
        public bool useFadeEfx = false;
        /// <summary>
        /// fade is a shared 0..1 progress for fading in and out, so a release midway starts fading
        /// back from the current tint rather than from the end colour.
        /// </summary>
        private bool startFadeEfx = false;
        private float fade;
        public bool useScaleUpEfx = false;
        /// <summary>
        /// scale is the shared 0..1 progress of the scale-up effect, handled like fade.
        /// </summary>
        private bool startScaleUpEfx = false;
        private float scale;

        // fade
        public float fadeEfxTime;
        public Color fadeStartTint = Color.white;
        public Color fadeTint = Color.white;
        // scale
        public float scaleUpEfxFactor;
        public float scaleUpEfxTime;

        // direction efx images
        // arrow
        public bool arrowFlash = false;
        /// <summary>
        /// With flashing on, the effect alpha is |sin(Time.time * speed)|, which repeats every pi /
        /// speed seconds; a speed of 5 gives about 0.63 s.
        /// </summary>
        public float arrowFlashSpeed;
        /// <summary>
        /// The start tint is the idle colour and the tint is reached at full deflection in that
        /// image's direction.
        /// </summary>
        public Color arrowStartTint = Color.clear;
        public Color arrowTint = Color.white;
        // direction indicator b
        public bool directionIndicatorBFlash = false;
        public float directionIndicatorBFlashSpeed;
        public Color directionIndicatorBStartTint = Color.clear;
        public Color directionIndicatorBTint = Color.white;
        // direction indicator c
        public bool directionIndicatorCFlash = false;
        public float directionIndicatorCFlashSpeed;
        public Color directionIndicatorCStartTint = Color.white;
        public Color directionIndicatorCTint = Color.white;

        // rotators
        // rotator a
        public bool rotatorAFlash = false;
        public float rotatorAFlashSpeed;
        /// <summary>
        /// Speed scales the per-frame Slerp step toward the target angle; the offset, in degrees,
        /// is subtracted from that target.
        /// </summary>
        public float rotatorASpeed;
        public float rotatorAOffset = 0;
        public Color rotatorAStartTint = Color.clear;
        public Color rotatorATint = Color.white;
        /// <summary>
        /// When true and the effect magnitude is 0, RotationEfx eases the image toward Color.clear
        /// instead of showing its start tint.
        /// </summary>
        public bool rotatorAFadeOut = false;
        // rotator b
        public bool rotatorBFlash = false;
        public float rotatorBFlashSpeed;
        public float rotatorBSpeed;
        public float rotatorBOffset = 0;
        public Color rotatorBStartTint = Color.clear;
        public Color rotatorBTint = Color.white;
        public bool rotatorBFadeOut = false;
        // rotator c
        public bool rotatorCFlash = false;
        public float rotatorCFlashSpeed;
        public float rotatorCSpeed;
        public float rotatorCOffset = 0;
        public Color rotatorCStartTint = Color.white;
        public Color rotatorCTint = Color.white;
        public bool rotatorCFadeOut = false;

        // color fade out speed efx
        public float arrowFadeOutSpeed;
        public float directionIndicatorBFadeOutSpeed;
        public float directionIndicatorCFadeOutSpeed;
        public float rotatorAFadeOutSpeed;
        public float rotatorBFadeOutSpeed;
        public float rotatorCFadeOutSpeed;
        /// <summary>
        /// In DirectionEfx this makes the digital modes use the raw offset divided by the range
        /// instead of the snapped axis values; in RotationEfx it switches the colour magnitude to
        /// the raw offset in every mode.
        /// </summary>
        public bool forceAnalogColorLerp = false;

        // use tap events
        public bool useTapEvents = false;
        public enum TapCompleted{
            OnTouchBegan,
            OnTouchEnded
        }
        /// <summary>
        /// Chooses whether CheckTapEvent runs from OnPointerDown or from OnPointerUp.
        /// </summary>
        public TapCompleted tapCompleted = TapCompleted.OnTouchBegan;

        // tap events
		[SerializeField]
		public TapEvent onTap;
        /// <summary>
        /// Static, so subscribers receive taps from every PowerDPad instance; the sender argument
        /// tells which pad fired.
        /// </summary>
        public delegate void OnTapAction(GameObject sender);
		public static event OnTapAction OnTap;
        
        // buttons
        public bool usePosXAxisAsButton = false;
        public bool useNegXAxisAsButton = false;
        public bool usePosYAxisAsButton = false;
        public bool useNegYAxisAsButton = false;
        /// <summary>
        /// HandleButtonInput skips a direction whose name is empty; otherwise the names are only
        /// handed out through the getters.
        /// </summary>
        public string hPosButtonName = "";
        public string hNegButtonName = "";
        public string vPosButtonName = "";
        public string vNegButtonName = "";
        /// <summary>
        /// Compared with the raw offset divided by the movement range, in -1..1; the negative
        /// buttons fire when the value drops below their trigger, so -0.5 fires at half deflection
        /// to the left or down.
        /// </summary>
        public float hPosButtonTrigger;
        public float hNegButtonTrigger;
        public float vPosButtonTrigger;
        public float vNegButtonTrigger;              

        // Public member data
        public delegate void OnDPadPosHTriggerButtonDownAction(GameObject sender);
		public static event OnDPadPosHTriggerButtonDownAction OnDPadPosHTriggerButtonDown;
        public delegate void OnDPadNegHTriggerButtonDownAction(GameObject sender);
		public static event OnDPadNegHTriggerButtonDownAction OnDPadNegHTriggerButtonDown;
        public delegate void OnDPadPosVTriggerButtonDownAction(GameObject sender);
		public static event OnDPadPosVTriggerButtonDownAction OnDPadPosVTriggerButtonDown;
        public delegate void OnDPadNegVTriggerButtonDownAction(GameObject sender);
		public static event OnDPadNegVTriggerButtonDownAction OnDPadNegVTriggerButtonDown;
        public delegate void OnDPadPosHTriggerButtonUpAction(GameObject sender);
		public static event OnDPadPosHTriggerButtonUpAction OnDPadPosHTriggerButtonUp;
        public delegate void OnDPadNegHTriggerButtonUpAction(GameObject sender);
		public static event OnDPadNegHTriggerButtonUpAction OnDPadNegHTriggerButtonUp;
        public delegate void OnDPadPosVTriggerButtonUpAction(GameObject sender);
		public static event OnDPadPosVTriggerButtonUpAction OnDPadPosVTriggerButtonUp;
        public delegate void OnDPadNegVTriggerButtonUpAction(GameObject sender);
		public static event OnDPadNegVTriggerButtonUpAction OnDPadNegVTriggerButtonUp;

        // get member data
        public string GetHorizontalAxisName() { return dPadAxisHorizontal; }
        public string GetVerticalAxisName() { return dPadAxisVertical; }
        /// <summary>
        /// In Analog mode these return offset / range inside the unit circle; digital modes give
        /// -1, 0 or 1 per axis, and the analog direction modes give the snapped direction scaled by
        /// the offset length.
        /// </summary>
        public float GetHorizontalAxisValue() { return horizontalAxisValue; }
        public float GetVerticalAxisValue() { return verticalAxisValue; }
        public string GetHPosButtonName() { return hPosButtonName; }
        public string GetHNegButtonName() { return hNegButtonName; }
        public string GetVPosButtonName() { return vPosButtonName; }
        public string GetVNegButtonName() { return vNegButtonName; }

        // member vars
        private float horizontalAxisValue;
        private float verticalAxisValue;
        /// <summary>
        /// Clamped offset in canvas units stored by SetDPadPosition and zeroed by OnPointerUp;
        /// Update passes it every frame to the effects and HandleButtonInput.
        /// </summary>
        private Vector2 analogDPadPos = Vector2.zero;
        /// <summary>
        /// PRESSED is set when a press is accepted and RELEASED on release; Update uses it to
        /// decide whether to look for a new touch or follow the current one.
        /// </summary>
        private enum DPadState{
            PRESSED,
            RELEASED
        }
        private DPadState dPadState;

        // private member vars
        private int posHTriggerState = 0;
        private int negHTriggerState = 0;
        private int posVTriggerState = 0;
        private int negVTriggerState = 0;
        /// <summary>
        /// targetTapCount is how many presses fire a tap event; timeToTap is the window in seconds,
        /// restarted at each press, before the count drops back to 0.
        /// </summary>
        public int targetTapCount = 2;
        private int tapCount = 0;
        public float timeToTap = 0.5f;
        private float tapTimer = 0;
        /// <summary>
        /// Set by OnPointerDown when a dynamic press starts inside dynamicTouchArea; OnDrag ignores
        /// movement while it is false.
        /// </summary>
        private bool hittedDynamicArea = false;
        /// <summary>
        /// basePosition is the configured pad position from InitDPadPosition; startPosition is the
        /// local position offsets are measured from, reset to basePosition by InitDPadPosition and
        /// moved to the press point in dynamic mode.
        /// </summary>
        private Vector2 basePosition;
        private Vector2 startPosition;
        /// <summary>
        /// A single event object reused for polled touches and mouse emulation, so only one finger
        /// is tracked at a time; it is created only in play mode.
        /// </summary>
        private PointerEventData touchData; 
        private RectTransform tr;
        private CanvasScaler canvasScaler;
        /// <summary>
        /// Copy of the CanvasScaler reference resolution after InitCanvasScaler has swapped it to
        /// the camera orientation; all layout and offset math is in these canvas units.
        /// </summary>
        private float refWidth;
        private float refHeight;

        // Action
        #region
        public int GetTargetTapCount() { return targetTapCount; }
        /// <summary>
        /// SetTapCount changes the running count directly; Update still clears it once the tap
        /// window runs out.
        /// </summary>
        public void SetTargetTapCount(int count) { targetTapCount = count; }
        public int GetTapCount() { return tapCount; }
        public void SetTapCount(int count){ tapCount = count; }
        #endregion

        // Unity Function
        #region
        protected override void Awake()
        {
            // Both references are cached in edit and play mode; the CanvasScaler is looked up only
            // on the direct parent, and without it refWidth stays 0 and every scaled position
            // collapses to 0.
            if (tr == null)
            {
                tr = GetComponent<RectTransform>();
            }
            if (canvasScaler == null && transform.parent != null)
            {
                canvasScaler = transform.parent.GetComponent<CanvasScaler>();
            }

            // PointerEventData is built from EventSystem.current, so touchData is created only in
            // play mode.
            if (Application.isPlaying)
            {
                base.Awake();
                if (touchData == null)
                {
                    touchData = new PointerEventData(EventSystem.current);
                }
            }
        }
        /// <summary>
        /// Refreshes the cached references and reads the reference resolution, then lets
        /// InitCanvasScaler swap it to the current orientation before the full layout pass in
        /// OnRectTransformDimensionsChange.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            if (tr == null)
            {
                tr = GetComponent<RectTransform>();
            }
            if (canvasScaler == null && transform.parent != null)
            {
                canvasScaler = transform.parent.GetComponent<CanvasScaler>();
            }
            if (canvasScaler != null)
            {
                refWidth = canvasScaler.referenceResolution.x;
                refHeight = canvasScaler.referenceResolution.y;
            }
            

            InitCanvasScaler();
            OnRectTransformDimensionsChange();
        }

        /// <summary>
        /// Falls back to Camera.main when no reference camera is set; in play mode it clears press
        /// and tap state and deactivates the touch area object, while Update and OnPointerDown keep
        /// testing presses against its rectangle.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            if (tr == null)
            {
                tr = GetComponent<RectTransform>();
            }
            if (canvasScaler == null && transform.parent != null)
            {
                canvasScaler = transform.parent.GetComponent<CanvasScaler>();
            }
            if (referenceCamera == null)
            {
                referenceCamera = Camera.main;
            }

            if (Application.isPlaying)
            {
                dPadState = DPadState.RELEASED;
                tapCount = 0;
                dynamicTouchArea.gameObject.SetActive(false);

                if (positionMode == PositionMode.Dynamic)
                {
                    // A hidden start is needed for modes that show the pad only on touch;
                    // AtStartAndOnTouch and OnlyAtStart stay visible until the first press.
                    if (visibilityMode == VisibilityMode.NotVisible || visibilityMode == VisibilityMode.OnTouch)
                    {
                        HideDPad();
                    }
                }

            }
        }

        protected override void OnDisable()
        {
            if (Application.isPlaying)
            {
                base.OnDisable();
            }
        }

        /// <summary>
        /// In play mode the order per frame is touch polling, effects, button events, tap timeout
        /// and then mouse emulation in the editor.
        /// </summary>
        private void Update()
        {
            if (Application.isPlaying)
            {
                // touches
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WSAPlayerARM)
                {
                    // Touch platforms in dynamic mode poll Input.touches: the first touch that
                    // begins inside the touch area starts a press, and its fingerId is stored in
                    // touchData.pointerId so later phases can be matched to it.
                    if (positionMode == PositionMode.Dynamic && dPadState == DPadState.RELEASED)
                    {   // ask for new touch
                            if (Input.touchCount > 0)
                            {
                                foreach (Touch touch in Input.touches)
                                {
                                    if (touch.phase == TouchPhase.Began)
                                    {
                                        if (RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, touch.position))
                                        {
                                            touchData.position = touch.position;
                                            touchData.pointerId = touch.fingerId;
                                            OnPointerDown(touchData);
                                            break;
                                        }
                                    }
                                }
                            }
                    }
                    // Ended or Canceled for the stored finger releases the pad; OnPointerUp does
                    // not read the position, so only the finger match matters here.
                    if (positionMode == PositionMode.Dynamic && dPadState == DPadState.PRESSED)
                    {   // end pressed touch
                            if (Input.touchCount > 0)
                            {
                                foreach (Touch touch in Input.touches)
                                {
                                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                                    {
                                        if (touch.fingerId == touchData.pointerId)
                                        {
                                            touchData.position = Input.touches[0].position;
                                            OnPointerUp(touchData);
                                            break;
                                        }
                                    }
                                }
                            }
                    }

                    // Runs after the release check, so a finger that ended this frame is not
                    // dragged; movement of the stored finger goes to OnDrag.
                    if (positionMode == PositionMode.Dynamic && dPadState == DPadState.PRESSED)
                    {	// update touch position of finglist that was pressed down
                            if (Input.touchCount > 0)
                            {
                                foreach (Touch touch in Input.touches)
                                {
                                    if (touch.phase == TouchPhase.Moved)
                                    {
                                        if (touch.fingerId == touchData.pointerId)
                                        {	// if the dynamicTouchArea is released move with dpad
                                            touchData.position = touch.position;
                                            OnDrag(touchData);
                                            break;
                                        }
                                    }
                                }
                            }
                    }
                }

                // effects
                if(useFadeEfx){
                    // The effects run every frame, pressed or not, so after a release they ease
                    // back to their idle colours and scale.
                    FadeEfx();
                }
                if(useScaleUpEfx){
                    ScaleUpEfx();
                }
                if(useArrowEfx){
                    DirectionEfx(arrowSprite, arrowEfxImages, arrowStartTint, arrowTint, arrowFlash, arrowFlashSpeed, analogDPadPos, arrowFadeOutSpeed);
                }
                if(useDirectionIndicatorBEfx){
                    DirectionEfx(directionIndicatorBSprite, directionIndicatorBEfxImages, directionIndicatorBStartTint, directionIndicatorBTint, directionIndicatorBFlash, directionIndicatorBFlashSpeed, analogDPadPos, directionIndicatorBFadeOutSpeed);
                }
                if(useDirectionIndicatorCEfx){
                    DirectionEfx(directionIndicatorCSprite, directionIndicatorCEfxImages, directionIndicatorCStartTint, directionIndicatorCTint, directionIndicatorCFlash, directionIndicatorCFlashSpeed, analogDPadPos, directionIndicatorCFadeOutSpeed);
                }
                if(useRotationAEfx){
                    RotationEfx(dPadEfxRotatorARectTransform, rotatorASprite, rotatorAImage, rotatorAStartTint, rotatorATint, rotatorASpeed, rotatorAFadeOut, rotatorAFadeOutSpeed, rotatorAFlash, rotatorAFlashSpeed, analogDPadPos, rotatorAOffset);
                }
                if(useRotationBEfx){
                    RotationEfx(dPadEfxRotatorBRectTransform, rotatorBSprite, rotatorBImage, rotatorBStartTint, rotatorBTint, rotatorBSpeed, rotatorBFadeOut, rotatorBFadeOutSpeed, rotatorBFlash, rotatorBFlashSpeed, analogDPadPos, rotatorBOffset);
                }
                if(useRotationCEfx){
                    RotationEfx(dPadEfxRotatorCRectTransform, rotatorCSprite, rotatorCImage, rotatorCStartTint, rotatorCTint, rotatorCSpeed, rotatorCFadeOut, rotatorCFadeOutSpeed, rotatorCFlash, rotatorCFlashSpeed, analogDPadPos, rotatorCOffset);
                }

                // handle button
                HandleButtonInput(analogDPadPos);

                // handle tap events
                if (useTapEvents && tapCount > 0)
                {
                    // The timer runs only while a tap sequence is in progress; when it hits 0 the
                    // count resets, so with timeToTap 0.5 and targetTapCount 2 the second press
                    // must come within 0.5 s of the first.
                    tapTimer -= Time.deltaTime;
                    if (tapTimer <= 0)
                    {
                        tapCount = 0;
                        tapTimer = 0;
                    }
                }

                // editor
                if (Application.isEditor)
                {
                    // Mouse emulation for any play session in the editor; the release is handled
                    // before dragging and new presses so a press and release in one frame still
                    // end cleanly.
                    if (Input.GetMouseButtonUp(0))
                    {
                        if (dPadState == DPadState.PRESSED)
                        {
                            touchData.position = Input.mousePosition;
                            OnPointerUp(touchData);
                            dPadState = DPadState.RELEASED;
                        }
                    }
                    // The mouse position is copied every frame while pressed, but only dynamic
                    // mode drags from here; static mode receives its drags from the EventSystem.
                    if (dPadState == DPadState.PRESSED)
                    {	// update touch position
                        touchData.position = Input.mousePosition;

                        if (positionMode == PositionMode.Dynamic)
                        {   // if the the touch area is released move with dpad
                            OnDrag(touchData);
                        }
                    }
                    // A new mouse press counts only inside the touch area and outside the pad
                    // rect; in static mode it just marks the state as pressed, so the next mouse
                    // release runs OnPointerUp.
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (dPadState == DPadState.RELEASED)
                        {   // ask for new mouse button input
                            if (RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, Input.mousePosition))
                            {
                                if (!RectTransformUtility.RectangleContainsScreenPoint(dPadRectTransform, Input.mousePosition))
                                {
                                    touchData.position = Input.mousePosition;
                                    if (positionMode == PositionMode.Dynamic)
                                    {
                                        OnPointerDown(touchData);
                                    }
                                    dPadState = DPadState.PRESSED;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        // DPad Touch Functions
        #region

        public void OnDrag(PointerEventData data)
        {
            // Static mode follows every drag; dynamic mode follows only drags of a press that
            // began inside the touch area.
            if (positionMode == PositionMode.Static || positionMode == PositionMode.Dynamic && hittedDynamicArea)
            {
                Vector2 pos = new Vector2(data.position.x, data.position.y);
                SetDPadPosition(pos);
            }
        }
        
        /// <summary>
        /// Starts a press: in static mode any delivered press passes the first gate, in dynamic
        /// mode only one inside the touch area; effects and tap counting start before the position
        /// is checked.
        /// </summary>
        public void OnPointerDown(PointerEventData data)
        {
            if (positionMode == PositionMode.Static || positionMode == PositionMode.Dynamic && RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, data.position))
            {
                if (positionMode == PositionMode.Dynamic && visibilityMode == VisibilityMode.OnlyAtStart)
                {
                    HideDPad();
                }
                if(useFadeEfx){
                    startFadeEfx = true;
                }
                if(useScaleUpEfx){
                    startScaleUpEfx = true;
                }
                if (useTapEvents && tapCompleted == TapCompleted.OnTouchBegan)
                {
                    CheckTapEvent();
                }
                Vector2 pos = new Vector2(data.position.x, data.position.y);

                if (positionMode == PositionMode.Dynamic && RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, data.position))
                {	// snap dpad to position
                    hittedDynamicArea = true;
                    // Screen pixels are scaled to canvas units by refWidth / pixelWidth, which
                    // fits InitCanvasScaler matching on width, and the half-size offset moves the
                    // centre to the pivot corner; camera 960 px wide, refWidth 1920, touch x 100
                    // and a 384 pad with pivot x 0 give 200 - 192 = 8.
                    startPosition = pos * (refWidth / referenceCamera.pixelWidth) - GetDPadOffsetVector();

                    // With a right or top pivot, local coordinates run from that edge, so the
                    // canvas width, or the height computed as refWidth divided by the camera
                    // aspect, is subtracted; for refWidth 1920 on a 1920x1080 camera the height is
                    // 1080.
                    if(tr.pivot.x == 1){
                        startPosition = new Vector2(startPosition.x - refWidth, startPosition.y);
                    }
                    if(tr.pivot.y == 1){
                        startPosition = new Vector2(startPosition.x, startPosition.y - refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight));
                    }
                    
                    // Puts the pad under the press point; SetDPadPosition measures later offsets
                    // from this startPosition.
                    dPadRectTransform.localPosition = startPosition;

                    if (positionMode == PositionMode.Dynamic)
                    {
                        if (visibilityMode == VisibilityMode.OnTouch || visibilityMode == VisibilityMode.AtStartAndOnTouch)
                        {
                            ShowDPad();
                        }
                    }

                    // With startPosition just derived from the same point, this offset works out
                    // to (0, 0), so the axes start neutral.
                    SetDPadPosition(pos);

                    dPadState = DPadState.PRESSED;
                }
                else
                {
                    // Clearing the flag stops OnDrag from moving a dynamic pad for presses outside
                    // the touch area.
                    hittedDynamicArea = false;
                }

                // A static press must land on the pad rect; its offset is measured from
                // startPosition, which InitDPadPosition set to the configured position.
                if (positionMode == PositionMode.Static && RectTransformUtility.RectangleContainsScreenPoint(dPadRectTransform, data.position))
                {
                    SetDPadPosition(pos);

                    dPadState = DPadState.PRESSED;
                }
            }
        }

        /// <summary>
        /// Ends a press: restores the neutral sprite and rotation, stops fade and scale, counts an
        /// end-of-touch tap and puts the pad at startPosition, or at basePosition for a dynamic pad
        /// with snapBackToStartPos.
        /// </summary>
        public void OnPointerUp(PointerEventData data)
        {
            dPadImage.sprite = dPadSprite;
            dPadPadRectTransform.localRotation = Quaternion.Euler (0,0,0);
            if(useFadeEfx){
                startFadeEfx = false;
            }
            if(useScaleUpEfx){
                startScaleUpEfx = false;
            }

            if (useTapEvents && tapCompleted == TapCompleted.OnTouchEnded)
            {
                CheckTapEvent();
            }
           
            // reset dpad, button and tap action
            dPadRectTransform.localPosition = startPosition;
            if (positionMode == PositionMode.Dynamic && snapBackToStartPos)
            {
                dPadRectTransform.localPosition = basePosition;
            }

            if (positionMode == PositionMode.Dynamic && visibilityMode != VisibilityMode.AlwaysVisible)
            {
                HideDPad();
            }

            hittedDynamicArea = false;
            // With the axes reset and analogDPadPos zeroed, the next HandleButtonInput call sees 0
            // and, for positive thresholds, raises the pending button-up events.
            ResetInputValues();
            dPadState = DPadState.RELEASED;
            analogDPadPos = Vector2.zero;
        }

        #endregion

        // Set position, movement, values
        #region

        public void SetDPadPosition(Vector2 dataPos)
        {
            // Converts the press to canvas units the same way as OnPointerDown and subtracts
            // startPosition, so with factor 2, startPosition x 8 and a 384 pad, a touch at x 150
            // gives 300 - 8 - 192 = 100 units right.
            Vector2 pos = dataPos * (refWidth / referenceCamera.pixelWidth) - startPosition - GetDPadOffsetVector();

            if(tr.pivot.x == 1){
                pos = new Vector2(pos.x - refWidth, pos.y);
            }
            if(tr.pivot.y == 1){
                pos = new Vector2(pos.x, pos.y - refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight));
            }

            if (useAxis == UseAxis.Horizontal)
            {
                pos = new Vector2 (pos.x, 0);
            }
            if (useAxis == UseAxis.Vertical)
            {
                pos = new Vector2 (0, pos.y);
            }
            // The clamp keeps the offset in a circle; with range 124 a 45 degree offset reaches at
            // most about 88 per component, 0.707 after normalising.
            pos = Vector2.ClampMagnitude(pos, dPadMovementRange);
            // The pad itself stays at startPosition; only the axis values, the direction image and
            // the effects follow the pointer.
            dPadRectTransform.localPosition = startPosition;

            UpdateInputValues(pos);

            analogDPadPos = pos;
        }

        /// <summary>
        /// Normalises the offset by the movement range into -1..1 and writes the named axes.
        /// </summary>
        public void UpdateInputValues(Vector2 pos){
            float x = pos.x / dPadMovementRange;
            float y = pos.y / dPadMovementRange;
            // Any axis-as-button option turns on the 8-direction image regardless of mode; in
            // non-analog modes GetDirection then sets the image again.
            if (usePosXAxisAsButton || useNegXAxisAsButton || usePosYAxisAsButton || useNegYAxisAsButton)
            {
                SetAnalogDirectionImage(new Vector2 (x, y));
            }

            if (dPadMode == DPadMode.Analog)
            {
                SetAnalogDirectionImage(new Vector2 (x, y));

                // An axis keeps its value when either it or the other named axis is past the dead
                // zone, so the dead zone is a square; with 0.2, x 0.1 and y 0.5 give a horizontal
                // value of 0.1.
                if(dPadAxisHorizontal != ""){
                    if (( Mathf.Abs (x) > dPadDeadZone )  || (dPadAxisVertical != "" && Mathf.Abs (y) > dPadDeadZone)) {
                        horizontalAxisValue = x;
                    } else {
                        if(dPadAxisHorizontal != ""){
                            horizontalAxisValue = 0;
                        }
                    }
                }

                if(dPadAxisVertical != ""){
                    if (( Mathf.Abs (y) > dPadDeadZone ) || (dPadAxisHorizontal != "" && Mathf.Abs (x) > dPadDeadZone)) {
                        verticalAxisValue = y;
                    } else {
                        if(dPadAxisVertical != ""){
                            verticalAxisValue = 0;
                        }
                    }
                }

            } else if (dPadMode != DPadMode.Analog) {
                // The snapped direction is computed once and its components are used with the same
                // dead-zone rule as the analog branch.
                Vector2 dir = GetDirection(new Vector2(x, y));
                if(dPadAxisHorizontal != ""){
                    if (( Mathf.Abs (x) > dPadDeadZone )  || (dPadAxisVertical != "" && Mathf.Abs (y) > dPadDeadZone)) {
                        horizontalAxisValue = dir.x;
                    } else {
                        if(dPadAxisHorizontal != ""){
                            horizontalAxisValue = 0;
                        }
                    }
                }

                if(dPadAxisVertical != ""){
                    if (( Mathf.Abs (y) > dPadDeadZone ) || (dPadAxisHorizontal != "" && Mathf.Abs (x) > dPadDeadZone)) {
                        verticalAxisValue = dir.y;
                    } else {
                        if(dPadAxisVertical != ""){
                            verticalAxisValue = 0;
                        }
                    }
                }
                // Strictly inside the dead zone on both axes the image returns to neutral,
                // replacing the sprite that GetDirection just picked.
                if (Mathf.Abs (x) < dPadDeadZone && Mathf.Abs (y) < dPadDeadZone) {
                    dPadImage.sprite = dPadSprite;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0,0,0);
                }
            }
        }

        /// <summary>
        /// Only named axes are cleared, matching UpdateInputValues, which never writes an axis with
        /// an empty name.
        /// </summary>
        public void ResetInputValues(){
            if(dPadAxisHorizontal != ""){
                horizontalAxisValue = 0;
            }
            if(dPadAxisVertical != ""){
                verticalAxisValue = 0;
            }
        }

        /// <summary>
        /// Snaps a normalised offset to the nearest of eight sectors, each 45 degrees wide and
        /// centred on its direction, or of four quadrants 90 degrees wide, measured clockwise from
        /// up; (0.5, 0.5) is at 45 degrees and becomes (1, 1) in digital mode or (0.707, 0.707) in
        /// AnalogEightDirections.
        /// </summary>
        private Vector2 GetDirection(Vector2 pos){
            float magnitude = Mathf.Sqrt(pos.x * pos.x + pos.y * pos.y);
            // Digital modes use length 1 so every active component comes out as -1, 0 or 1.
            if(dPadMode == DPadMode.DigitalEightDirections || dPadMode == DPadMode.DigitalFourDirections ){
                magnitude = 1; 
            }
            // A zero vector has angle 0 and falls into Up here; UpdateInputValues only uses the
            // result when some component is past the dead zone.
            if (dPadMode == DPadMode.AnalogEightDirections || dPadMode == DPadMode.DigitalEightDirections) {
                // 8-Direction
                if (GetRotationAngle(pos.x, pos.y) > (360 - 0.5f * 45f) || (GetRotationAngle(pos.x, pos.y) >= 0 && GetRotationAngle(pos.x, pos.y) <= 0.5f * 45f)) {
                    // 0 Up
                    pos = new Vector2 (0, 1 * magnitude);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 0);
                } else if (GetRotationAngle(pos.x, pos.y) > 0.5f * 45f && GetRotationAngle(pos.x, pos.y) <= 1.5f * 45f) {
                    // 45 Up-Right
                    pos = new Vector2 (1 * magnitude, 1 * magnitude);
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 0);
                } else if (GetRotationAngle(pos.x, pos.y) > 1.5f * 45f && GetRotationAngle(pos.x, pos.y) <= 2.5f * 45f) {
                    // 90 Right
                    pos = new Vector2 (1 * magnitude, 0);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 270);
                } else if (GetRotationAngle(pos.x, pos.y) > 2.5f * 45f && GetRotationAngle(pos.x, pos.y) <= 3.5f * 45f) {
                    // 135 Down-Right
                    pos = new Vector2 (1 * magnitude, -1 * magnitude);
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 270);
                } else if (GetRotationAngle(pos.x, pos.y) > 3.5f * 45f && GetRotationAngle(pos.x, pos.y) <= 4.5f * 45f) {
                    // 180 Down
                    pos = new Vector2 (0, -1 * magnitude);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 180);
                } else if (GetRotationAngle(pos.x, pos.y) > 4.5f * 45f && GetRotationAngle(pos.x, pos.y) <= 5.5f * 45f) {
                    // 225 Down-Left
                    pos = new Vector2 (-1 * magnitude, -1 * magnitude);
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 180);
                } else if (GetRotationAngle(pos.x, pos.y) > 5.5f * 45f && GetRotationAngle(pos.x, pos.y) <= 6.5f * 45f) {
                    // 270 Left
                    pos = new Vector2 (-1 * magnitude, 0);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 90);
                } else if (GetRotationAngle(pos.x, pos.y) > 6.5f * 45f) {
                    // 315 Up-Left
                    pos = new Vector2 (-1 * magnitude, 1 * magnitude);
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 90);
                }
            } else if (dPadMode == DPadMode.AnalogFourDirection || dPadMode == DPadMode.DigitalFourDirections) {
                // 4-Direction
                if (GetRotationAngle(pos.x, pos.y) > 315 || (GetRotationAngle(pos.x, pos.y) >= 0 && GetRotationAngle(pos.x, pos.y) <= 45)) {
                    // 0 Up
                    pos = new Vector2 (0, 1 * magnitude);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 0);
                } else if (GetRotationAngle(pos.x, pos.y) > 45 && GetRotationAngle(pos.x, pos.y) <= 135) {
                    // 90 Right
                    pos = new Vector2 (1 * magnitude, 0);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 270);
                } else if (GetRotationAngle(pos.x, pos.y) > 135 && GetRotationAngle(pos.x, pos.y) <= 225) {
                    // 180 Down
                    pos = new Vector2 (0, -1 * magnitude);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 180);
                } else if (GetRotationAngle(pos.x, pos.y) > 225 && GetRotationAngle(pos.x, pos.y) <= 315) {
                    // 270 Left
                    pos = new Vector2 (-1 * magnitude, 0);
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 90);
                } 
            }
            return pos;
        }

        /// <summary>
        /// Sets only the sprite and rotation, using the same eight sectors as GetDirection; the
        /// input values are left unchanged.
        /// </summary>
        private void SetAnalogDirectionImage(Vector2 pos){					
            // 8-Direction
            if (Mathf.Abs (pos.x) > dPadDeadZone || Mathf.Abs (pos.y) > dPadDeadZone) {
                if (GetRotationAngle(pos.x, pos.y) > 360 - 0.5f * 45 || (GetRotationAngle(pos.x, pos.y) >= 0 && GetRotationAngle(pos.x, pos.y) <= 0.5f * 45)) {
                    // 0 Up
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 0);
                } else if (GetRotationAngle(pos.x, pos.y) > 0.5f * 45 && GetRotationAngle(pos.x, pos.y) <= 1.5f * 45) {
                    // 45 Up-Right
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 0);
                } else if (GetRotationAngle(pos.x, pos.y) > 1.5f * 45 && GetRotationAngle(pos.x, pos.y) <= 2.5f * 45) {
                    // 90 Right
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 270);
                } else if (GetRotationAngle(pos.x, pos.y) > 2.5f * 45 && GetRotationAngle(pos.x, pos.y) <= 3.5f * 45) {
                    // 135 Down-Right
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 270);
                } else if (GetRotationAngle(pos.x, pos.y) > 3.5f * 45 && GetRotationAngle(pos.x, pos.y) <= 4.5f * 45) {
                    // 180 Down
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 180);
                } else if (GetRotationAngle(pos.x, pos.y) > 4.5f * 45 && GetRotationAngle(pos.x, pos.y) <= 5.5f * 45) {
                    // 225 Down-Left
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 180);
                } else if (GetRotationAngle(pos.x, pos.y) > 5.5f * 45 && GetRotationAngle(pos.x, pos.y) <= 6.5f * 45) {
                    // 270 Left
                    dPadImage.sprite = dPadSpriteB;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 90);
                } else if (GetRotationAngle(pos.x, pos.y) > 6.5f * 45) {
                    // 315 Up-Left
                    dPadImage.sprite = dPadSpriteC;
                    dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 90);
                }
            } else {
                dPadImage.sprite = dPadSprite;
                dPadPadRectTransform.localRotation = Quaternion.Euler (0, 0, 0);
            }

        }

        #endregion

        // Effect Functions
        #region

        private void FadeEfx(){
            // Moves fade toward 1 while pressed and toward 0 after release and redraws the tint;
            // because fade clamps and the Lerp ends on the exact colour, the color comparison
            // stops it at either end.
            if(startFadeEfx && dPadImage.color != fadeTint){
                fade += Time.deltaTime / fadeEfxTime;
                fade = Mathf.Clamp(fade, 0, 1);
                dPadImage.color = Color.Lerp(fadeStartTint, fadeTint , fade);
            } else if(!startFadeEfx && dPadImage.color != fadeStartTint){
                fade -= Time.deltaTime / fadeEfxTime;
                fade = Mathf.Clamp(fade, 0, 1);
                dPadImage.color = Color.Lerp(fadeStartTint, fadeTint , fade);
            }
        }

        /// <summary>
        /// Progress is judged by the x scale of dPadPadRectTransform, while the new scale is
        /// written to every direct child of dPadRectTransform; with factor 1.2 and scale 0.5 each
        /// child is at 1.1.
        /// </summary>
        private void ScaleUpEfx(){
             if(startScaleUpEfx && dPadPadRectTransform.localScale.x != scaleUpEfxFactor){
                scale += Time.deltaTime / scaleUpEfxTime;
                scale = Mathf.Clamp(scale, 0 , 1);
                foreach(Transform t in dPadRectTransform){
                    t.localScale = new Vector3(1 + (scaleUpEfxFactor - 1) * scale, 1 + (scaleUpEfxFactor - 1) * scale, 1);
                }
             } else if(!startScaleUpEfx && dPadPadRectTransform.localScale.x != 1){
                scale -= Time.deltaTime / scaleUpEfxTime;
                scale = Mathf.Clamp(scale, 0 , 1);
                foreach(Transform t in dPadRectTransform){
                    t.localScale = new Vector3(1 + (scaleUpEfxFactor - 1) * scale, 1 + (scaleUpEfxFactor - 1) * scale, 1);
                }
             }
        }

        /// <summary>
        /// Lights four direction images from the current offset; the digital modes read the snapped
        /// axis values unless forceAnalogColorLerp is set, and nothing runs while efxRefSprite is
        /// null.
        /// </summary>
        private void DirectionEfx(Sprite efxRefSprite, Image[] efxImages, Color efxStartTint, Color efxTint, bool flash, float flashSpeed, Vector2 pos, float fadeOutSpeed){

            if(efxRefSprite != null){
                float x = 0;
                float y = 0;
                if(dPadAxisHorizontal != ""){
                    if(forceAnalogColorLerp || dPadMode != DPadMode.DigitalEightDirections && dPadMode != DPadMode.DigitalFourDirections ){
                        x = pos.x / dPadMovementRange;
                    }else{
                        x = horizontalAxisValue;
                    }
                }
                if(dPadAxisVertical != ""){
                    if(forceAnalogColorLerp || dPadMode != DPadMode.DigitalEightDirections && dPadMode != DPadMode.DigitalFourDirections ){
                        y = pos.y / dPadMovementRange;
                    }else{
                        y = verticalAxisValue;
                    }
                }

                float alpha = 1;
                if(flash){
                    alpha = Mathf.Abs(Mathf.Sin(Time.time * flashSpeed));
                }

                // At the exact centre each image eases back to its idle tint, while images on an
                // axis whose name is empty are set to it at once.
                if(x == 0 && y == 0){
                    //UP
                    if(dPadAxisVertical != ""){
                        efxImages[0].color = Color.Lerp(efxImages[0].color , efxStartTint, Time.deltaTime * fadeOutSpeed);
                    }else{
                        efxImages[0].color = efxStartTint;
                    }
                    //RIGHT
                    if(dPadAxisHorizontal != ""){
                        efxImages[1].color = Color.Lerp(efxImages[1].color , efxStartTint, Time.deltaTime * fadeOutSpeed);
                    }else{
                        efxImages[1].color = efxStartTint;
                    }
                    //DOWN
                    if(dPadAxisVertical != ""){
                        efxImages[2].color = Color.Lerp(efxImages[2].color , efxStartTint, Time.deltaTime * fadeOutSpeed);
                    }else{
                        efxImages[2].color = efxStartTint;
                    }
                    //LEFT
                    if(dPadAxisHorizontal != ""){
                        efxImages[3].color = Color.Lerp(efxImages[3].color , efxStartTint, Time.deltaTime * fadeOutSpeed);
                    }else{
                        efxImages[3].color = efxStartTint;
                    }
                }else{
                    //UP
                    if(dPadAxisVertical != ""){
                        // Color.Lerp clamps t to 0..1, so a negative component leaves the opposite
                        // image at its start tint; y 0.6 with alpha 1 colours up 60 percent of the
                        // way and leaves down idle.
                        efxImages[0].color = Color.Lerp(efxStartTint, efxTint , alpha * y);
                    }else{
                        efxImages[0].color = efxStartTint;
                    }
                    //RIGHT
                    if(dPadAxisHorizontal != ""){
                        efxImages[1].color = Color.Lerp(efxStartTint, efxTint , alpha * x);
                    }else{
                        efxImages[1].color = efxStartTint;
                    }
                    //DOWN
                    if(dPadAxisVertical != ""){
                        efxImages[2].color = Color.Lerp(efxStartTint, efxTint , alpha * y * -1);
                    }else{
                        efxImages[2].color = efxStartTint;
                    }
                    //LEFT
                    if(dPadAxisHorizontal != ""){
                        efxImages[3].color = Color.Lerp(efxStartTint, efxTint , alpha * x * -1);
                    }else{
                        efxImages[3].color = efxStartTint;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a rotator toward the current direction and colours it by the offset length; the
        /// angle comes from the axis values after dead zone and snapping, and nothing runs while
        /// efxSprite is null.
        /// </summary>
        private void RotationEfx(RectTransform efxRectTransform, Sprite efxSprite, Image efxImage, Color efxStartTint, Color efxTint, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed, Vector2 pos, float rotationOffset){
            if(efxSprite != null){
                float x_raw = 0;
                float y_raw = 0;
                float x = 0;
                float y = 0;
                if(dPadAxisHorizontal != ""){
                    x_raw = horizontalAxisValue;
                    if(forceAnalogColorLerp){
                        x = pos.x / dPadMovementRange;
                    }else{
                        x = horizontalAxisValue;
                    }
                }
                if(dPadAxisVertical != ""){
                    y_raw = verticalAxisValue;
                    if(forceAnalogColorLerp){
                        y = pos.y / dPadMovementRange;
                    }else{
                        y = verticalAxisValue;
                    }
                }

                // Length of the axis values, or of the raw normalised offset when forced; on an
                // 8-direction diagonal the digital values give about 1.41, which the colour Lerp
                // clamps.
                float magnitude = Mathf.Sqrt(x * x + y * y);

                
                // GetRotationAngle counts clockwise while a positive z rotation turns
                // counter-clockwise, hence the minus; right (1, 0) targets -90. The step is
                // deltaTime * speed * clamp(|x| + |y|, 0, 1), so at rest the rotator holds its
                // last angle.
                efxRectTransform.rotation = Quaternion.Slerp(efxRectTransform.rotation, Quaternion.Euler(0, 0, -GetRotationAngle(x_raw, y_raw) - rotationOffset), Time.deltaTime * speed * Mathf.Clamp(Mathf.Abs(x_raw) + Mathf.Abs(y_raw), 0, 1)); 
                

                float alpha = 1;
                if(flash){
                    alpha = Mathf.Abs(Mathf.Sin(Time.time * flashSpeed));
                }

                // Fading to clear happens only at zero magnitude with fadeOut on; otherwise the
                // colour is recomputed from the start tint each frame.
                if(fadeOut && magnitude == 0){
                    efxImage.color = Color.Lerp(efxImage.color , Color.clear, Time.deltaTime * fadeOutSpeed);
                }else{
                    efxImage.color = Color.Lerp(efxStartTint, efxTint, alpha * magnitude );
                }
            }
        }
        #endregion

        // Show / Hide functions
        private void HideDPad()
        {
            // Hides the pad child and the shadow and effect objects that are switched on;
            // dPadRectTransform itself stays active.
            dPadPadRectTransform.gameObject.SetActive(false);

            if(useShadows){
                dPadShadowRectTransform.gameObject.SetActive(false);
            }
            if(useArrowEfx){
                dPadEfxArrowsRectTransform.gameObject.SetActive(false);
            }
            if(useDirectionIndicatorBEfx){
                dPadEfxDirectionIndicatorBRectTransform.gameObject.SetActive(false);
            }
            if(useDirectionIndicatorCEfx){
                dPadEfxDirectionIndicatorCRectTransform.gameObject.SetActive(false);
            }
            if(useRotationAEfx){
                dPadEfxRotatorARectTransform.gameObject.SetActive(false);
            }
            if(useRotationBEfx){
                dPadEfxRotatorBRectTransform.gameObject.SetActive(false);
            }
            if(useRotationCEfx){
                dPadEfxRotatorCRectTransform.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Mirror of HideDPad: shows the pad child plus only the shadow and effect objects whose
        /// flags are set.
        /// </summary>
        private void ShowDPad()
        {
            dPadPadRectTransform.gameObject.SetActive(true);

            if(useShadows){
                dPadShadowRectTransform.gameObject.SetActive(true);
            }
            if(useArrowEfx){
                dPadEfxArrowsRectTransform.gameObject.SetActive(true);
            }
            if(useDirectionIndicatorBEfx){
                dPadEfxDirectionIndicatorBRectTransform.gameObject.SetActive(true);
            }
            if(useDirectionIndicatorCEfx){
                dPadEfxDirectionIndicatorCRectTransform.gameObject.SetActive(true);
            }
            if(useRotationAEfx){
                dPadEfxRotatorARectTransform.gameObject.SetActive(true);
            }
            if(useRotationBEfx){
                dPadEfxRotatorBRectTransform.gameObject.SetActive(true);
            }
            if(useRotationCEfx){
                dPadEfxRotatorCRectTransform.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Called every frame with the raw clamped offset, before dead zone or snapping; with
        /// trigger 0.5 and range 124 an offset of 70 (0.56) fires button-down once, and dropping to
        /// 60 (0.48) fires button-up. A value exactly on the trigger changes nothing.
        /// </summary>
        private void HandleButtonInput(Vector2 pos)
        {
            // DPad Horizontal Right
            if (usePosXAxisAsButton && hPosButtonName != "")
            {
                float x = (pos.x / dPadMovementRange);
                if (x > hPosButtonTrigger && posHTriggerState == 0)
                {
                    posHTriggerState = 1;
                    if (OnDPadPosHTriggerButtonDown != null)
                    {
                        OnDPadPosHTriggerButtonDown(transform.gameObject);
                    }
                }
                else if (x < hPosButtonTrigger && posHTriggerState == 1)
                {
                    posHTriggerState = 0;
                    if (OnDPadPosHTriggerButtonUp != null)
                    {
                        OnDPadPosHTriggerButtonUp(transform.gameObject);
                    }
                }
            }

            // DPad Horizontal Left
            if (useNegXAxisAsButton && hNegButtonName != "")
            {
                float x = (pos.x / dPadMovementRange);
                if (x < hNegButtonTrigger && negHTriggerState == 0)
                {
                    negHTriggerState = 1;
                    if (OnDPadNegHTriggerButtonDown != null)
                    {
                        OnDPadNegHTriggerButtonDown(transform.gameObject);
                    }
                }
                else if (x > hNegButtonTrigger && negHTriggerState == 1)
                {
                    negHTriggerState = 0;
                    if (OnDPadNegHTriggerButtonUp != null)
                    {
                        OnDPadNegHTriggerButtonUp(transform.gameObject);
                    }
                }
            }

            // DPad Vertical Up
            if (usePosYAxisAsButton && vPosButtonName != "")
            {
                float y = (pos.y / dPadMovementRange);
                if (y > vPosButtonTrigger && posVTriggerState == 0)
                {
                    posVTriggerState = 1;
                    if (OnDPadPosVTriggerButtonDown != null)
                    {
                        OnDPadPosVTriggerButtonDown(transform.gameObject);
                    }
                }
                else if (y < vPosButtonTrigger && posVTriggerState == 1)
                {
                    posVTriggerState = 0;
                    if (OnDPadPosVTriggerButtonUp != null)
                    {
                        OnDPadPosVTriggerButtonUp(transform.gameObject);
                    }
                }
            }

            // DPad Vertical Down
            if (useNegYAxisAsButton && vNegButtonName != "")
            {
                float y = (pos.y / dPadMovementRange);
                if (y < vNegButtonTrigger && negVTriggerState == 0)
                {
                    negVTriggerState = 1;
                    if (OnDPadNegVTriggerButtonDown != null)
                    {
                        OnDPadNegVTriggerButtonDown(transform.gameObject);
                    }
                }
                else if (y > vNegButtonTrigger && negVTriggerState == 1)
                {
                    negVTriggerState = 0;
                    if (OnDPadNegVTriggerButtonUp != null)
                    {
                        OnDPadNegVTriggerButtonUp(transform.gameObject);
                    }
                }
            }
        }
        /// <summary>
        /// Counts a press and restarts the tap window; when the count reaches targetTapCount the
        /// count and timer are cleared and the event fires, so a target of 1 or less fires on every
        /// press.
        /// </summary>
        private void CheckTapEvent()
        {
            if (tapCount == 0)
            {   // first tap
                tapTimer = timeToTap;
                tapCount++;
                if (tapCount >= targetTapCount)
                {
                    tapCount = 0;
                    tapTimer = 0;
                    FireTapEvent();
                }
            }
            else if (tapCount > 0)
            {   // next taps
                tapCount++;
                tapTimer = timeToTap;
                if (tapCount >= targetTapCount)
                {
                    tapCount = 0;
                    tapTimer = 0;
                    FireTapEvent();
                }
            }
        }
        /// <summary>
        /// Invokes the static event and then the serialized UnityEvent, which runs only when
        /// GetPersistentEventCount reports listeners set up in the editor, so listeners added only
        /// with AddListener do not make it invoke.
        /// </summary>
        private void FireTapEvent()
        {
            if (OnTap != null)
            {   // events added by script
                OnTap(transform.gameObject);
            }
            if(onTap.GetPersistentEventCount() > 0){
                // events set in the Unity editor
                onTap.Invoke();
            }
        }


        #region
        /// <summary>
        /// Full layout pass for callers; scaling comes before the movement range, which reads the
        /// rect width InitDPadScale has just set, and sprites and tints are pushed only outside
        /// play mode.
        /// </summary>
        public void InitDPad(){
            InitCanvasScaler();
            InitDPadAlignment();
            InitDPadPosition();
            InitDPadScale();
            InitDPadMovementRange();

            if (positionMode == PositionMode.Dynamic)
            {
                InitDynamicAreaAlignment();
                InitDynamicAreaPosition();
                InitDynamicTouchAreaSize();
            }
            if(!Application.isPlaying){
                SetSprites();
                SetTint();
            }
        }

        /// <summary>
        /// Swaps the reference resolution so its longer side matches the camera orientation,
        /// 1080x1920 becoming 1920x1080 on a landscape camera, and matches on width; without a
        /// camera the resolution is kept and only refWidth and refHeight are refreshed.
        /// </summary>
        private void InitCanvasScaler(){
            // init canvasscaler
            if (canvasScaler != null)
            {
                float w = canvasScaler.referenceResolution.x;
                float h = canvasScaler.referenceResolution.y;

                if (referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
                {
                    //landscape mode
                    if (w < h)
                    {
                        canvasScaler.referenceResolution = new Vector2 (h, w);
                    }
                    canvasScaler.matchWidthOrHeight = 0;

                }
                else if (referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth)
                {
                    //portrait mode
                    if (w > h)
                    {
                        canvasScaler.referenceResolution = new Vector2 (h, w);
                    }
                    canvasScaler.matchWidthOrHeight = 0;
                }

                refWidth = canvasScaler.referenceResolution.x;
                refHeight = canvasScaler.referenceResolution.y;
            }
        }

        /// <summary>
        /// The pad may move 65 percent of its half width: a 384 pad gives (int)(192 * 0.65) = 124,
        /// and with a scale effect factor of 1.5 it gives (int)187.2 = 187.
        /// </summary>
        private void InitDPadMovementRange(){
            float factor = 1;
            if (useScaleUpEfx)
            {
                factor = scaleUpEfxFactor;
            }
            dPadMovementRange = (int)(dPadRectTransform.rect.width / 2 * 0.65f * factor);
        }

        /// <summary>
        /// Sets the same pivot on this object and on the pad for the active orientation and forces
        /// the dynamic area to the same corner; without a reference camera nothing changes.
        /// </summary>
        private void InitDPadAlignment(){
            if (referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
            {
                //landscape mode        
                if(dPadLandscapeAlignment == DPadLandscapeAlignment.LeftBottom){
                    dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.LeftBottom;
                    if(tr != null){
                        tr.pivot = new Vector2(0,0);
                    }
                    dPadRectTransform.pivot = new Vector2(0,0);
                }else if(dPadLandscapeAlignment == DPadLandscapeAlignment.RightBottom){
                    dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.RightBottom;
                    if(tr != null){
                       tr.pivot = new Vector2(1,0);
                    }
                    dPadRectTransform.pivot = new Vector2(1,0);
                }else if(dPadLandscapeAlignment == DPadLandscapeAlignment.LeftTop){
                    dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.LeftTop;
                    if(tr != null){
                        tr.pivot = new Vector2(0,1);
                    }
                    dPadRectTransform.pivot = new Vector2(0,1);
                }else if(dPadLandscapeAlignment == DPadLandscapeAlignment.RightTop){
                    dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.RightTop;
                    if(tr != null){
                        tr.pivot = new Vector2(1,1);
                    }
                    dPadRectTransform.pivot = new Vector2(1,1);
                }
            }
            else if (referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth)
            {
                //portrait mode        
                if(dPadPortraitAlignment == DPadPortraitAlignment.LeftBottom){
                    dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.LeftBottom;
                    if(tr != null){
                        tr.pivot = new Vector2(0,0);
                    }
                    dPadRectTransform.pivot = new Vector2(0,0);
                }else if(dPadPortraitAlignment == DPadPortraitAlignment.RightBottom){
                    dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.RightBottom;
                    if(tr != null){
                       tr.pivot = new Vector2(1,0);
                    }
                    dPadRectTransform.pivot = new Vector2(1,0);
                }else if(dPadPortraitAlignment == DPadPortraitAlignment.LeftTop){
                    dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.LeftTop;
                    if(tr != null){
                        tr.pivot = new Vector2(0,1);
                    }
                    dPadRectTransform.pivot = new Vector2(0,1);
                }else if(dPadPortraitAlignment == DPadPortraitAlignment.RightTop){
                    dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.RightTop;
                    if(tr != null){
                        tr.pivot = new Vector2(1,1);
                    }
                    dPadRectTransform.pivot = new Vector2(1,1);
                }
            }
        }

        /// <summary>
        /// Converts the position sliders for the active orientation into whole canvas units and
        /// resets both basePosition and startPosition to the result, so calling it during a press
        /// moves the offset reference.
        /// </summary>
        private void InitDPadPosition(){
            if (referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
            {
                dPadPositionXLandscape = (int)(refWidth * dPadPositionXLandscapeSlider);
                dPadPositionYLandscape = (int)(refHeight * dPadPositionYLandscapeSlider);

                if(dPadLandscapeAlignment == DPadLandscapeAlignment.LeftTop || dPadLandscapeAlignment == DPadLandscapeAlignment.RightTop){
                    dPadPositionYLandscape = -(int)(refHeight * dPadPositionYLandscapeSlider);
                }
                if(dPadLandscapeAlignment == DPadLandscapeAlignment.RightBottom || dPadLandscapeAlignment == DPadLandscapeAlignment.RightTop){
                    dPadPositionXLandscape = -(int)(refWidth * dPadPositionXLandscapeSlider);
                }

                dPadRectTransform.localPosition = new Vector2(dPadPositionXLandscape, dPadPositionYLandscape);
                basePosition = dPadRectTransform.localPosition;
                startPosition = dPadRectTransform.localPosition;
            }
            else if (referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth)
            {
                dPadPositionXPortrait = (int)(refWidth * dPadPositionXPortraitSlider);
                dPadPositionYPortrait = (int)(refHeight * dPadPositionYPortraitSlider);

                if(dPadPortraitAlignment == DPadPortraitAlignment.LeftTop || dPadPortraitAlignment == DPadPortraitAlignment.RightTop){
                    dPadPositionYPortrait = -(int)(refHeight * dPadPositionYPortraitSlider);
                }
                if(dPadPortraitAlignment == DPadPortraitAlignment.RightBottom || dPadPortraitAlignment == DPadPortraitAlignment.RightTop){
                    dPadPositionXPortrait = -(int)(refWidth * dPadPositionXPortraitSlider);
                }
                
                dPadRectTransform.localPosition = new Vector2(dPadPositionXPortrait, dPadPositionYPortrait);
                basePosition = dPadRectTransform.localPosition;
                startPosition = dPadRectTransform.localPosition;
            }
            // The shadow offset is applied whatever the orientation, and even without a reference
            // camera.
            dPadShadowRectTransform.offsetMin = new Vector2 (dPadShadowPositionXSlider * 50, dPadShadowPositionYSlider * 50);
            dPadShadowRectTransform.offsetMax = new Vector2 (dPadShadowPositionXSlider * 50, dPadShadowPositionYSlider * 50);
        }

        /// <summary>
        /// Returns half the pad size signed toward its centre, plus for a 0 pivot and minus for a 1
        /// pivot; subtracting it from a centre point gives the pivot corner, so a 384 pad with
        /// pivot (1, 0) yields (-192, 192).
        /// </summary>
        private Vector2 GetDPadOffsetVector(){
            // calculate opposite recttransform offset from pivot to current position
            float x = dPadRectTransform.pivot.x == 0? 1 : -1;
            float y = dPadRectTransform.pivot.y == 0? 1 : -1;
            return new Vector2(x * (dPadRectTransform.rect.width / 2), y * (dPadRectTransform.rect.height/2));
        }

        /// <summary>
        /// Landscape scales the pad by refWidth and portrait by refHeight, both the long side after
        /// the swap, so a 1920 reference gives a 384 pad at scale 1 in either orientation.
        /// </summary>
        private void InitDPadScale(){
            if (referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
            {
                float scale = 0.2f * dPadScaleLandscape * refWidth;
                dPadRectTransform.sizeDelta = new Vector2((int)scale, (int)scale);
            }
            else if (referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth)
            {
                float scale = 0.2f * dPadScalePortrait * refHeight;
                dPadRectTransform.sizeDelta = new Vector2((int)scale, (int)scale);
            }
        }

        /// <summary>
        /// Gives the touch area the pivot of its chosen corner for the active orientation; in play
        /// mode this runs whether or not the pad is dynamic.
        /// </summary>
        private void InitDynamicAreaAlignment(){
            if (referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
            {
                //landscape mode        
                if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.LeftBottom){
                    dynamicTouchArea.pivot = new Vector2(0,0);
                }else if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightBottom){
                    dynamicTouchArea.pivot = new Vector2(1,0);
                }else if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.LeftTop){
                    dynamicTouchArea.pivot = new Vector2(0,1);
                }else if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightTop){
                    dynamicTouchArea.pivot = new Vector2(1,1);
                }
            }
            else if (referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth)
            {
                //portrait mode        
                if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.LeftBottom){
                    dynamicTouchArea.pivot = new Vector2(0,0);
                }else if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightBottom){
                    dynamicTouchArea.pivot = new Vector2(1,0);
                }else if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.LeftTop){
                    dynamicTouchArea.pivot = new Vector2(0,1);
                }else if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightTop){
                    dynamicTouchArea.pivot = new Vector2(1,1);
                }
            }
        }

        /// <summary>
        /// In edit mode a dynamic area is made visible unless hideDynamicAreaInEditor is set, and a
        /// static one is hidden; positions use refWidth across and the refWidth-derived canvas
        /// height down, negated for right or top corners.
        /// </summary>
        private void InitDynamicAreaPosition(){
            if (positionMode == PositionMode.Dynamic)
            {
                if (!Application.isPlaying && !hideDynamicAreaInEditor && !dynamicTouchArea.gameObject.activeSelf)
                {
                    dynamicTouchArea.gameObject.SetActive(true);
                }

                if (referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
                {
                    dynamicAreaPositionXLandscape = (int)(refWidth * dynamicAreaXLandscapeSlider);
                    // With refWidth 1920 and a 1920x1080 camera the height is 1080, so a Y slider
                    // of 0.25 gives 270.
                    dynamicAreaPositionYLandscape = (int)(refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight) * dynamicAreaYLandscapeSlider);

                    if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.LeftTop || dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightTop){
                        dynamicAreaPositionYLandscape = -(int)(refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight) * dynamicAreaYLandscapeSlider);
                    }
                    if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightBottom || dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightTop){
                        dynamicAreaPositionXLandscape = -(int)(refWidth * dynamicAreaXLandscapeSlider);
                    }

                    dynamicTouchArea.localPosition = new Vector2(dynamicAreaPositionXLandscape,dynamicAreaPositionYLandscape);
                }
                else if (referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth)
                {
                    dynamicAreaPositionXPortrait = (int)(refWidth * dynamicAreaXPortraitSlider);
                    dynamicAreaPositionYPortrait = (int)(refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight) * dynamicAreaYPortraitSlider);

                    if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.LeftTop || dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightTop){
                        dynamicAreaPositionYPortrait = -(int)(refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight) * dynamicAreaYPortraitSlider);
                    }
                    if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightBottom || dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightTop){
                        dynamicAreaPositionXPortrait = -(int)(refWidth * dynamicAreaXPortraitSlider);
                    }

                    dynamicTouchArea.localPosition = new Vector2(dynamicAreaPositionXPortrait, dynamicAreaPositionYPortrait);
                }
            }
            else if (!Application.isPlaying)
            {
                dynamicTouchArea.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sizes the touch area from its sliders, width from refWidth and height from the canvas
        /// height derived as in InitDynamicAreaPosition.
        /// </summary>
        private void InitDynamicTouchAreaSize(){
            if (referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
            {
                dynamicAreaWidthLandscape = (int)(refWidth * dynamicAreaWidthLandscapeSlider);
                dynamicAreaHeightLandscape = (int)(refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight) * dynamicAreaHeightLandscapeSlider);
                dynamicTouchArea.sizeDelta = new Vector2(dynamicAreaWidthLandscape, dynamicAreaHeightLandscape);
            }
            else if (referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth)
            {
                dynamicAreaWidthPortrait = (int)(refWidth * dynamicAreaWidthPortraitSlider);
                dynamicAreaHeightPortrait = (int)(refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight) * dynamicAreaHeightPortraitSlider);
                dynamicTouchArea.sizeDelta = new Vector2( dynamicAreaWidthPortrait, dynamicAreaHeightPortrait );
            }
        }

        /// <summary>
        /// Edit-mode only: copies the configured sprites into the images, sets each effect object's
        /// active state to its flag, and hides the touch area in static mode; a null sprite leaves
        /// the image's current sprite in place.
        /// </summary>
        private void SetSprites(){

            if(dPadSprite != null){
                dPadImage.sprite = dPadSprite;
            }
            if(dPadShadowSprite != null){
                dPadShadowImage.sprite = dPadShadowSprite;
            }
            if(arrowSprite != null){
                // GetComponentsInChildren also returns an Image on the container itself, so a
                // container with its own Image gets the sprite too.
                foreach( Image i in dPadEfxArrowsRectTransform.GetComponentsInChildren<Image>()){
                    i.sprite = arrowSprite;
                }
            }
            if(directionIndicatorBSprite != null){
                foreach( Image i in dPadEfxDirectionIndicatorBRectTransform.GetComponentsInChildren<Image>()){
                    i.sprite = directionIndicatorBSprite;
                }
            }
            if(directionIndicatorCSprite != null){
                foreach( Image i in dPadEfxDirectionIndicatorCRectTransform.GetComponentsInChildren<Image>()){
                    i.sprite = directionIndicatorCSprite;
                }
            }
            if(rotatorASprite != null){
                dPadEfxRotatorARectTransform.GetComponent<Image>().sprite = rotatorASprite;
            }
            if(rotatorBSprite != null){
                dPadEfxRotatorBRectTransform.GetComponent<Image>().sprite = rotatorBSprite;
            }
            if(rotatorCSprite != null){
                dPadEfxRotatorCRectTransform.GetComponent<Image>().sprite = rotatorCSprite;
            }

            dPadShadowRectTransform.gameObject.SetActive(useShadows);
            dPadEfxArrowsRectTransform.gameObject.SetActive(useArrowEfx);
            dPadEfxDirectionIndicatorBRectTransform.gameObject.SetActive(useDirectionIndicatorBEfx);
            dPadEfxDirectionIndicatorCRectTransform.gameObject.SetActive(useDirectionIndicatorCEfx);
            dPadEfxRotatorARectTransform.gameObject.SetActive(useRotationAEfx);
            dPadEfxRotatorBRectTransform.gameObject.SetActive(useRotationBEfx);
            dPadEfxRotatorCRectTransform.gameObject.SetActive(useRotationCEfx);

            if (positionMode == PositionMode.Static)
            {
                dynamicTouchArea.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Restores starting colours: the pad uses fadeStartTint when fading is on so the effect
        /// starts from it, direction images take their start tints and rotators their full tints.
        /// Also called from OnRectTransformDimensionsChange in play mode, so a layout change
        /// overwrites colours set at runtime.
        /// </summary>
        private void SetTint(){
            if (!useFadeEfx)
            {
                dPadImage.color = dPadTint;
            }else{
                dPadImage.color = fadeStartTint;
            }
            if(useShadows){
                dPadShadowImage.color = dPadShadowTint;
            }
            if(useArrowEfx){
                foreach(Image i in arrowEfxImages){
                    i.color = arrowStartTint;
                }
            }
            if(useDirectionIndicatorBEfx){
                foreach(Image i in directionIndicatorBEfxImages){
                    i.color = directionIndicatorBStartTint;
                }
            }
            if(useDirectionIndicatorCEfx){
                foreach(Image i in directionIndicatorCEfxImages){
                    i.color = directionIndicatorCStartTint;
                }
            }
            if(useRotationAEfx){
                rotatorAImage.color = rotatorATint;
            }
            if(useRotationBEfx){
                rotatorBImage.color = rotatorBTint;
            }
            if(useRotationCEfx){
                rotatorCImage.color = rotatorCTint;
            }
        }

        /// <summary>
        /// Clears the sprite fields and image sprites of every feature whose flag is off; only
        /// flagged features keep their references.
        /// </summary>
        public void RemoveUnusedSprites(){
            //shadow
            if(!useShadows){
                dPadShadowSprite = null;
                dPadShadowImage.sprite = null;
            }
            // direction arrows
            if(!useArrowEfx){
                arrowSprite = null;
                foreach(Image i in arrowEfxImages){
                    i.sprite = null;
                }
            }
            // direction indicator b
            if(!useDirectionIndicatorBEfx){
                directionIndicatorBSprite = null;
                foreach(Image i in directionIndicatorBEfxImages){
                    i.sprite = null;
                }
            }
            // direction indicator c
            if(!useDirectionIndicatorCEfx){
                directionIndicatorCSprite = null;
                foreach(Image i in directionIndicatorCEfxImages){
                    i.sprite = null;
                }
            }
            // rotator a
            if(!useRotationAEfx){
                rotatorASprite = null;
                rotatorAImage.sprite = null;
            }
            // rotator b
            if(!useRotationBEfx){
                rotatorBSprite = null;
                rotatorBImage.sprite = null;
            }
            // rotator c
            if(!useRotationCEfx){
                rotatorCSprite = null;
                rotatorCImage.sprite = null;
            }
        }

        #endregion


        // dynamically updatable UI parameters
        //when dpad update rect size
        protected override void OnRectTransformDimensionsChange()
        {
            // Called by Start and by Unity when the rect size changes; it reruns the whole layout,
            // including the dynamic area in both modes, and the tint, but not SetSprites.
            InitCanvasScaler();

            InitDPadAlignment();        
            InitDPadPosition();
            InitDPadScale();

            InitDynamicAreaAlignment();
            InitDynamicAreaPosition();
            InitDynamicTouchAreaSize();

            InitDPadMovementRange();

            SetTint();
        }
   
        /// <summary>
        /// Atan2 with the arguments swapped measures clockwise from up, and adding 360 to negatives
        /// gives 0..360: (1, 0) is 90, (0, -1) is 180, (-1, 0) is 270 and (0, 0) is 0.
        /// </summary>
        private float GetRotationAngle(float x, float y)
        {
            float degree = Mathf.Atan2(x, y) * Mathf.Rad2Deg;
            if (degree < 0)
            {
                degree += 360;
            }
            return degree;
        }

        #region
        /// <summary>
        /// The position setters clamp to 0..1 and reposition at once; the position for the active
        /// orientation changes, and InitDPadPosition also resets startPosition.
        /// </summary>
        public void SetDPadPositionLandscapeX(float pos)
        {
            pos = Mathf.Clamp(pos, 0, 1);

            dPadPositionXLandscapeSlider = pos;
            InitDPadPosition();
        }
        public void SetDPadPositionLandscapeY(float pos)
        {
            pos = Mathf.Clamp(pos, 0, 1);

            dPadPositionYLandscapeSlider = pos;
            InitDPadPosition();
        }
        public void SetDPadPositionPortraitX(float pos)
        {
            pos = Mathf.Clamp(pos, 0, 1);

            dPadPositionXPortraitSlider = pos;
            InitDPadPosition();
        }
        public void SetDPadPositionPortraitY(float pos)
        {
            pos = Mathf.Clamp(pos, 0, 1);

            dPadPositionYPortraitSlider = pos;
            InitDPadPosition();
        }
        /// <summary>
        /// The pad is resized and the movement range recomputed in that order, since the range
        /// reads the new width; a landscape value set while the camera is portrait is stored but
        /// has no visible effect until landscape.
        /// </summary>
        public void SetDPadSizeLandscape(float scale){
            scale = Mathf.Clamp (scale, 0.25f, 3f);
            dPadScaleLandscape = scale;
            InitDPadScale();
            InitDPadMovementRange();
        }
        public void SetDPadSizePortrait(float scale){
            scale = Mathf.Clamp (scale, 0.25f, 3f);
            dPadScalePortrait = scale;
            InitDPadScale();
            InitDPadMovementRange();
        }

        /// <summary>
        /// Re-runs alignment before positioning, since the sign of the position depends on the
        /// corner.
        /// </summary>
        public void SetDPadLandscapeAlignment(DPadLandscapeAlignment alignment)
        {
            dPadLandscapeAlignment = alignment;

            InitDPadAlignment();
            InitDPadPosition();
        }
        public void SetDPadPortraitAlignment(DPadPortraitAlignment alignment)
        {
            dPadPortraitAlignment = alignment;

            InitDPadAlignment();
            InitDPadPosition();
        }
        /// <summary>
        /// Clamped to 0..1 because it is compared with normalised offsets per component.
        /// </summary>
        public void SetDPadDeadZone(float deadZone)
        {
            deadZone = Mathf.Clamp(deadZone, 0, 1);
            dPadDeadZone = deadZone;
        }
        /// <summary>
        /// AlwaysVisible shows the pad in either mode; hiding for NotVisible and OnTouch happens
        /// only in dynamic mode, and other values leave the current visibility until the next press
        /// or release.
        /// </summary>
        public void SetDPadVisibilityMode(VisibilityMode vm)
        {
            visibilityMode = vm;

            if (positionMode == PositionMode.Dynamic)
            {
                if (visibilityMode == VisibilityMode.NotVisible || visibilityMode == VisibilityMode.OnTouch)
                {
                    HideDPad();
                }
            }
            if (visibilityMode == VisibilityMode.AlwaysVisible)
            {
                ShowDPad();
            }
        }
        /// <summary>
        /// Moves the pad back to its configured position first so an offset left by a dynamic press
        /// is not carried over, then refreshes the touch area for the new mode.
        /// </summary>
        public void SetDPadPositionMode(PositionMode pm)
        {
            startPosition = basePosition;
            dPadRectTransform.localPosition = basePosition;

            positionMode = pm;

            InitDynamicAreaAlignment();
            InitDynamicAreaPosition();
            InitDynamicTouchAreaSize();
        }
        /// <summary>
        /// Each clamps to 0..1 and moves the area at once, using the active orientation.
        /// </summary>
        public void SetDPadDynamicAreaLandscapePostionX(float pos){
            pos = Mathf.Clamp (pos, 0, 1);
            
            dynamicAreaXLandscapeSlider = pos;
            InitDynamicAreaPosition();
        }
        public void SetDPadDynamicAreaLandscapePostionY(float pos){
            pos = Mathf.Clamp (pos, 0, 1);
            
            dynamicAreaYLandscapeSlider = pos;
            InitDynamicAreaPosition();
        }
        public void SetDPadDynamicAreaPortraitPostionX(float pos){
            pos = Mathf.Clamp (pos, 0, 1);
            
            dynamicAreaXPortraitSlider = pos;
            InitDynamicAreaPosition();
        }
        public void SetDPadDynamicAreaPortraitPostionY(float pos){
            pos = Mathf.Clamp (pos, 0, 1);
            
            dynamicAreaYPortraitSlider = pos;
            InitDynamicAreaPosition();
        }
        
        /// <summary>
        /// Each clamps to 0..1 and resizes the touch area at once for the active orientation.
        /// </summary>
        public void SetDPadDynamicAreaLandscapeWidth(float width)
        {
            width = Mathf.Clamp(width, 0, 1);
            
            dynamicAreaWidthLandscapeSlider = width;
            InitDynamicTouchAreaSize();
        }
        public void SetDPadDynamicAreaLandscapeHeight(float height)
        {
            height = Mathf.Clamp(height, 0, 1);

            dynamicAreaHeightLandscapeSlider = height;
            InitDynamicTouchAreaSize();
        }
        public void SetDPadDynamicAreaPortraitWidth(float width)
        {
            width = Mathf.Clamp(width, 0, 1);

            dynamicAreaWidthPortraitSlider = width;
            InitDynamicTouchAreaSize();
        }
        public void SetDPadDynamicAreaPortraitHeight(float height)
        {
            height = Mathf.Clamp(height, 0, 1);
            
            dynamicAreaHeightPortraitSlider = height;
            InitDynamicTouchAreaSize();
        }
        public void SetDPadSnapBackToStart(bool snapBack)
        {
            snapBackToStartPos = snapBack;
        }
        /// <summary>
        /// The colour is set directly; a running fade effect or the next SetTint call replaces it.
        /// </summary>
        public void SetDPadColor(Color c)
        {
            dPadImage.color = c;
        }
        /// <summary>
        /// The new colours and time are picked up the next time FadeEfx advances fade; the current
        /// colour is not reset.
        /// </summary>
        public void SetDPadFadeEfx(Color dPadStartColor, Color dPadEndColor, float fadeTime)
        {
            fadeStartTint = dPadStartColor;
            fadeTint = dPadEndColor;
            fadeEfxTime = fadeTime;
        }
        public void SetDPadFadeEfx(bool enable)
        {
            useFadeEfx = enable;
        }
        /// <summary>
        /// The movement range is not recomputed here; InitDPadMovementRange reads the factor only
        /// when it is next called.
        /// </summary>
        public void SetDPadScaleEFX(float scaleFactor, float scaleTime)
        {
            scaleUpEfxFactor = scaleFactor;
            scaleUpEfxTime = scaleTime;
        }
        public void SetDPadScaleEfx(bool enable)
        {
            useScaleUpEfx = enable;
        }
        /// <summary>
        /// A non-null sprite goes straight onto the images while arrowSprite is left as it is, and
        /// DirectionEfx runs only while arrowSprite is set.
        /// </summary>
        public void SetDPadArrowsEfx(Sprite sprite, Color startColor, Color endColor, float fadeOutSpeed, bool flash, float flashSpeed)
        {
            if(sprite != null){
                foreach( Image i in arrowEfxImages){
                    i.sprite = sprite;
                }
            }
            arrowStartTint = startColor;
            arrowTint = endColor;
            arrowFadeOutSpeed = fadeOutSpeed;
            arrowFlash = flash;
            arrowFlashSpeed = flashSpeed;
        }
        /// <summary>
        /// Only the flag changes; Update reads it next frame, and the object's active state changes
        /// at the next HideDPad, ShowDPad or edit-mode SetSprites.
        /// </summary>
        public void SetDPadArrowsEfx(bool enable)
        {
            useArrowEfx = enable;
        }
        public void SetDPadDirectionIndicatorBEfx(Sprite sprite, Color startColor, Color endColor, float fadeOutSpeed, bool flash, float flashSpeed)
        {
            if(sprite != null){
                foreach( Image i in directionIndicatorBEfxImages){
                    i.sprite = sprite;
                }
            }
            directionIndicatorBStartTint = startColor;
            directionIndicatorBTint = endColor;
            directionIndicatorBFadeOutSpeed = fadeOutSpeed;
            directionIndicatorBFlash = flash;
            directionIndicatorBFlashSpeed = flashSpeed;
        }
        public void SetDPadDirectionIndicatorBEfx(bool enable)
        {
            useDirectionIndicatorBEfx = enable;   
        }
        public void SetDPadDirectionIndicatorCEfx(Sprite sprite, Color startColor, Color endColor, float fadeOutSpeed, bool flash, float flashSpeed)
        {
            if(sprite != null){
                foreach( Image i in directionIndicatorCEfxImages){
                    i.sprite = sprite;
                }
            }
            directionIndicatorCStartTint = startColor;
            directionIndicatorCTint = endColor;
            directionIndicatorCFadeOutSpeed = fadeOutSpeed;
            directionIndicatorCFlash = flash;
            directionIndicatorCFlashSpeed = flashSpeed;

        }
        public void SetDPadDirectionIndicatorCEfx(bool enable)
        {
            useDirectionIndicatorCEfx = enable;  
        }
        
        /// <summary>
        /// Updates the image sprite and settings but not rotatorASprite, which gates RotationEfx,
        /// nor rotatorAOffset.
        /// </summary>
        public void SetDPadRoatationAEfx(Sprite sprite, Color startColor, Color endColor, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed)
        {
            if(sprite != null){
                rotatorAImage.sprite = sprite;
            }
            rotatorAStartTint = startColor;
            rotatorATint = endColor;
            rotatorASpeed = speed;
            rotatorAFadeOut = fadeOut;
            rotatorAFadeOutSpeed = fadeOutSpeed;
            rotatorAFlash = flash;
            rotatorAFlashSpeed = flashSpeed;
        }
        public void SetDPadRoatationAEfx(bool enable)
        {
            useRotationAEfx = enable;
        }
        public void SetDPadRoatationBEfx(Sprite sprite, Color startColor, Color endColor, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed)
        {
            if(sprite != null){
                rotatorBImage.sprite = sprite;
            }
            rotatorBStartTint = startColor;
            rotatorBTint = endColor;
            rotatorBSpeed = speed;
            rotatorBFadeOut = fadeOut;
            rotatorBFadeOutSpeed = fadeOutSpeed;
            rotatorBFlash = flash;
            rotatorBFlashSpeed = flashSpeed;
        }
        public void SetDPadRoatationBEfx(bool enable)
        {
            useRotationBEfx = enable;
        }
        public void SetDPadRoatationCEfx(Sprite sprite, Color startColor, Color endColor, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed)
        {
            if(sprite != null){
                rotatorCImage.sprite = sprite;
            }
            rotatorCStartTint = startColor;
            rotatorCTint = endColor;
            rotatorCSpeed = speed;
            rotatorCFadeOut = fadeOut;
            rotatorCFadeOutSpeed = fadeOutSpeed;
            rotatorCFlash = flash;
            rotatorCFlashSpeed = flashSpeed;
        }
        public void SetDPadRoatationCEfx(bool enable)
        {
            useRotationCEfx = enable;
        }
        
        /// <summary>
        /// Sprite and colour change at once, while the position sliders take effect only when
        /// InitDPadPosition next sets the offsets; SetTint later replaces the colour with
        /// dPadShadowTint when shadows are on.
        /// </summary>
        public void SetDPadShadowEfx(Sprite joyShadowSprite , Color joyShadowColor, float joyShadowPosX, float joyShadowPosY)
        {
            if(joyShadowSprite != null){
                dPadShadowImage.sprite = joyShadowSprite;
            }
            dPadShadowImage.color = joyShadowColor;
            dPadShadowPositionXSlider = joyShadowPosX;
            dPadShadowPositionYSlider = joyShadowPosY;
        }
        /// <summary>
        /// Only the flag changes; the shadow object is shown or hidden at the next ShowDPad,
        /// HideDPad or edit-mode SetSprites.
        /// </summary>
        public void SetDPadShadowEfx(bool enable)
        {
            useShadows = enable;
        }
        #endregion
    }

}
