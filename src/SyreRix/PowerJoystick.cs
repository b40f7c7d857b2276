/*
 * A Unity UI virtual joystick that turns pointer or touch positions into two cached axis values,
 * optional threshold "trigger button" events and multi-tap events, and animates a set of optional
 * visual effects from those values. Pointer handlers, plus per-frame polling of Input.touches on
 * mobile platforms and of the mouse in the editor, pass screen positions to SetJoystickPosition.
 * That method clamps the thumbstick offset and calls UpdateInputValues, which refreshes the values
 * the getters return. Layout comes from the CanvasScaler reference resolution, the reference
 * camera's pixel size and 0–1 slider fields, through Init methods that InitJoystick and
 * OnRectTransformDimensionsChange run in dependency order. Each frame Update also runs the enabled
 * effects, edge-detects trigger thresholds and expires pending taps.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SyreRix
{
	/// <summary>
	/// Runs its lifecycle methods in the editor as well as in play mode, which is why several of
	/// them check Application.isPlaying before touching input or runtime state. The component reads
	/// its own RectTransform and looks for a CanvasScaler on its parent, whose reference resolution
	/// drives all sizing.
	/// </summary>
	[ExecuteInEditMode()]
	public class PowerJoystick : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
		
		// Some Delegates for publish/subscribe events

		public delegate void OnTapAction(GameObject sender);
		/// <summary>
		/// All events are static, so a subscriber hears them from every joystick instance; the
		/// sender argument is the raising joystick's GameObject and is the only way to tell
		/// instances apart. OnTap is raised by FireTapEvent.
		/// </summary>
		public static event OnTapAction OnTap;

		public delegate void OnJoyPosHTriggerButtonDownAction(GameObject sender);
		/// <summary>
		/// The eight trigger events are raised by HandleButtonInput once per threshold crossing,
		/// Down when the axis passes its trigger value and Up when it comes back, never repeatedly
		/// while the stick is held past the threshold.
		/// </summary>
		public static event OnJoyPosHTriggerButtonDownAction OnJoyPosHTriggerButtonDown;
		
		public delegate void OnJoyNegHTriggerButtonDownAction(GameObject sender);
		public static event OnJoyNegHTriggerButtonDownAction OnJoyNegHTriggerButtonDown;

		public delegate void OnJoyPosVTriggerButtonDownAction(GameObject sender);
		public static event OnJoyPosVTriggerButtonDownAction OnJoyPosVTriggerButtonDown;

		public delegate void OnJoyNegVTriggerButtonDownAction(GameObject sender);
		public static event OnJoyNegVTriggerButtonDownAction OnJoyNegVTriggerButtonDown;

		public delegate void OnJoyPosHTriggerButtonUpAction(GameObject sender);
		public static event OnJoyPosHTriggerButtonUpAction OnJoyPosHTriggerButtonUp;
		
		public delegate void OnJoyNegHTriggerButtonUpAction(GameObject sender);
		public static event OnJoyNegHTriggerButtonUpAction OnJoyNegHTriggerButtonUp;
		
		public delegate void OnJoyPosVTriggerButtonUpAction(GameObject sender);
		public static event OnJoyPosVTriggerButtonUpAction OnJoyPosVTriggerButtonUp;
		
		public delegate void OnJoyNegVTriggerButtonUpAction(GameObject sender);
		public static event OnJoyNegVTriggerButtonUpAction OnJoyNegVTriggerButtonUp;
		
		
		// Enums
		public enum UseAxis{
			/// <summary>
			/// Horizontal or Vertical zeroes the other component of the thumbstick offset in
			/// SetJoystickPosition before clamping, so the stick slides along one line only.
			/// </summary>
			Both,
			Horizontal,
			Vertical
		}
		
		public enum UseOrientation{
			Landscape,
			Portrait
		}
		
		/// <summary>
		/// Chooses the screen corner the joystick is pinned to; InitJoystickAlignment maps each
		/// value to a pivot of 0 or 1 on each axis and copies the same corner into the dynamic area
		/// alignment for that orientation.
		/// </summary>
		public enum JoystickLandscapeAlignment{
			LeftBottom,
			RightBottom,
			LeftTop,
			RightTop
		}
		
		public enum JoystickPortraitAlignment{
			LeftBottom,
			RightBottom,
			LeftTop,
			RightTop
		}
		
		public enum DynamicAreaAlignmentLandscape{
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
		/// Analog passes the normalised offset straight through; every other mode sends it through
		/// GetDirection, where the EightDirections and FourDirection(s) variants snap it to 8 or 4
		/// sectors and the Digital variants also force its length to 1.
		/// </summary>
		public enum JoystickMode{
			Analog,
			AnalogEightDirections,
			AnalogFourDirection,
			DigitalEightDirections,
			DigitalFourDirections
		}
		
		/// <summary>
		/// Static keeps the joystick at its configured spot and reacts to presses on the joystick
		/// itself; Dynamic moves the joystick to wherever a press lands inside dynamicTouchArea.
		/// </summary>
		public enum PositionMode{
			Static,
			Dynamic
		}
		
		public enum Boundary{
			Circular,
			Square
		}
		
		/// <summary>
		/// Tracks whether a press is in progress; the polling paths in Update use it to choose
		/// between looking for a new press and following the current one.
		/// </summary>
		private enum JoystickState{
			PRESSED,
			RELEASED
		}
		
		/// <summary>
		/// Hiding applies in Dynamic mode: NotVisible and OnTouch hide the joystick when enabled,
		/// OnTouch and AtStartAndOnTouch show it on each press, OnlyAtStart hides it at the first
		/// press, and every mode except AlwaysVisible hides it on release.
		/// </summary>
		public enum VisibilityMode{
			AlwaysVisible,
			OnTouch,
			AtStartAndOnTouch,
			OnlyAtStart,
			NotVisible
		}
		
		/// <summary>
		/// Picks whether CheckTapEvent counts a tap when the press begins (OnPointerDown) or when
		/// it ends (OnPointerUp).
		/// </summary>
		public enum TapCompleted{
			OnTouchBegan,
			OnTouchEnded
		}
		
		/// publicly settable fields
		
		// General Settings
		public UseAxis useAxis = UseAxis.Both;
		public UseOrientation useOrientation = UseOrientation.Landscape;
		
		public JoystickMode joystickMode = JoystickMode.Analog;
		public PositionMode positionMode = PositionMode.Static;

		public bool showFirstOptions = false;
		public bool showSecondOptions = false;
		public bool showThirdOptions = false;
		public bool showFourthOptions = false;
		public bool showFifthOptions = false;

		public bool useArrowEfx = false;
		public bool useDirectionIndicatorBEfx = false;
		public bool useDirectionIndicatorCEfx = false;
		public bool useRotationAEfx = false;
		public bool useRotationBEfx = false;
		public bool useRotationCEfx = false;
		public bool useShadows = false;

		/// <summary>
		/// Maximum thumbstick offset in canvas units, overwritten by InitJoystickMovementRange.
		/// Every normalised axis reading divides by it, so those readings are only finite while it
		/// is non-zero.
		/// </summary>
		public int joystickMovementRange;
		/// <summary>
		/// Compared against the absolute normalised axis values in UpdateInputValues;
		/// SetJoystickDeadZone clamps it to 0..1.
		/// </summary>
		public float joystickDeadZone = 0;	
		
		public Boundary boundary = Boundary.Circular;
		
		/// <summary>
		/// Its pixel size decides the orientation (width &gt;= height counts as landscape, so a
		/// square view is landscape) and converts screen pixels into reference units; OnEnable
		/// falls back to Camera.main when unset.
		/// </summary>
		public Camera referenceCamera;

		// Landscape/Portrait Orientation Settings

		public JoystickLandscapeAlignment joystickLandscapeAlignment = JoystickLandscapeAlignment.LeftBottom;
		public JoystickPortraitAlignment joystickPortraitAlignment = JoystickPortraitAlignment.LeftBottom;
		/// <summary>
		/// The Slider fields are fractions of the reference resolution (the setters clamp them to
		/// 0..1), and the matching int fields are canvas-unit values derived from them by the Init
		/// methods, so direct writes to the int fields are replaced on the next layout pass.
		/// </summary>
		public float joystickPositionXLandscapeSlider = 0f;
		public float joystickPositionYLandscapeSlider = 0f;
		public int joystickPositionXLandscape = 0;
		public int joystickPositionYLandscape = 0;
		
		public DynamicAreaAlignmentLandscape dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.LeftBottom;

		public float dynamicAreaXLandscapeSlider = 0f;
		public float dynamicAreaYLandscapeSlider = 0f;
		public int dynamicAreaPositionXLandscape = 0;
		public int dynamicAreaPositionYLandscape = 0;

		public float dynamicAreaWidthLandscapeSlider = 0f;
		public float dynamicAreaHeightLandscapeSlider = 0f;
		public int dynamicAreaWidthLandscape = 0;
		public int dynamicAreaHeightLandscape = 0;




		public float joystickPositionXPortraitSlider = 0f;
		public float joystickPositionYPortraitSlider = 0f;
		public int joystickPositionXPortrait = 0;
		public int joystickPositionYPortrait = 0;

		public DynamicAreaAlignmentPortrait dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.LeftBottom;

		public float dynamicAreaXPortraitSlider = 0f;
		public float dynamicAreaYPortraitSlider = 0f;
		public int dynamicAreaPositionXPortrait = 0;
		public int dynamicAreaPositionYPortrait = 0;

		public float dynamicAreaWidthPortraitSlider = 0f;
		public float dynamicAreaHeightPortraitSlider = 0f;

		public int dynamicAreaWidthPortrait = 0;
		public int dynamicAreaHeightPortrait = 0;
		
		/// <summary>
		/// When false, InitDynamicAreaPosition activates the dynamic area outside play mode so it
		/// stays visible while editing.
		/// </summary>
		public bool hideDynamicAreaInEditor = false;
		
		/// <summary>
		/// Shadow offsets are these sliders times 50 canvas units, written as equal offsetMin and
		/// offsetMax in InitJoystickPosition, which shifts a shadow without resizing it.
		/// </summary>
		public float thumbstickShadowPositionXSlider = 0f;
		public float thumbstickShadowPositionYSlider = 0f;
		public float joystickShadowPositionXSlider = 0f;
		public float joystickShadowPositionYSlider = 0f;

		public int thumbstickShadowPositionX = 0;
		public int thumbstickShadowPositionY = 0;
		public int joystickShadowPositionX = 0;
		public int joystickShadowPositionY = 0;
		
		public VisibilityMode visibilityMode = VisibilityMode.AlwaysVisible;
		/// <summary>
		/// In Dynamic mode, moves the joystick back to basePosition on release instead of leaving
		/// it where the last press put it.
		/// </summary>
		public bool snapBackToStartPos = false;		
		
		/// <summary>
		/// Number of taps needed to fire a tap event, each within timeToTap seconds of the previous
		/// one; the timer restarts at every counted tap.
		/// </summary>
		public int targetTapCount = 2;
		public float timeToTap   = .5f;
		
		
		// Some RectTransforms
		public RectTransform joystickRectTransform;
		/// <summary>
		/// Thumbstick positions are written and read in the same frame as
		/// GetThumbstickOffsetVector, whose value is the joystick centre;
		/// joystickJoystickRectTransform is the base graphic that HideJoystick and ShowJoystick
		/// toggle apart from the movable joystickRectTransform.
		/// </summary>
		public RectTransform thumbstickRectTransform;
		public RectTransform joystickJoystickRectTransform;
		public RectTransform dynamicTouchArea;
		
		public RectTransform joystickEfxArrowsRectTransform;
		public RectTransform joystickEfxDirectionIndicatorBRectTransform;
		public RectTransform joystickEfxDirectionIndicatorCRectTransform;
		public RectTransform joystickEfxRotatorARectTransform;
		public RectTransform joystickEfxRotatorBRectTransform;
		public RectTransform joystickEfxRotatorCRectTransform;

		public RectTransform thumbstickShadowRectTransform;
		public RectTransform joystickShadowRectTransform;
		
		// Some Images
		public Image thumbstickImage;
		public Image joystickImage;
		
		public Image thumbstickShadowImage;
		public Image joystickShadowImage;
		
		public Image rotatorAImage;
		public Image rotatorBImage;
		public Image rotatorCImage;
		
		/// <summary>
		/// DirectionEfx indexes these arrays 0 to 3 as up, right, down and left, so each needs at
		/// least four images while its effect is enabled.
		/// </summary>
		public Image[] arrowEfxImages;
		public Image[] directionIndicatorBEfxImages;
		public Image[] directionIndicatorCEfxImages;

		// Sprites
		public Sprite  thumbstickSprite;
		public Sprite  joystickSprite;
		
		public Sprite  arrowSprite;
		public Sprite  directionIndicatorBSprite;
		public Sprite  directionIndicatorCSprite;
		public Sprite  rotatorASprite;
		public Sprite  rotatorBSprite;
		public Sprite  rotatorCSprite;
		
		public Sprite  joystickShadowSprite;
		public Sprite  thumbstickShadowSprite;
		
		public bool useTapEvents;
		public TapCompleted tapCompleted = TapCompleted.OnTouchBegan;
		
		/// <summary>
		/// Serialized event fired by FireTapEvent alongside the static OnTap.
		/// </summary>
		[SerializeField]
		public TapEvent onTap;


		/// <summary>
		/// An empty string disables that axis: UpdateInputValues and ResetInputValues then never
		/// write its value, and its effect images are held at the start tint.
		/// </summary>
		public string joystickAxisHorizontal = "Horizontal";
		public string joystickAxisVertical = "Vertical";

		// Sprite tints
		public Color thumbstickTint = Color.white;
		public Color joystickTint = Color.white;

		public Color joystickShadowTint = Color.white;
		public Color thumbstickShadowTint = Color.white;
		
		/// <summary>
		/// Effect images move between each StartTint and Tint according to stick deflection; a
		/// Color.clear start tint makes an effect invisible while the stick is centred.
		/// </summary>
		public Color arrowStartTint = Color.clear;
		public Color arrowTint = Color.white;
		public Color directionIndicatorBStartTint = Color.clear;
		public Color directionIndicatorBTint = Color.white;
		public Color directionIndicatorCStartTint = Color.white;
		public Color directionIndicatorCTint = Color.white;

		public Color rotatorAStartTint = Color.clear;
		public Color rotatorATint = Color.white;
		public Color rotatorBStartTint = Color.clear;
		public Color rotatorBTint = Color.white;
		public Color rotatorCStartTint = Color.white;
		public Color rotatorCTint = Color.white;

		public Color thumbstickFadeStartTint = Color.clear;
		public Color thumbstickFadeTint = Color.white;
		public Color joystickFadeStartTint = Color.clear;
		public Color joystickFadeTint = Color.clear;

		public bool useFadeEfx = false;
		public bool useScaleUpEfx = false;
		
		public bool arrowFlash = false;
		public bool directionIndicatorBFlash = false;
		public bool directionIndicatorCFlash = false;
		public bool rotatorAFlash = false;
		public bool rotatorBFlash = false;
		public bool rotatorCFlash = false;
		
		/// <summary>
		/// Durations in seconds for a full fade or scale transition; each frame adds Time.deltaTime
		/// divided by them to the 0..1 progress, so 0.5 takes half a second from start to end.
		/// </summary>
		public float fadeEfxTime;
		public float scaleUpEfxFactor;
		public float scaleUpEfxTime;

		/// <summary>
		/// Flash speeds multiply Time.time inside a sine, so a flashing effect's strength pulses as
		/// |sin(time × speed)| between 0 and 1.
		/// </summary>
		public float arrowFlashSpeed;
		public float directionIndicatorBFlashSpeed;
		public float directionIndicatorCFlashSpeed;
		public float rotatorAFlashSpeed;
		public float rotatorBFlashSpeed;
		public float rotatorCFlashSpeed;

		public float rotatorASpeed;
		public float rotatorBSpeed;
		public float rotatorCSpeed;

		/// <summary>
		/// Degrees subtracted from each rotator's target z angle in RotationEfx.
		/// </summary>
		public float rotatorAOffset = 0f;
		public float rotatorBOffset = 0f;
		public float rotatorCOffset = 0f;
		
		public bool rotatorAFadeOut = false;
		public bool rotatorBFadeOut = false;
		public bool rotatorCFadeOut = false;

		/// <summary>
		/// Rate per second fed into Color.Lerp toward the rest tint while the stick is centred;
		/// larger values settle faster.
		/// </summary>
		public float arrowFadeOutSpeed;
		public float directionIndicatorBFadeOutSpeed;
		public float directionIndicatorCFadeOutSpeed;
		public float rotatorAFadeOutSpeed;
		public float rotatorBFadeOutSpeed;
		public float rotatorCFadeOutSpeed;
		
		/// <summary>
		/// Makes effects read the raw thumbstick offset instead of the snapped and dead-zoned axis
		/// values, so digital modes still get a gradual colour change with deflection.
		/// </summary>
		public bool forceAnalogColorLerp = false;

		
		/// <summary>
		/// Multiplier on the computed movement range; SetJoystickMovementRange clamps it to
		/// 0.25..3.
		/// </summary>
		public float adjustMovementRangeSlider = 1f; 
		
		/// <summary>
		/// Size multipliers used by InitJoystickScale for the orientation they name; the setters
		/// clamp them to 0.25..3.
		/// </summary>
		public float joystickScaleLandscape = 1f;
		public float joystickScalePortrait = 1f;

		/// <summary>
		/// Taps counted in the current sequence and the seconds left for the next one; Update
		/// counts the timer down and clears both when it runs out before the target is reached.
		/// </summary>
		private int tapCount = 0;
		private float tapTimer = 0;
		
		// Trigger Buttons settings
		
		public bool usePosXAxisAsButton = false;
		/// <summary>
		/// Each trigger works only when its flag is set and its button name is non-empty; the names
		/// themselves are otherwise only returned by the getters.
		/// </summary>
		public bool useNegXAxisAsButton = false;
		public bool usePosYAxisAsButton = false;
		public bool useNegYAxisAsButton = false;
		
		public string hPosButtonName = "";
		public string hNegButtonName = "";
		public string vPosButtonName = "";
		public string vNegButtonName = "";
		
		/// <summary>
		/// Thresholds in normalised units: positive triggers go down when their value rises above
		/// theirs, negative triggers when it falls below theirs.
		/// </summary>
		public float hPosButtonTrigger;
		public float hNegButtonTrigger;	
		public float vPosButtonTrigger;	
		public float vNegButtonTrigger;	
		
		/// <summary>
		/// This component's own RectTransform; InitJoystickAlignment gives it the same corner pivot
		/// as the joystick, and the pivot checks in OnPointerDown and SetJoystickPosition read it.
		/// </summary>
		private RectTransform tr;		
		/// <summary>
		/// Event object created in Awake in play mode and reused by the touch polling and the
		/// editor mouse simulation in Update.
		/// </summary>
		private PointerEventData touchData;		
		private JoystickState joystickState;		
		/// <summary>
		/// Set when the latest press landed inside the dynamic area; OnDrag ignores movement in
		/// Dynamic mode until it is set, and release or a press outside the area clears it.
		/// </summary>
		private bool hittedDynamicArea = false;		
		/// <summary>
		/// basePosition is the configured joystick spot from InitJoystickPosition; startPosition is
		/// where the joystick currently sits, moved to each press in Dynamic mode, and
		/// SetJoystickPosition measures thumbstick offsets from it.
		/// </summary>
		private Vector2 basePosition = new Vector2(0,0);		
		private Vector2 startPosition = new Vector2(0,0);
		
		/// <summary>
		/// The flags are set on press and cleared on release; FadeEfx and ScaleUpEfx move toward
		/// the pressed look while set and back while clear, with fade and scale holding their 0..1
		/// progress.
		/// </summary>
		private bool startFadeEfx = false;
		private bool startScaleUpEfx = false;
		private float fade = 0;
		private float scale = 0;
		
		private CanvasScaler canvasScaler;
		/// <summary>
		/// Reference resolution cached from the CanvasScaler; screen pixels become canvas units by
		/// multiplying by refWidth divided by the camera's pixel width.
		/// </summary>
		private float refWidth;
		private float refHeight; 
		
		
		/// <summary>
		/// Cached results of UpdateInputValues returned by the getters; ResetInputValues zeroes
		/// them on release.
		/// </summary>
		private float horizontalAxisValue = 0.0f;
		private float verticalAxisValue = 0.0f;
		
		
		/// <summary>
		/// 0 or 1 per trigger, telling whether its Down event has fired without the matching Up
		/// yet.
		/// </summary>
		private int posHTriggerState = 0;
		private int negHTriggerState = 0;
		
		private int posVTriggerState = 0;
		private int negVTriggerState = 0;


		// some methods to call from the outside world
		public string GetHorizontalAxisName()
		{
			return joystickAxisHorizontal;
		}
		
		public string GetVerticalAxisName()
		{
			return joystickAxisVertical;
		}
		
		/// <summary>
		/// Returns the value cached at the last SetJoystickPosition or release; it is not
		/// recomputed on read.
		/// </summary>
		public float GetHorizontalAxisValue()
		{
			return horizontalAxisValue;
		}
		
		public float GetVerticalAxisValue()
		{
			return verticalAxisValue;
		}
		
		public string GetHPosButtonName()
		{
			return hPosButtonName;
		}
		
		public string GetHNegButtonName()
		{
			return hNegButtonName;
		}
		
		public string GetVPosButtonName()
		{
			return vPosButtonName;	
		}
		
		public string GetVNegButtonName()
		{
			return vNegButtonName;
		}

		// Awake
		//-------------------------------------------------------------------------------------
		protected override void Awake()
		{
			// tr and canvasScaler are looked up in Awake, Start and OnEnable alike, each only
			// while still null, so whichever of these runs first fills them.
			if(tr == null)
			{
				this.tr = GetComponent<RectTransform>();	
			}
			
			if(canvasScaler == null)
			{
				if(transform.parent != null)
				{
					this.canvasScaler = transform.parent.GetComponent<CanvasScaler>();
				}
			}
			
			// base.Awake and the creation of touchData happen only in play mode, bound to the
			// EventSystem current at that moment.
			if(Application.isPlaying)
			{
				base.Awake();
				if(touchData == null)
				{
					this.touchData = new PointerEventData(EventSystem.current);
				}
			}
		}
		
		// Start
		//-------------------------------------------------------------------------------------
		protected override void Start()
		{
			base.Start();
			
			if(tr == null)
			{
				this.tr = GetComponent<RectTransform>();	
			}
			
			if(canvasScaler == null)
			{
				if(transform.parent != null)
				{
					this.canvasScaler = transform.parent.GetComponent<CanvasScaler>();
				}
			}
			
			// init reference resolution
			if(canvasScaler != null)
			{
				refWidth = canvasScaler.referenceResolution.x;
				refHeight = canvasScaler.referenceResolution.y;
			}
			
			// InitCanvasScaler may swap the reference width and height to suit the camera
			// orientation and re-caches both, so the values read just above can change; the
			// dimension-change handler then lays everything out once.
			InitCanvasScaler();
			OnRectTransformDimensionsChange();
		}
		
		// OnEnable
		//-------------------------------------------------------------------------------------
		protected override void OnEnable()
		{
			base.OnEnable();
			
			if(tr == null)
			{
				this.tr = GetComponent<RectTransform>();	
			}
			
			if(canvasScaler == null)
			{
				if(transform.parent != null)
				{
					this.canvasScaler = transform.parent.GetComponent<CanvasScaler>();
				}
			}
			
			// Every conversion from screen pixels and every orientation check reads this camera,
			// so the fallback to Camera.main runs before any input is handled.
			if(referenceCamera == null)
			{
				referenceCamera = Camera.main;
			}
			
			// Each enable starts released with no pending taps and deactivates the dynamic area
			// object; presses are still tested against its rect, and Dynamic mode with NotVisible
			// or OnTouch starts hidden.
			if(Application.isPlaying)
			{
				joystickState = JoystickState.RELEASED;
				this.tapCount = 0;
				dynamicTouchArea.gameObject.SetActive(false);
				if(positionMode == PositionMode.Dynamic)
				{
					if(visibilityMode == VisibilityMode.NotVisible || visibilityMode == VisibilityMode.OnTouch)
					{
						HideJoystick();
					}
				}
			}
		}
		
		// OnDisable
		//-------------------------------------------------------------------------------------
		protected override void OnDisable()
		{
			// base.OnDisable runs only in play mode, matching Awake, which calls base.Awake only
			// while playing.
			if(Application.isPlaying)
			{
				base.OnDisable();
			}
		}
		
		void Update()
		{
			if(Application.isPlaying)
			{			
				// On Android, iOS and WSA ARM players, Dynamic mode is also driven by polling
				// Input.touches: the first touch that begins inside dynamicTouchArea starts a
				// press, and afterwards only the finger recorded in touchData.pointerId can end or
				// drag it.
				if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WSAPlayerARM)
				{
					if(positionMode == PositionMode.Dynamic && joystickState == JoystickState.RELEASED)
					{
						if (Input.touchCount > 0)
						{
							foreach (Touch touch in Input.touches)
							{
								if (touch.phase == TouchPhase.Began)	
								{
									if(RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, touch.position))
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
					
					if(positionMode == PositionMode.Dynamic && joystickState == JoystickState.PRESSED)
					{
						if(Input.touchCount > 0) 
						{			
							foreach (Touch touch in Input.touches)
							{
								if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == touchData.pointerId)	
								{
									touchData.position = Input.touches[0].position;
									OnPointerUp(touchData);
									break;
								}
							}
						} 
					}
					
					// Checked after the release block, so if the tracked finger ended this frame
					// the state is already RELEASED and no drag follows.
					if(positionMode == PositionMode.Dynamic && joystickState == JoystickState.PRESSED)
					{
						if(Input.touchCount > 0) 
						{			
							foreach (Touch touch in Input.touches)
							{
								if (touch.phase == TouchPhase.Moved && touch.fingerId == touchData.pointerId)	
								{
									touchData.position = touch.position;
									OnDrag(touchData);
									break;
								}
							}
						} 
					}
				}
				
				// Effects run every frame in play mode whatever the press state, so they also
				// animate back to rest after a release.
				if(useFadeEfx)
					FadeEfx();
				if(useScaleUpEfx)
					ScaleUpEfx();
				
				if(useArrowEfx)
					DirectionEfx(arrowSprite, arrowEfxImages, arrowStartTint, arrowTint, arrowFlash, arrowFlashSpeed, arrowFadeOutSpeed);
				
				if(useDirectionIndicatorBEfx)
					DirectionEfx(directionIndicatorBSprite, directionIndicatorBEfxImages, directionIndicatorBStartTint, directionIndicatorBTint, directionIndicatorBFlash, directionIndicatorBFlashSpeed, directionIndicatorBFadeOutSpeed);
				
				if(useDirectionIndicatorCEfx)
					DirectionEfx(directionIndicatorCSprite, directionIndicatorCEfxImages, directionIndicatorCStartTint, directionIndicatorCTint, directionIndicatorCFlash, directionIndicatorCFlashSpeed, directionIndicatorCFadeOutSpeed);
				
				
				if(useRotationAEfx)
					RotationEfx(joystickEfxRotatorARectTransform, rotatorASprite, rotatorAImage, rotatorAStartTint, rotatorATint, rotatorASpeed, rotatorAFadeOut, rotatorAFadeOutSpeed, rotatorAFlash, rotatorAFlashSpeed, rotatorAOffset);
				
				if(useRotationBEfx)
					RotationEfx(joystickEfxRotatorBRectTransform, rotatorBSprite, rotatorBImage, rotatorBStartTint, rotatorBTint, rotatorBSpeed, rotatorBFadeOut, rotatorBFadeOutSpeed, rotatorBFlash, rotatorBFlashSpeed, rotatorBOffset);
				
				if(useRotationCEfx)
					RotationEfx(joystickEfxRotatorCRectTransform, rotatorCSprite, rotatorCImage, rotatorCStartTint, rotatorCTint, rotatorCSpeed, rotatorCFadeOut, rotatorCFadeOutSpeed, rotatorCFlash, rotatorCFlashSpeed, rotatorCOffset);
				
				
				// HandleButtonInput reads the thumbstick position directly each frame, so trigger
				// events follow the stick even on frames without a pointer event.
				HandleButtonInput();
				
				// timeout for taps
				if(this.useTapEvents == true && tapCount > 0)
				{
					// The countdown only runs while a tap sequence is pending; with timeToTap 0.5
					// a lone tap is forgotten about half a second later and the next tap starts a
					// new sequence.
					tapTimer -= Time.deltaTime;	
					if (tapTimer <= 0)
					{			
						this.tapCount = 0;
						this.tapTimer = 0;
					}
				}
				
				
				// TEST Code for use in Editor
				if(Application.isEditor)
				{
					// In the editor the left mouse button stands in for touch: release ends a
					// press, a held button drags in Dynamic mode, and a click inside the dynamic
					// area but outside the joystick starts a Dynamic press or, in Static mode,
					// only marks the state as pressed.
					if (Input.GetMouseButtonUp (0)) 
					{
						if(joystickState == JoystickState.PRESSED)
						{
							touchData.position = Input.mousePosition;
							OnPointerUp(touchData);
							joystickState = JoystickState.RELEASED;
						}
					}
					
					if(joystickState == JoystickState.PRESSED)
					{
						touchData.position = Input.mousePosition;
						
						if(positionMode == PositionMode.Dynamic)
						{
							OnDrag(touchData);
						}
					}
					
					if (Input.GetMouseButtonDown (0)) 
					{
				
						if(RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, Input.mousePosition))
						{
							if(!RectTransformUtility.RectangleContainsScreenPoint(joystickRectTransform, Input.mousePosition))
							{
								touchData.position = Input.mousePosition;
								if(positionMode == PositionMode.Dynamic)
								{
									OnPointerDown(touchData);
								}
								joystickState = JoystickState.PRESSED;
							}
						}
					}
				}
			}
		}
		
		
		public void OnDrag(PointerEventData data)
		{
			// Static mode follows every drag; Dynamic mode follows a drag only when its press
			// landed in the dynamic area, so drags that began elsewhere leave the stick untouched.
			if(positionMode == PositionMode.Static || (positionMode == PositionMode.Dynamic && hittedDynamicArea == true))
			{
				Vector2 sizeDeltaData = new Vector2(data.position.x, data.position.y);

				SetJoystickPosition(sizeDeltaData);
			}
		}
		
		/// <summary>
		/// A press is accepted in static mode, or in dynamic mode when the pointer is inside the
		/// dynamic area. Tap counting on touch-began happens here.
		/// </summary>
		public void OnPointerDown(PointerEventData data) 
		{	
			if(positionMode == PositionMode.Static || (positionMode == PositionMode.Dynamic && RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, data.position)))
			{
				// OnlyAtStart hides the joystick on the first accepted press, and nothing in this
				// method shows it again for that mode.
				if(positionMode == PositionMode.Dynamic && visibilityMode == VisibilityMode.OnlyAtStart)
				{
					HideJoystick();
				}
				
				if(useFadeEfx)
				{
					startFadeEfx = true;
				}
				if(useScaleUpEfx)
				{
					startScaleUpEfx = true;
				}
				
				if(useTapEvents && this.tapCompleted == TapCompleted.OnTouchBegan)
				{
					// check for taps
					CheckTapEvent();
				}
			}

			Vector2 sizeDeltaData = new Vector2(data.position.x, data.position.y);


			// The joystick frame is moved so its centre lands on the press. With refWidth 1920, a
			// 960-pixel-wide camera and a 200×200 joystick pivoted at (0,0), a press at (400,300)
			// scales by 2 to (800,600), and subtracting the centre offset (100,100) gives
			// startPosition (700,500).
			if (positionMode == PositionMode.Dynamic && RectTransformUtility.RectangleContainsScreenPoint(dynamicTouchArea, data.position))
			{
				hittedDynamicArea = true;

				startPosition = sizeDeltaData * (refWidth / referenceCamera.pixelWidth) - GetThumbstickOffsetVector();
				
				// With a right-hand pivot the local origin is at the right edge, so the left-based
				// coordinate is shifted by the full reference width; the y case subtracts refWidth
				// divided by the camera aspect ratio, which is the screen height in the same
				// units.
				if(GetComponent<RectTransform>().pivot.x == 1f)
				{
					startPosition = new Vector2(startPosition.x - refWidth, startPosition.y);
				}
				
				if(GetComponent<RectTransform>().pivot.y == 1f)
				{
					startPosition = new Vector2(startPosition.x, startPosition.y - refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight));
				}
				
				joystickRectTransform.localPosition = startPosition;
				thumbstickRectTransform.localPosition = GetThumbstickOffsetVector();
				
				if(positionMode == PositionMode.Dynamic)
				{
					if(visibilityMode == VisibilityMode.OnTouch || visibilityMode == VisibilityMode.AtStartAndOnTouch)
					{
						ShowJoystick();
					}
				}
				
				SetJoystickPosition(sizeDeltaData);
				joystickState = JoystickState.PRESSED;
			}
			else
			{
				hittedDynamicArea = false;
			}

			// Static mode registers a press only when it lands on the joystick itself; the
			// joystick frame stays put and only the thumbstick moves.
			if (positionMode == PositionMode.Static && RectTransformUtility.RectangleContainsScreenPoint(joystickRectTransform, data.position))
			{
				SetJoystickPosition(sizeDeltaData);
				joystickState = JoystickState.PRESSED;
			}
		}
		
		public void OnPointerUp(PointerEventData data) 
		{
			if(useFadeEfx)
			{
				startFadeEfx = false;
			}
			
			if(useScaleUpEfx)
			{
				startScaleUpEfx = false;
			}
			
			
			if(useTapEvents && this.tapCompleted == TapCompleted.OnTouchEnded)
			{
				// check for taps
				CheckTapEvent();
			}
			
			// The joystick is first put back at startPosition with the thumbstick centred; with
			// snap-back in Dynamic mode it then moves on to basePosition, the configured spot.
			joystickRectTransform.localPosition = startPosition;
			thumbstickRectTransform.localPosition = GetThumbstickOffsetVector();
			
			if(positionMode == PositionMode.Dynamic && snapBackToStartPos == true)
			{
				joystickRectTransform.localPosition = basePosition;
				thumbstickRectTransform.localPosition = GetThumbstickOffsetVector();
			}
			
			if(positionMode == PositionMode.Dynamic)
			{
				if(visibilityMode != VisibilityMode.AlwaysVisible)
				{
					HideJoystick();
				}
			}
			
			hittedDynamicArea = false;
			
			// Axis values are zeroed here but trigger states are not; HandleButtonInput fires the
			// Up events on a later frame when the centred reading of 0 lies on the other side of a
			// trigger's threshold.
			ResetInputValues();
			
			joystickState = JoystickState.RELEASED;
			
		}
		
		public void SetJoystickPosition(Vector2 dataPos)
		{
			
			// Converts the screen position to canvas units and subtracts startPosition and the
			// centre offset, leaving the thumbstick's offset from the joystick centre. Continuing
			// the press example, a drag to (460,300) gives (920,600) − (700,500) − (100,100) =
			// (120,0).
			Vector2 sizeDeltaData = dataPos * (refWidth / referenceCamera.pixelWidth) - startPosition - GetThumbstickOffsetVector();
			
			
			if(GetComponent<RectTransform>().pivot.x == 1f)
			{
				sizeDeltaData = new Vector2(sizeDeltaData.x - refWidth, sizeDeltaData.y);
			}
			
			if(GetComponent<RectTransform>().pivot.y == 1f)
			{
				sizeDeltaData = new Vector2(sizeDeltaData.x, sizeDeltaData.y - refWidth / ((float)referenceCamera.pixelWidth / referenceCamera.pixelHeight));
			}
			
			if(useAxis == UseAxis.Horizontal)
			{
				// y axis should never get the joystick movement
				sizeDeltaData = new Vector2(sizeDeltaData.x, 0);
			}
			
			if(useAxis == UseAxis.Vertical)
			{
				// x axis should never get the joystick movement
				sizeDeltaData = new Vector2(0, sizeDeltaData.y);
			}
			
			// Circular clamps the vector's length, Square clamps each axis on its own. With range
			// 100, (120,0) becomes (100,0) either way, while (100,100) stays (100,100) under
			// Square and becomes about (70.7,70.7) under Circular.
			if(boundary == Boundary.Circular)
			{
				sizeDeltaData = Vector2.ClampMagnitude(sizeDeltaData, joystickMovementRange);
			}
			else if(boundary == Boundary.Square)
			{
				sizeDeltaData.x = Mathf.Clamp(sizeDeltaData.x, -joystickMovementRange, joystickMovementRange);
				sizeDeltaData.y = Mathf.Clamp(sizeDeltaData.y, -joystickMovementRange, joystickMovementRange);
			}
			
			// update joystick
			joystickRectTransform.localPosition = startPosition; 

			// The thumbstick is stored relative to the joystick pivot corner by adding the centre
			// offset back; UpdateInputValues then derives the axes from this stored position.
			thumbstickRectTransform.localPosition = sizeDeltaData + GetThumbstickOffsetVector();


			UpdateInputValues();
		}
		
		public void UpdateInputValues()
		{

			// Subtracting the signed half size undoes the centre offset and dividing by the range
			// normalises each axis to -1..1. With a 200-wide joystick pivoted at 0 and range 100,
			// a thumbstick x of 200 gives (200 − 100) / 100 = 1.
			float x = (thumbstickRectTransform.localPosition.x - GetThumbstickOffsetRange().x * joystickRectTransform.rect.width / 2f) / joystickMovementRange;

			float y = (thumbstickRectTransform.localPosition.y - GetThumbstickOffsetRange().y * joystickRectTransform.rect.height / 2f) / joystickMovementRange;


			if(joystickMode == JoystickMode.Analog)
			{
				// Either axis passing the dead zone keeps the raw x value. So a small x survives
				// while y is pushed far, and the dead zone acts on the stick as a whole rather than
				// per axis. An empty axis name leaves that axis value untouched.
				if(joystickAxisHorizontal != "" && (Mathf.Abs (x) > joystickDeadZone || (joystickAxisVertical != ""  && Mathf.Abs (y) > joystickDeadZone)))
				{
					horizontalAxisValue = x;
				}
				else
				{
					if(joystickAxisHorizontal != "")
					{
						horizontalAxisValue = 0;
					}
				}
				
				if(joystickAxisVertical != "" && (Mathf.Abs (y) > joystickDeadZone || (joystickAxisHorizontal != ""  && Mathf.Abs (x) > joystickDeadZone)))
				{
					verticalAxisValue = y;
				}
				else
				{
					if(joystickAxisVertical != "")
						verticalAxisValue = 0;
				}
			}
			else if(joystickMode != JoystickMode.Analog)
			{	
				
				// GetDirection snaps the vector first, but the dead-zone test below still reads
				// the unsnapped x and y.
				Vector2 dir = GetDirection(new Vector2(x, y));
				
				// As in the analog branch, the axis-name check is grouped with the whole dead-zone
				// test, so an empty name always skips the assignment.
				if(joystickAxisHorizontal != "" && (Mathf.Abs (x) > joystickDeadZone || (joystickAxisVertical != ""  && Mathf.Abs (y) > joystickDeadZone)))
				{
					horizontalAxisValue = dir.x;
				}
				else
				{
					if(joystickAxisHorizontal != "")
					{
						horizontalAxisValue = 0;
					}
				}
				
				if(joystickAxisVertical != "" && (Mathf.Abs (y) > joystickDeadZone || (joystickAxisHorizontal != ""  && Mathf.Abs (x) > joystickDeadZone)))
				{
					verticalAxisValue = dir.y;
				}
				else
				{
					if(joystickAxisVertical != "")
						verticalAxisValue = 0;
				}
			}
		}
		
		private void ResetInputValues()
		{
			if(joystickAxisHorizontal != "")
			{
				horizontalAxisValue = 0;
			}
			if(joystickAxisVertical != "")
			{
				verticalAxisValue = 0;
			}
		}
		
		private Vector2 GetDirection(Vector2 pos)
		{
			// The length is taken before snapping, so the Analog direction modes keep the
			// deflection while the digital ones use 1. For (0.5,0.5) the length is about 0.707 and
			// the angle 45°: eight directions gives (0.707,0.707) or (1,1) digital, and four
			// directions gives (0,0.707) or (0,1), as 45° falls in the up sector.
			float magnitude = Mathf.Sqrt(pos.x * pos.x + pos.y * pos.y);
			
			if(joystickMode == JoystickMode.DigitalEightDirections || joystickMode == JoystickMode.DigitalFourDirections)
				magnitude = 1f;
			
			if(joystickMode == JoystickMode.AnalogEightDirections || joystickMode == JoystickMode.DigitalEightDirections)
			{
				// Sectors are 45° wide, centred on each direction and measured clockwise from up;
				// a value exactly on a boundary goes to the sector with the smaller angle. A zero
				// vector has angle 0 and lands in the up sector, and UpdateInputValues uses the
				// result only when the dead-zone test passes.
				if((GetRotationAngle(pos.x, pos.y) > 337.5f) || (GetRotationAngle(pos.x, pos.y) >= 0 && GetRotationAngle(pos.x, pos.y) <= 22.5f))
				{
					pos = new Vector2(0, 1f * magnitude);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 22.5f && GetRotationAngle(pos.x, pos.y) <= 67.5f)
				{
					pos = new Vector2(1f * magnitude, 1f * magnitude);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 67.5f && GetRotationAngle(pos.x, pos.y) <= 112.5f)
				{
					pos = new Vector2(1f * magnitude, 0);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 112.5f && GetRotationAngle(pos.x, pos.y) <= 157.5f)
				{
					pos = new Vector2(1f * magnitude, -1f * magnitude);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 157.5f && GetRotationAngle(pos.x, pos.y) <= 202.5f)
				{
					pos = new Vector2(0, -1f * magnitude);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 202.5f && GetRotationAngle(pos.x, pos.y) <= 247.5f)
				{
					pos = new Vector2(-1f * magnitude, -1f * magnitude);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 247.5f && GetRotationAngle(pos.x, pos.y) <= 292.5f)
				{
					pos = new Vector2(-1f * magnitude, 0);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 292.5f && GetRotationAngle(pos.x, pos.y) <= 337.5f)
				{
					pos = new Vector2(-1f * magnitude, 1f * magnitude);
				}
			}
			
			else if(joystickMode == JoystickMode.AnalogFourDirection || joystickMode == JoystickMode.DigitalFourDirections)
			{
				// Four sectors of 90° centred on up, right, down and left, with the same boundary
				// rule as the eight-direction case.
				if((GetRotationAngle(pos.x, pos.y) > 315f) || (GetRotationAngle(pos.x, pos.y) >= 0 && GetRotationAngle(pos.x, pos.y) <= 45f))
				{
					pos = new Vector2(0, 1f * magnitude);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 45f && GetRotationAngle(pos.x, pos.y) <= 135f)
				{
					pos = new Vector2(1f * magnitude, 0);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 135f && GetRotationAngle(pos.x, pos.y) <= 225f)
				{
					pos = new Vector2(0, -1f * magnitude);
				}
				else if(GetRotationAngle(pos.x, pos.y) > 225f && GetRotationAngle(pos.x, pos.y) <= 315f)
				{
					pos = new Vector2(-1f * magnitude, 0);
				}
			}
			return pos;
		}
		#region Efx/Input
		private void FadeEfx()
		{
			
			// Progress runs from 0 to 1 over fadeEfxTime seconds while pressed and back while
			// released; the joystick and thumbstick blocks share the one fade value, and each
			// block stops changing its image once the colour equals its target.
			if(startFadeEfx)
			{
				if(joystickImage.color != joystickFadeTint)
				{
					// fade to tint
					fade += Time.deltaTime / fadeEfxTime;
					fade = Mathf.Clamp(fade, 0, 1);
					joystickImage.color = Color.Lerp(joystickFadeStartTint, joystickFadeTint, fade); 
				}
			}
			else
			{
				if(joystickImage.color != joystickFadeStartTint)
				{	
					// fade to start tint
					fade -= Time.deltaTime / fadeEfxTime;
					fade = Mathf.Clamp(fade, 0, 1);
					joystickImage.color = Color.Lerp(joystickFadeStartTint, joystickFadeTint, fade); 
				}
			}
			
			if(startFadeEfx)
			{
				if(thumbstickImage.color != thumbstickFadeTint)
				{
					// fade to tint
					fade += Time.deltaTime / fadeEfxTime;
					fade = Mathf.Clamp(fade, 0, 1);
					thumbstickImage.color = Color.Lerp(thumbstickFadeStartTint, thumbstickFadeTint, fade); 
				}
			}
			else
			{
				if(thumbstickImage.color != thumbstickFadeStartTint)
				{	
					// fade to start tint
					fade -= Time.deltaTime / fadeEfxTime;
					fade = Mathf.Clamp(fade, 0, 1);
					thumbstickImage.color = Color.Lerp(thumbstickFadeStartTint, thumbstickFadeTint, fade); 
				}
			}
		}
		
		private void ScaleUpEfx()
		{
			// Scales every direct child of joystickRectTransform by 1 + (factor − 1) × progress,
			// so a factor of 1.5 at progress 0.5 gives 1.25; the thumbstick's x scale decides when
			// to stop, at the factor when growing and at 1 when shrinking.
			if(startScaleUpEfx)
			{
				if(thumbstickRectTransform.localScale.x != scaleUpEfxFactor)
				{
					// scale up
					scale += Time.deltaTime / scaleUpEfxTime;
					scale = Mathf.Clamp(scale, 0,  1);
					foreach(Transform r in joystickRectTransform)
					{
						r.localScale = new Vector3((1+(scaleUpEfxFactor-1)*scale), (1+(scaleUpEfxFactor-1)*scale), 1);
					}
				}
			}
			else
			{			
				if(thumbstickRectTransform.localScale.x != 1)
				{

					// scale down
					scale -= Time.deltaTime / scaleUpEfxTime;
					scale = Mathf.Clamp(scale, 0,  1);
					foreach(Transform r in joystickRectTransform)
					{
						r.localScale = new Vector3((1+(scaleUpEfxFactor-1)*scale), (1+(scaleUpEfxFactor-1)*scale), 1);
					}
				}
			}
		}
		
		private void DirectionEfx(Sprite efxRefSprite, Image[] efxImages, Color efxStartTint, Color efxTint, bool flash, float flashSpeed, float fadeOutSpeed)
		{
			float x = 0;
			float y = 0;
			
			// Digital modes read the cached snapped values unless forceAnalogColorLerp is set; all
			// other modes read the raw thumbstick offset, so their colours follow the dead zone
			// only through the rest check below.
			if(joystickAxisHorizontal != "")
			{
				if((forceAnalogColorLerp || (joystickMode != JoystickMode.DigitalEightDirections && joystickMode != JoystickMode.DigitalFourDirections)))
				{
					x = (thumbstickRectTransform.localPosition.x - GetThumbstickOffsetRange().x * joystickRectTransform.rect.width / 2f) / joystickMovementRange;
				}
				else
				{
					x = horizontalAxisValue;
				}
			}
			
			if(joystickAxisVertical != "")
			{
				if((forceAnalogColorLerp || (joystickMode != JoystickMode.DigitalEightDirections && joystickMode != JoystickMode.DigitalFourDirections)))
				{
					y = (thumbstickRectTransform.localPosition.y - GetThumbstickOffsetRange().y * joystickRectTransform.rect.height / 2f) / joystickMovementRange;
				}
				else
				{
					y = verticalAxisValue;
				}
			}
			
			// Without flash the factor is 1; with flash it pulses between 0 and 1 and scales how
			// far each image moves toward efxTint.
			float flashValue = 1f;
			
			if(flash)
			{
				flashValue = Mathf.Abs(Mathf.Sin(Time.time * flashSpeed));
				
			}
			
			// A stick exactly at the centre eases enabled images back toward the start tint at
			// fadeOutSpeed per second, while images of a disabled axis jump to the start tint.
			if(x == 0 && y == 0)
			{	
				// fade out
				if(joystickAxisVertical != "")
				{
					efxImages[0].color = Color.Lerp(efxImages[0].color, efxStartTint, Time.deltaTime * fadeOutSpeed);
				}
				else
				{
					efxImages[0].color = efxStartTint;
				}
				
				
				if(joystickAxisHorizontal != "")
				{
					efxImages[1].color = Color.Lerp(efxImages[1].color, efxStartTint, Time.deltaTime * fadeOutSpeed);
				}
				else
				{
					efxImages[1].color = efxStartTint;
				}
				
				
				if(joystickAxisVertical != "")
				{
					efxImages[2].color = Color.Lerp(efxImages[2].color, efxStartTint, Time.deltaTime * fadeOutSpeed);
				}
				else
				{
					efxImages[2].color = efxStartTint;
				}
				
				
				if(joystickAxisHorizontal != "")
				{
					efxImages[3].color = Color.Lerp(efxImages[3].color, efxStartTint, Time.deltaTime * fadeOutSpeed);
				}
				else
				{
					efxImages[3].color = efxStartTint;
				}
				
			}
			else
			{
				// lerp tints
				if(joystickAxisVertical != "")
				{
					// Each image lights from the signed value on its own side: Color.Lerp clamps t
					// to 0..1, so image 0 (up) reacts only to positive y and image 2 (down) only
					// to negative y. With y = 0.6 and no flash, image 0 sits 60% of the way to
					// efxTint and image 2 stays at the start tint.
					efxImages[0].color = Color.Lerp(efxStartTint, efxTint, flashValue * y);
				}
				else
				{
					efxImages[0].color = efxStartTint;
				}
				
				
				if(joystickAxisHorizontal != "")
				{
					efxImages[1].color = Color.Lerp(efxStartTint, efxTint, flashValue * x);
				}
				else
				{
					efxImages[1].color = efxStartTint;
				}
				
				
				if(joystickAxisVertical != "")
				{
					efxImages[2].color = Color.Lerp(efxStartTint, efxTint, flashValue * y * -1);
				}
				else
				{
					efxImages[2].color = efxStartTint;
				}
				
				
				if(joystickAxisHorizontal != "")
				{
					efxImages[3].color = Color.Lerp(efxStartTint, efxTint, flashValue * x * -1);
				}
				else
				{
					efxImages[3].color = efxStartTint;
				}
			}
		}
		
		private void RotationEfx(RectTransform efxRectTransform, Sprite efxSprite, Image efxImage, Color efxStartTint, Color efxTint, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed, float rotationOffset)
		{
			// Does nothing at all when no sprite is assigned for this rotator.
			if(efxSprite != null)
			{
				float x = 0;
				float y = 0;
				
				float xAnalog = 0;
				float yAnalog = 0;
				
				// x and y, always the cached axis values, set the rotation direction; xAnalog and
				// yAnalog set the brightness and are the raw offset only when forceAnalogColorLerp
				// is on.
				if(joystickAxisHorizontal != "")
				{
					x = horizontalAxisValue;
					
					if(forceAnalogColorLerp)
					{
						xAnalog = (thumbstickRectTransform.localPosition.x - GetThumbstickOffsetRange().x * joystickRectTransform.rect.width / 2f) / joystickMovementRange;
					}
					else
					{
						xAnalog = horizontalAxisValue;
					}
				}
				
				if(joystickAxisVertical != "")
				{
					y = verticalAxisValue;

					if(forceAnalogColorLerp)
					{
						yAnalog = (thumbstickRectTransform.localPosition.y - GetThumbstickOffsetRange().y * joystickRectTransform.rect.height / 2f) / joystickMovementRange;
					}
					else
					{
						yAnalog = verticalAxisValue;
					}
				}
				
				// The rotation below eases toward −angle − offset about z, turning
				// GetRotationAngle's clockwise angle into Unity's counterclockwise z rotation; its
				// rate is scaled by |x| + |y| capped at 1, so a centred stick stops the turn and
				// the rotator keeps its last heading.
				float magnitude = Mathf.Sqrt(xAnalog*xAnalog + yAnalog*yAnalog);
				
				// rotate
				efxRectTransform.rotation = Quaternion.Slerp(efxRectTransform.rotation, Quaternion.Euler(0,0,-GetRotationAngle(x, y) - rotationOffset), Time.deltaTime * speed * Mathf.Clamp((Mathf.Abs(x) + Mathf.Abs(y)), 0, 1));
				
				float flashValue = 1f;
				
				if(flash)
				{
					flashValue = Mathf.Abs(Mathf.Sin(Time.time * flashSpeed));
				}
				
				// With fadeOut the rotator fades to fully clear at rest, ignoring efxStartTint;
				// without it a magnitude of 0 leaves it at efxStartTint.
				if(fadeOut && magnitude == 0)
				{
					// fade out
					efxImage.color = Color.Lerp(efxImage.color, Color.clear, Time.deltaTime * fadeOutSpeed);
				}
				else
				{
					// lerp tints
					efxImage.color = Color.Lerp(efxStartTint, efxTint, flashValue * magnitude);
				}
			}
		}
		
		private void HideJoystick()
		{
			// Deactivates the base graphic, the thumbstick and each enabled effect object; effects
			// whose flags are off keep their current state, and the joystickRectTransform object
			// itself stays active.
			joystickJoystickRectTransform.gameObject.SetActive(false);
			thumbstickRectTransform.gameObject.SetActive(false);
			if(useShadows)
			{
				joystickShadowRectTransform.gameObject.SetActive(false);
				thumbstickShadowRectTransform.gameObject.SetActive(false);
			}
			if(useArrowEfx)
			{
				joystickEfxArrowsRectTransform.gameObject.SetActive(false);
			}
			if(useDirectionIndicatorBEfx)
			{
				joystickEfxDirectionIndicatorBRectTransform.gameObject.SetActive(false);
			}
			if(useDirectionIndicatorCEfx)
			{
				joystickEfxDirectionIndicatorCRectTransform.gameObject.SetActive(false);
			}
			if(useRotationAEfx)
			{
				joystickEfxRotatorARectTransform.gameObject.SetActive(false);
			}
			if(useRotationBEfx)
			{
				joystickEfxRotatorBRectTransform.gameObject.SetActive(false);
			}
			if(useRotationCEfx)
			{
				joystickEfxRotatorCRectTransform.gameObject.SetActive(false);
			}
		}
		
		private void ShowJoystick()
		{
			// Mirror of HideJoystick: activates the base graphic, the thumbstick and only the
			// effects whose flags are on.
			joystickJoystickRectTransform.gameObject.SetActive(true);
			thumbstickRectTransform.gameObject.SetActive(true);
			if(useShadows)
			{
				joystickShadowRectTransform.gameObject.SetActive(true);
				thumbstickShadowRectTransform.gameObject.SetActive(true);
			}
			if(useArrowEfx)
			{
				joystickEfxArrowsRectTransform.gameObject.SetActive(true);
			}
			if(useDirectionIndicatorBEfx)
			{
				joystickEfxDirectionIndicatorBRectTransform.gameObject.SetActive(true);
			}
			if(useDirectionIndicatorCEfx)
			{
				joystickEfxDirectionIndicatorCRectTransform.gameObject.SetActive(true);
			}
			if(useRotationAEfx)
			{
				joystickEfxRotatorARectTransform.gameObject.SetActive(true);
			}
			if(useRotationBEfx)
			{
				joystickEfxRotatorBRectTransform.gameObject.SetActive(true);
			}
			if(useRotationCEfx)
			{
				joystickEfxRotatorCRectTransform.gameObject.SetActive(true);
			}
		}
		#endregion
		
		#region TriggerButtons
		private void HandleButtonInput()
		{
			if(usePosXAxisAsButton)
			{
				if(hPosButtonName != "")
				{
					// Triggers use the raw thumbstick offset, so the dead zone, the axis names and
					// direction snapping do not affect them.
					float x = (thumbstickRectTransform.localPosition.x - GetThumbstickOffsetRange().x * joystickRectTransform.rect.width / 2f) / joystickMovementRange;
					
					// Edge detection through the state flag: with hPosButtonTrigger 0.5, x going
					// 0.3 → 0.6 fires Down once, staying above fires nothing, and dropping to 0.4
					// fires Up; a value exactly equal to the threshold changes nothing.
					if(x > hPosButtonTrigger &&  posHTriggerState == 0)
					{
						posHTriggerState = 1;
						
						if(OnJoyPosHTriggerButtonDown != null)
						{
							OnJoyPosHTriggerButtonDown(gameObject);
						}
					}
					else if(x < hPosButtonTrigger && posHTriggerState == 1)
					{
						posHTriggerState = 0;
						
						if(OnJoyPosHTriggerButtonUp != null)
						{
							OnJoyPosHTriggerButtonUp(gameObject);
						}
					}
				}
			}
			
			if(useNegXAxisAsButton)
			{
				if(hNegButtonName != "")
				{
					float x = (thumbstickRectTransform.localPosition.x - GetThumbstickOffsetRange().x * joystickRectTransform.rect.width / 2f) / joystickMovementRange;
					
					if(x < hNegButtonTrigger && negHTriggerState == 0)
					{
						negHTriggerState = 1;
						if(OnJoyNegHTriggerButtonDown != null)
						{
							OnJoyNegHTriggerButtonDown(gameObject);
						}
					}
					else if(x > hNegButtonTrigger && negHTriggerState == 1)
					{
						negHTriggerState = 0;
						
						if(OnJoyNegHTriggerButtonUp != null)
						{
							OnJoyNegHTriggerButtonUp(gameObject);
						}
					}
				}
			}
			
			if(usePosYAxisAsButton)
			{
				if(vPosButtonName != "")
				{
					float y = (thumbstickRectTransform.localPosition.y - GetThumbstickOffsetRange().y * joystickRectTransform.rect.height / 2f) / joystickMovementRange;
					
					if(y > vPosButtonTrigger && posVTriggerState == 0)
					{
						posVTriggerState = 1;
						if(OnJoyPosVTriggerButtonDown != null)
						{
							OnJoyPosVTriggerButtonDown(gameObject);
						}
					}
					else if(y < vPosButtonTrigger && posVTriggerState == 1)
					{
						posVTriggerState = 0;
						
						if(OnJoyPosVTriggerButtonUp != null)
						{
							OnJoyPosVTriggerButtonUp(gameObject);
						}
					}
				}
			}
			
			if(useNegYAxisAsButton)
			{
				if(vNegButtonName != "")
				{
					float y = (thumbstickRectTransform.localPosition.y - GetThumbstickOffsetRange().y * joystickRectTransform.rect.height / 2f) / joystickMovementRange;
					
					if(y < vNegButtonTrigger && negVTriggerState == 0)
					{
						negVTriggerState = 1;
						
						if(OnJoyNegVTriggerButtonDown != null)
						{
							OnJoyNegVTriggerButtonDown(gameObject);
						}
					}
					else if(y > vNegButtonTrigger && negVTriggerState == 1)
					{
						negVTriggerState = 0;
						
						if(OnJoyNegVTriggerButtonUp != null)
						{
							OnJoyNegVTriggerButtonUp(gameObject);
						}
					}
				}
			}
		}
		
		#endregion
		
		#region Taps		
		/// <summary>
		/// Sets the target tap count.
		/// </summary>
		/// <param name="count">Count.</param>
		public void SetTargetTapCount(int count)
		{
			this.targetTapCount = count;
		}
		public int GetTargetTapCount()
		{
			return targetTapCount;
		}
		
		/// <summary>
		/// Sets the tap count.
		/// </summary>
		/// <param name="count">Count.</param>
		public void SetTapCount(int count)
		{
			// Overwrites the pending count without touching tapTimer; a count above 0 with the
			// timer already at 0 is cleared by Update on the next frame.
			this.tapCount = count;
		}
		
		public int GetTapCount()
		{
			return this.tapCount;
		}
		
		/// <summary>
		/// check if the button was tapped fast enough
		/// </summary>
		private void CheckTapEvent()
		{
			// With targetTapCount 2 and timeToTap 0.5, the first tap sets the count to 1 and arms
			// the timer; a second tap within 0.5 s reaches 2, clears both and fires, otherwise
			// Update clears the count when the timer runs out. A target of 1 or less fires on the
			// first tap.
			if(this.tapCount == 0 ) // First tap
			{
				tapTimer = timeToTap;
				
				this.tapCount ++;
				
				if(tapCount >= this.targetTapCount) // target reached
				{
					tapCount = 0;
					tapTimer = 0;
					
					FireTapEvent();
				}
			}
			else if(this.tapCount > 0) // If this is not the first tap
			{
				this.tapCount ++;
				
				tapTimer = timeToTap;
				
				// look if taps ok ...
				if(this.tapCount >= targetTapCount)
				{
					this.tapCount = 0;
					this.tapTimer = 0;
					FireTapEvent();
				}
			}
		}
		
		private void FireTapEvent()
		{
			// The static OnTap reaches every subscriber; the serialized onTap is invoked only when
			// its persistent listener count, which does not include listeners added by code at
			// runtime, is above zero.
			if(OnTap != null)
			{
				OnTap(gameObject);
			}
			
			if (onTap.GetPersistentEventCount() > 0) 
			{
				onTap.Invoke();
			}
		}
		#endregion
		
		#region Positioning
		public void InitJoystick()
		{
			// Alignment runs first because the centre offset and the pivot checks depend on the
			// pivots it sets, and scale runs before the movement range because the range is
			// derived from the new rect widths; sprites and tints are pushed only outside play
			// mode.
			InitCanvasScaler();
			InitJoystickAlignment();
			InitJoystickScale();
			InitJoystickPosition();
			InitJoystickMovementRange();
			
			
			
			if(positionMode == PositionMode.Dynamic)
			{
				InitDynamicAreaAlignment();
				InitDynamicAreaPosition();			
				InitDynamicTouchAreaSize();
			}
			
			if(!Application.isPlaying)
			{
				SetSprites();
				SetTint();
			}
		}
		
		private void InitCanvasScaler()
		{
			// Makes the reference resolution's long side follow the camera: a 1080×1920 reference
			// under a landscape camera becomes 1920×1080. matchWidthOrHeight 0 makes the scaler
			// match the reference width in both orientations; the locals shadow the fields, which
			// are refreshed only at the end, after any swap.
			if(this.canvasScaler != null)
			{
				var refWidth = this.canvasScaler.referenceResolution.x;
				var refHeight = this.canvasScaler.referenceResolution.y;
				
				if(referenceCamera != null)
				{
					if (referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
					{
						//Landscape
						if (refWidth < refHeight)
						{
							canvasScaler.referenceResolution = new Vector2(refHeight, refWidth);
						} 
						canvasScaler.matchWidthOrHeight = 0f; 
					}
					else if (referenceCamera.pixelHeight > referenceCamera.pixelWidth)
					{
						//Portrait
						if (refWidth > refHeight)
						{
							canvasScaler.referenceResolution = new Vector2(refHeight, refWidth);
						} 
						canvasScaler.matchWidthOrHeight = 0f; 
					}
				}
				
				this.refWidth = canvasScaler.referenceResolution.x;
				this.refHeight = canvasScaler.referenceResolution.y;
			}
		}
		
		private void InitJoystickMovementRange()
		{
			float efxAdjustFactor = 1f;	
			
			if(useScaleUpEfx) 
			{
				efxAdjustFactor = scaleUpEfxFactor;
			}
			
			// Each size is divided by 2.5 and truncated before subtracting: a 432-wide joystick
			// and a 144-wide thumbstick at scale 1 give 172 − 57 = 115, and with the scale-up
			// effect at factor 1.2 the range becomes 138.
			joystickMovementRange = (int)(((int)(joystickRectTransform.rect.width / 2.5f * joystickRectTransform.localScale.x) - (int)(thumbstickRectTransform.rect.width / 2.5f * thumbstickRectTransform.localScale.x)) * adjustMovementRangeSlider * efxAdjustFactor);
			
		}
		
		private void InitJoystickAlignment()
		{
			if(referenceCamera != null)
			{
				// Gives this component and the joystick frame the same corner pivot and copies the
				// corner into the dynamic area alignment, which InitDynamicAreaAlignment applies
				// later; nothing changes when referenceCamera is null.
				if (referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
				{
					//Landscape
					if(joystickLandscapeAlignment == JoystickLandscapeAlignment.LeftBottom)
					{
						dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.LeftBottom;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(0f, 0f);
						}
						joystickRectTransform.pivot = new Vector2 (0f, 0f);
					}
					else if(joystickLandscapeAlignment == JoystickLandscapeAlignment.RightBottom)
					{
						dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.RightBottom;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(1f, 0f);
						}
						joystickRectTransform.pivot = new Vector2 (1f, 0f);
					}
					else if(joystickLandscapeAlignment == JoystickLandscapeAlignment.LeftTop)
					{
						dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.LeftTop;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(0f, 1f);
						}
						joystickRectTransform.pivot = new Vector2 (0f, 1f);
					}
					else if(joystickLandscapeAlignment == JoystickLandscapeAlignment.RightTop)
					{
						dynamicAreaAlignmentLandscape = DynamicAreaAlignmentLandscape.RightTop;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(1f, 1f);
						}
						joystickRectTransform.pivot = new Vector2 (1f, 1f);
					}
				}
				else if (referenceCamera.pixelHeight > referenceCamera.pixelWidth)
				{
					//Portrait
					if(joystickPortraitAlignment == JoystickPortraitAlignment.LeftBottom)
					{
						dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.LeftBottom;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(0f, 0f);
						}
						joystickRectTransform.pivot = new Vector2 (0f, 0f);
					}
					else if(joystickPortraitAlignment == JoystickPortraitAlignment.RightBottom)
					{
						dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.RightBottom;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(1f, 0f);
						}
						joystickRectTransform.pivot = new Vector2 (1f, 0f);
					}
					else if(joystickPortraitAlignment == JoystickPortraitAlignment.LeftTop)
					{
						dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.LeftTop;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(0f, 1f);
						}
						joystickRectTransform.pivot = new Vector2 (0f, 1f);
					}
					else if(joystickPortraitAlignment == JoystickPortraitAlignment.RightTop)
					{
						dynamicAreaAlignmentPortrait = DynamicAreaAlignmentPortrait.RightTop;
						
						if(tr != null)
						{
							tr.pivot = new Vector2(1f, 1f);
						}
						joystickRectTransform.pivot = new Vector2 (1f, 1f);
					}
				}
			}
		}
		
		private void InitJoystickPosition()
		{
			if(referenceCamera != null)
			{
				// Example with refWidth 1920, refHeight 1080, X slider 0.1 and Y slider 0.2: the
				// position is (192,216), and RightTop alignment negates both to (-192,-216),
				// measuring inward from the right and top edges.
				if (referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
				{
					//Landscape
					//full size
					
					joystickPositionXLandscape = (int)(refWidth * joystickPositionXLandscapeSlider);
					joystickPositionYLandscape = (int)(refHeight * joystickPositionYLandscapeSlider);
					
					if(joystickLandscapeAlignment == JoystickLandscapeAlignment.LeftTop || joystickLandscapeAlignment == JoystickLandscapeAlignment.RightTop)
					{
						joystickPositionYLandscape = -(int)(refHeight * joystickPositionYLandscapeSlider);
					}
					
					
					if(joystickLandscapeAlignment == JoystickLandscapeAlignment.RightBottom || joystickLandscapeAlignment == JoystickLandscapeAlignment.RightTop)
					{
						joystickPositionXLandscape = -(int)(refWidth * joystickPositionXLandscapeSlider);
					}
					
					thumbstickRectTransform.localPosition = GetThumbstickOffsetVector();
					joystickRectTransform.localPosition = new Vector2(joystickPositionXLandscape, joystickPositionYLandscape);
					
					// basePosition and startPosition are both reset here, so any layout pass moves
					// a Dynamic joystick back to its configured spot.
					basePosition = joystickRectTransform.localPosition;
					startPosition = joystickRectTransform.localPosition;
				}
				else if (referenceCamera.pixelHeight > referenceCamera.pixelWidth)
				{
					//Portrait
					//full size
					joystickPositionXPortrait = (int)(refWidth * joystickPositionXPortraitSlider);
					joystickPositionYPortrait = (int)(refHeight * joystickPositionYPortraitSlider);
					
					if(joystickPortraitAlignment == JoystickPortraitAlignment.LeftTop || joystickPortraitAlignment == JoystickPortraitAlignment.RightTop)
					{
						joystickPositionYPortrait = -(int)(refHeight * joystickPositionYPortraitSlider);
					}
					
					
					if(joystickPortraitAlignment == JoystickPortraitAlignment.RightBottom || joystickPortraitAlignment == JoystickPortraitAlignment.RightTop)
					{
						joystickPositionXPortrait = -(int)(refWidth * joystickPositionXPortraitSlider);
					}
					
					thumbstickRectTransform.localPosition = GetThumbstickOffsetVector();
					joystickRectTransform.localPosition = new Vector2(joystickPositionXPortrait, joystickPositionYPortrait);
					
					
					basePosition = joystickRectTransform.localPosition;
					startPosition = joystickRectTransform.localPosition;
				}
			}
			
			// Slider × 50, so a slider of 0.1 shifts a shadow by 5 units; this part runs even when
			// referenceCamera is null.
			joystickShadowRectTransform.offsetMin = new Vector2 (joystickShadowPositionXSlider *50f, joystickShadowPositionYSlider * 50f);
			joystickShadowRectTransform.offsetMax = new Vector2 (joystickShadowPositionXSlider *50f, joystickShadowPositionYSlider * 50f);
			
			thumbstickShadowRectTransform.offsetMin = new Vector2 (thumbstickShadowPositionXSlider*50, thumbstickShadowPositionYSlider*50);
			thumbstickShadowRectTransform.offsetMax = new Vector2 (thumbstickShadowPositionXSlider*50, thumbstickShadowPositionYSlider*50);
			
			
		}
		
		private Vector2 GetThumbstickOffsetVector()
		{
			// Returns the joystick centre relative to its pivot corner: half the size, positive
			// away from a pivot of exactly 0 and negative for any other pivot. A 200×200 joystick
			// pivoted at (1,0) gives (-100,100).
			float x = 0;
			float y = 0;
			if(joystickRectTransform.pivot.x == 0f)
			{
				x = 1;
			}
			else
			{
				x = -1;
			}
			
			if(joystickRectTransform.pivot.y == 0f)
			{
				y = 1;
			}
			else
			{
				y = -1;
			}
			
			return new Vector2(x * (joystickRectTransform.rect.width/2f), y * (joystickRectTransform.rect.height/2f));	
		}
		
		private Vector2 GetThumbstickOffsetRange()
		{
			// The same signs without the size, for callers that multiply by the rect size
			// themselves.
			float x = 0;
			float y = 0;
			if(joystickRectTransform.pivot.x == 0f)
			{
				x = 1;
			}
			else
			{
				x = -1;
			}
			
			if(joystickRectTransform.pivot.y == 0f)
			{
				y = 1;
			}
			else
			{
				y = -1;
			}
			
			return new Vector2(x,y);
		}
		
		private void InitJoystickScale()
		{
			
			if(referenceCamera != null)
			{
				// Joystick and thumbstick are square, 22.5% and 7.5% of the reference width in
				// landscape or of the reference height in portrait, times that orientation's
				// scale, truncated to whole units; refWidth 1920 at scale 1 gives 432 and 144.
				if (referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
				{
					//Landscape
					//full size
					
					float joystickWidthHeight = 0.225f * joystickScaleLandscape * refWidth;
					
					float thumbstickWidthHeight = 0.075f * joystickScaleLandscape * refWidth;
					
					
					
					
					// rounding fails
					thumbstickRectTransform.sizeDelta = new Vector2((int)(thumbstickWidthHeight), (int)(thumbstickWidthHeight));
					joystickRectTransform.sizeDelta = new Vector2((int)(joystickWidthHeight), (int)(joystickWidthHeight));
				}
				else if (referenceCamera.pixelHeight > referenceCamera.pixelWidth)
				{
					//Portrait
					//full size
					
					float joystickWidthHeight = 0.225f * joystickScalePortrait * refHeight;
					
					float thumbstickWidthHeight = 0.075f * joystickScalePortrait * refHeight;
					
					
					// rounding fails
					thumbstickRectTransform.sizeDelta = new Vector2((int)(thumbstickWidthHeight), (int)(thumbstickWidthHeight));
					joystickRectTransform.sizeDelta = new Vector2((int)(joystickWidthHeight), (int)(joystickWidthHeight));
				}
			}
			
		}
		
		private void InitDynamicAreaAlignment()
		{
			if(referenceCamera != null)
			{
				// Applies the touch area's corner pivot from its alignment field, which
				// InitJoystickAlignment keeps equal to the joystick's corner.
				if (referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
				{
					//Landscape
					if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.LeftBottom)
					{
						dynamicTouchArea.pivot = new Vector2 (0f, 0f);
					}
					else if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightBottom)
					{
						dynamicTouchArea.pivot = new Vector2 (1f, 0f);
					}
					else if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.LeftTop)
					{
						dynamicTouchArea.pivot = new Vector2 (0f, 1f);
					}
					else if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightTop)
					{
						dynamicTouchArea.pivot = new Vector2 (1f, 1f);
					}
				}
				else if (referenceCamera.pixelHeight > referenceCamera.pixelWidth)
				{
					//Portrait
					if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.LeftBottom)
					{
						dynamicTouchArea.pivot = new Vector2 (0f, 0f);
					}
					else if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightBottom)
					{
						dynamicTouchArea.pivot = new Vector2 (1f, 0f);
					}
					else if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.LeftTop)
					{
						dynamicTouchArea.pivot = new Vector2 (0f, 1f);
					}
					else if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightTop)
					{
						dynamicTouchArea.pivot = new Vector2 (1f, 1f);
					}
				}
			}
		}
		
		private void InitDynamicAreaPosition()
		{
			if(positionMode == PositionMode.Dynamic)
			{
				// Outside play mode the area is activated for editing unless
				// hideDynamicAreaInEditor is set; in play mode OnEnable has already deactivated
				// it.
				if(!Application.isPlaying)
				{
					if(!hideDynamicAreaInEditor)
					{
						if(!dynamicTouchArea.gameObject.activeSelf)
						{
							dynamicTouchArea.gameObject.SetActive(true);
						}
					}
				}
				
				if(referenceCamera != null)
				{
					// x uses refWidth and y uses refWidth divided by the camera aspect, the screen
					// height in reference-width units: refWidth 1920 on a 1920×1080 camera gives
					// 1080, so a Y slider of 0.5 places the area 540 units in, negated for top
					// alignments.
					if (referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
					{
						//Landscape
						//full size
						
						dynamicAreaPositionXLandscape = (int)(refWidth * dynamicAreaXLandscapeSlider);
						dynamicAreaPositionYLandscape = (int)(refWidth / ((float)referenceCamera.pixelWidth/referenceCamera.pixelHeight) * dynamicAreaYLandscapeSlider);
						
						if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.LeftTop || dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightTop)
						{
							dynamicAreaPositionYLandscape = -(int)(refWidth / ((float)referenceCamera.pixelWidth/referenceCamera.pixelHeight) * dynamicAreaYLandscapeSlider);
						}
						
						
						if(dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightBottom || dynamicAreaAlignmentLandscape == DynamicAreaAlignmentLandscape.RightTop)
						{
							dynamicAreaPositionXLandscape = -(int)(refWidth * dynamicAreaXLandscapeSlider);
						}
						
						dynamicTouchArea.localPosition = new Vector2(dynamicAreaPositionXLandscape, dynamicAreaPositionYLandscape);
					}
					else if (referenceCamera.pixelHeight > referenceCamera.pixelWidth)
					{
						//Portrait
						dynamicAreaPositionXPortrait = (int)(refWidth * dynamicAreaXPortraitSlider);
						dynamicAreaPositionYPortrait = (int)(refWidth / ((float)referenceCamera.pixelWidth/referenceCamera.pixelHeight) * dynamicAreaYPortraitSlider);
						
						if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.LeftTop || dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightTop)
						{
							dynamicAreaPositionYPortrait = -(int)(refWidth / ((float)referenceCamera.pixelWidth/referenceCamera.pixelHeight) * dynamicAreaYPortraitSlider);
						}
						
						
						if(dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightBottom || dynamicAreaAlignmentPortrait == DynamicAreaAlignmentPortrait.RightTop)
						{
							dynamicAreaPositionXPortrait = -(int)(refWidth * dynamicAreaXPortraitSlider);
						}
						
						dynamicTouchArea.localPosition = new Vector2(dynamicAreaPositionXPortrait, dynamicAreaPositionYPortrait);
					}
				}
			}
			else
			{
				// Static mode deactivates the touch area only in the editor; at runtime OnEnable
				// handles that.
				if(!Application.isPlaying)
				{
					dynamicTouchArea.gameObject.SetActive(false);
				}
			}
		}
		
		private void InitDynamicTouchAreaSize()
		{
			if(referenceCamera != null)
			{
				// On the same 1920×1080 example, width and height sliders of 0.5 give a 960×540
				// area.
				if (referenceCamera.pixelWidth >= referenceCamera.pixelHeight)
				{
					//Landscape
					dynamicAreaWidthLandscape = (int)(refWidth * dynamicAreaWidthLandscapeSlider);
					dynamicAreaHeightLandscape = (int)((refWidth / ((float)referenceCamera.pixelWidth/referenceCamera.pixelHeight)) * dynamicAreaHeightLandscapeSlider);
					
					dynamicTouchArea.sizeDelta = new Vector2(dynamicAreaWidthLandscape, dynamicAreaHeightLandscape);
				}
				else if (referenceCamera.pixelHeight > referenceCamera.pixelWidth)
				{
					//Portrait
					dynamicAreaWidthPortrait = (int)(refWidth * dynamicAreaWidthPortraitSlider);
					dynamicAreaHeightPortrait = (int)(refWidth / ((float)referenceCamera.pixelWidth/referenceCamera.pixelHeight) * dynamicAreaHeightPortraitSlider);
					
					dynamicTouchArea.sizeDelta = new Vector2(dynamicAreaWidthPortrait, dynamicAreaHeightPortrait);
				}
			}
		}
		
		private void SetSprites()
		{
			// Only non-null sprites are copied, so an empty sprite field leaves the image's
			// current sprite; direction effects take every Image under their root, including one
			// on the root itself.
			if(thumbstickSprite != null)
				thumbstickImage.sprite = thumbstickSprite;
			
			if(joystickSprite != null)
				joystickImage.sprite = joystickSprite;
			
			
			if(thumbstickShadowSprite != null)
				thumbstickShadowImage.sprite = thumbstickShadowSprite;
			
			if(joystickShadowSprite != null)
				joystickShadowImage.sprite = joystickShadowSprite;
			
			
			if(arrowSprite != null)
			{
				Image[] images = joystickEfxArrowsRectTransform.GetComponentsInChildren<Image>();
				foreach(Image img in images)
				{
					img.sprite = arrowSprite;
				}
			}
			
			if(directionIndicatorBSprite != null)
			{
				Image[] images = joystickEfxDirectionIndicatorBRectTransform.GetComponentsInChildren<Image>();
				foreach(Image img in images)
				{
					img.sprite = directionIndicatorBSprite;
				}
			}
			
			if(directionIndicatorCSprite != null)
			{
				Image[] images = joystickEfxDirectionIndicatorCRectTransform.GetComponentsInChildren<Image>();
				foreach(Image img in images)
				{
					img.sprite = directionIndicatorCSprite;
				}
			}
			
			if(rotatorASprite != null)
				joystickEfxRotatorARectTransform.GetComponent<Image>().sprite = rotatorASprite;
			
			if(rotatorBSprite != null)
				joystickEfxRotatorBRectTransform.GetComponent<Image>().sprite = rotatorBSprite;
			
			if(rotatorCSprite != null)
				joystickEfxRotatorCRectTransform.GetComponent<Image>().sprite = rotatorCSprite;
			
			// Effect and shadow objects are activated to match their flags; this method runs only
			// outside play mode, from the layout passes.
			thumbstickShadowRectTransform.gameObject.SetActive(useShadows);
			joystickShadowRectTransform.gameObject.SetActive(useShadows);
			joystickEfxArrowsRectTransform.gameObject.SetActive(useArrowEfx);
			joystickEfxDirectionIndicatorBRectTransform.gameObject.SetActive(useDirectionIndicatorBEfx);
			joystickEfxDirectionIndicatorCRectTransform.gameObject.SetActive(useDirectionIndicatorCEfx);
			joystickEfxRotatorARectTransform.gameObject.SetActive(useRotationAEfx);
			joystickEfxRotatorBRectTransform.gameObject.SetActive(useRotationBEfx);
			joystickEfxRotatorCRectTransform.gameObject.SetActive(useRotationCEfx);
			
			if(positionMode == PositionMode.Static)
			{
				dynamicTouchArea.gameObject.SetActive(false);
			}
			
		}
		
		private void SetTint()
		{
			
			// With the fade effect on, the images start at the fade start tints, the point FadeEfx
			// leaves from on press; direction effects start at their start tints while rotators
			// get their full tints.
			if(!useFadeEfx)
			{
				thumbstickImage.color = thumbstickTint;
				joystickImage.color = joystickTint;
			}
			else
			{
				thumbstickImage.color = thumbstickFadeStartTint;
				joystickImage.color = joystickFadeStartTint;
			}
			if(useShadows)
			{
				thumbstickShadowImage.color = thumbstickShadowTint;
				joystickShadowImage.color = joystickShadowTint;
			}
			
			if(useArrowEfx)
			{
				foreach(Image img in arrowEfxImages)
				{
					img.color = arrowStartTint;
				}
			}
			
			if(useDirectionIndicatorBEfx)
			{
				foreach(Image img in directionIndicatorBEfxImages)
				{
					img.color = directionIndicatorBStartTint;
				}
			}
			
			if(useDirectionIndicatorCEfx)
			{
				foreach(Image img in directionIndicatorCEfxImages)
				{
					img.color = directionIndicatorCStartTint;
				}
			}
			
			
			if(useRotationAEfx)
			{
				rotatorAImage.color = rotatorATint;
			}
			if(useRotationBEfx)
			{
				rotatorBImage.color = rotatorBTint;
			}
			if(useRotationCEfx)
			{
				rotatorCImage.color = rotatorCTint;
			}
		}
		
		/// <summary>
		/// Removes the unused sprites.
		/// </summary>
		public void RemoveUnusedSprites()
		{
			// Clears both the sprite fields and the image sprites of every disabled feature; a
			// later SetSprites leaves those images empty because it skips null sprites.
			if(!useShadows)
			{
				thumbstickShadowSprite = null;
				thumbstickShadowImage.sprite = null;
				
				joystickShadowSprite = null;
				joystickShadowImage.sprite = null;
			}
			
			if(!useArrowEfx)
			{
				arrowSprite = null;
				foreach(Image img in arrowEfxImages)
				{
					img.sprite = null;
				}
			}
			
			if(!useDirectionIndicatorBEfx)
			{
				directionIndicatorBSprite = null;
				foreach(Image img in directionIndicatorBEfxImages)
				{
					img.sprite = null;
				}
			}
			
			if(!useDirectionIndicatorCEfx)
			{
				directionIndicatorCSprite = null;
				foreach(Image img in directionIndicatorCEfxImages)
				{
					img.sprite = null;
				}
			}
			
			if(!useRotationAEfx)
			{
				rotatorASprite = null;
				rotatorAImage.sprite = null;
			}
			
			if(!useRotationBEfx)
			{
				rotatorBSprite = null;
				rotatorBImage.sprite = null;
			}
			
			if(!useRotationCEfx)
			{
				rotatorCSprite = null;
				rotatorCImage.sprite = null;
			}
		}
		
		protected override void OnRectTransformDimensionsChange()
		{
			
			// Unity calls this when the RectTransform's size changes, and Start calls it once. It
			// reruns the layout steps without InitJoystickAlignment, so pivots keep the corner
			// last applied, and it runs the dynamic-area steps in Static mode too, where position
			// only hides the area in the editor.
			InitCanvasScaler();
			InitJoystickScale();
			InitJoystickPosition();
			
			InitDynamicAreaAlignment();			
			InitDynamicAreaPosition();			
			InitDynamicTouchAreaSize();
			
			InitJoystickMovementRange();
			
			if(!Application.isPlaying)
			{
				SetSprites();
				SetTint();
			}
		}
		
		private float GetRotationAngle(float x, float y)
		{
			// Atan2 takes x first, so the angle is measured clockwise from straight up: (0,1) is
			// 0°, (1,0) is 90°, and (-1,0) gives −90°, which becomes 270°; results lie in [0,360).
			float angle = Mathf.Atan2 (x, y) * Mathf.Rad2Deg;
			if (angle < 0) {
				angle += 360;
			}
			return angle;
		}
		
		#endregion
		
		#region setter methods
		public void SetJoystickPositionLandscapeX(float pos)
		{
			// Position setters clamp to 0..1 and redo only the position step, which uses the
			// orientation the camera is in now; a portrait slider changed while landscape takes
			// effect at the next layout pass in portrait.
			pos = Mathf.Clamp(pos, 0f, 1f);
			joystickPositionXLandscapeSlider = pos;
			InitJoystickPosition();
		}
		
		public void SetJoystickPositionLandscapeY(float pos)
		{
			pos = Mathf.Clamp(pos, 0f, 1f);
			joystickPositionYLandscapeSlider = pos;
			InitJoystickPosition();
		}
		
		public void SetJoystickPositionPortraitX(float pos)
		{
			pos = Mathf.Clamp(pos, 0f, 1f);
			joystickPositionXPortraitSlider = pos;
			InitJoystickPosition();
		}
		
		public void SetJoystickPositionPortraitY(float pos)
		{
			pos = Mathf.Clamp(pos, 0f, 1f);
			joystickPositionYPortraitSlider = pos;
			InitJoystickPosition();
		}
		
		public void SetJoystickSizeLandscape(float scale)
		{
			// The movement range is recomputed because it is derived from the rect widths that the
			// new scale changes.
			scale = Mathf.Clamp(scale, 0.25f, 3f);
			joystickScaleLandscape = scale;
			InitJoystickScale();
			InitJoystickMovementRange();
		}
		
		public void SetJoystickSizePortrait(float scale)
		{
			scale = Mathf.Clamp(scale, 0.25f, 3f);
			joystickScalePortrait = scale;
			InitJoystickScale();
			InitJoystickMovementRange();
		}
		
		public void SetJoystickLandscapeAlignment(JoystickLandscapeAlignment alignment)
		{
			// Position follows alignment because the sign of each coordinate depends on the chosen
			// corner.
			joystickLandscapeAlignment = alignment;
			InitJoystickAlignment();
			InitJoystickPosition();
		}
		
		public void SetJoystickPortraitAlignment(JoystickPortraitAlignment alignment)
		{
			joystickPortraitAlignment = alignment;
			InitJoystickAlignment();
			InitJoystickPosition();
		}
		
		public void SetJoystickMovementRange(float range)
		{
			// Stored as the multiplier on the computed range and applied at once.
			range = Mathf.Clamp(range, 0.25f, 3f);
			adjustMovementRangeSlider = range;
			InitJoystickMovementRange();
		}
		
		public void SetJoystickDeadZone(float deadZone)
		{
			// Takes effect on the next UpdateInputValues call; the cached axis values are not
			// recomputed here.
			deadZone = Mathf.Clamp(deadZone, 0f, 1f);
			joystickDeadZone = deadZone;
		}
		
		public void SetJoystickBoundary(Boundary b)
		{
			boundary = b;
		}
		
		public void SetJoystickVisibilityMode(VisibilityMode vm)
		{
			// Hides only in Dynamic mode, and AlwaysVisible shows the joystick in either mode; the
			// other modes leave the current visibility until the next press or release.
			visibilityMode = vm;
			
			if(positionMode == PositionMode.Dynamic)
			{
				if(visibilityMode == VisibilityMode.NotVisible || visibilityMode == VisibilityMode.OnTouch)
				{
					HideJoystick();
				}
			}
			if(visibilityMode == VisibilityMode.AlwaysVisible)
			{
				ShowJoystick();
			}
		}
		
		public void SetJoystickPositionMode(PositionMode pm)
		{
			
			// The joystick returns to basePosition before the mode changes, so a Dynamic joystick
			// left elsewhere by a press goes back to its configured spot; the dynamic area is then
			// re-laid out, which in the editor also shows or hides it.
			startPosition = basePosition;
			
			joystickRectTransform.localPosition = basePosition;
			thumbstickRectTransform.localPosition = GetThumbstickOffsetVector();
			
			positionMode = pm;
			
			InitDynamicAreaAlignment();			
			InitDynamicAreaPosition();			
			InitDynamicTouchAreaSize();
		}
		
		public void SetJoystickDynamicAreaLandscapePostionX(float pos)
		{
			// Dynamic-area position setters clamp to 0..1 and rerun only the position step, which
			// does nothing outside Dynamic mode except hide the area in the editor.
			pos = Mathf.Clamp(pos, 0f, 1f);
			dynamicAreaXLandscapeSlider = pos;
			InitDynamicAreaPosition();
		}
		
		public void SetJoystickDynamicAreaLandscapePostionY(float pos)
		{
			pos = Mathf.Clamp(pos, 0f, 1f);
			dynamicAreaYLandscapeSlider = pos;
			InitDynamicAreaPosition();
		}
		
		public void SetJoystickDynamicAreaPortraitPostionX(float pos)
		{
			pos = Mathf.Clamp(pos, 0f, 1f);
			dynamicAreaXPortraitSlider = pos;
			InitDynamicAreaPosition();
		}
		
		public void SetJoystickDynamicAreaPortraitPostionY(float pos)
		{
			pos = Mathf.Clamp(pos, 0f, 1f);
			dynamicAreaYPortraitSlider = pos;
			InitDynamicAreaPosition();
		}
		
		public void SetJoystickDynamicAreaLandscapeWidth(float width)
		{
			// Size setters clamp to 0..1 and rerun only the size step for the current camera
			// orientation.
			width = Mathf.Clamp(width, 0f, 1f);
			dynamicAreaWidthLandscapeSlider = width;
			InitDynamicTouchAreaSize();
		}
		
		public void SetJoystickDynamicAreaLandscapeHeight(float height)
		{
			height = Mathf.Clamp(height, 0f, 1f);
			dynamicAreaHeightLandscapeSlider = height;
			InitDynamicTouchAreaSize();
		}
		
		public void SetJoystickDynamicAreaPortraitWidth(float width)
		{
			width = Mathf.Clamp(width, 0f, 1f);
			dynamicAreaWidthPortraitSlider = width;
			InitDynamicTouchAreaSize();
		}
		
		public void SetJoystickDynamicAreaPortraitHeight(float height)
		{
			height = Mathf.Clamp(height, 0f, 1f);
			dynamicAreaHeightPortraitSlider = height;
			InitDynamicTouchAreaSize();
		}
		
		
		public void SetJoystickSnapBackToStart(bool snapBack)
		{
			snapBackToStartPos = snapBack;
		}
		
		public void SetJoystickColor(Color c)
		{
			// Sets the colour directly; with the fade effect on, FadeEfx replaces it on any frame
			// where the image has not reached its fade target.
			joystickImage.color = c;
		}
		
		public void SetThumbstickColor(Color c)
		{
			thumbstickImage.color = c;
		}
		
		/// <summary>
		/// Stores the colours and time only; images are recoloured when FadeEfx or SetTint next
		/// runs.
		/// </summary>
		public void SetJoystickFadeEfx(Color joystickStartColor, Color joystickEndColor, Color thumbstickStartColor, Color thumbstickEndColor, float fadeTime)
		{
			joystickFadeStartTint = joystickStartColor;
			joystickFadeTint = joystickEndColor;
			
			thumbstickFadeStartTint = thumbstickStartColor;
			thumbstickFadeTint = thumbstickEndColor;
			
			fadeEfxTime = fadeTime;
		}
		
		public void SetJoystickFadeEfx(bool enable)
		{
			useFadeEfx = enable;
		}
		
		/// <summary>
		/// Factor and time are stored unclamped, and the movement range is not recomputed here, so
		/// the new factor reaches it only at the next InitJoystickMovementRange.
		/// </summary>
		public void SetJoystickScaleEFX(float scaleFactor, float scaleTime)
		{
			scaleUpEfxFactor = scaleFactor;
			scaleUpEfxTime = scaleTime;
		}
		
		public void SetJoystickScaleEfx(bool enable)
		{
			useScaleUpEfx = enable;
		}
		
		/// <summary>
		/// A non-null sprite goes straight onto the images while the arrowSprite field keeps its
		/// value.
		/// </summary>
		public void SetJoystickArrowsEfx(Sprite sprite, Color startColor, Color endColor, float fadeOutSpeed, bool flash, float flashSpeed)
		{
			
			if(sprite != null)
			{
				foreach(Image img in arrowEfxImages)
				{
					img.sprite = sprite;
				}
			}
			
			arrowStartTint = startColor;
			arrowTint = endColor;
			arrowFadeOutSpeed = fadeOutSpeed;
			arrowFlash = flash;
			arrowFlashSpeed = flashSpeed;
		}
		
		/// <summary>
		/// Only changes the flag; the effect object keeps its active state until ShowJoystick,
		/// HideJoystick or SetSprites changes it.
		/// </summary>
		public void SetJoystickArrowsEfx(bool enable)
		{
			useArrowEfx = enable;
		}
		
		
		public void SetJoystickDirectionIndicatorBEfx(Sprite sprite, Color startColor, Color endColor, float fadeOutSpeed, bool flash, float flashSpeed)
		{
			
			if(sprite != null)
			{
				foreach(Image img in directionIndicatorBEfxImages)
				{
					img.sprite = sprite;
				}
			}
			directionIndicatorBStartTint = startColor;
			directionIndicatorBTint = endColor;
			directionIndicatorBFadeOutSpeed = fadeOutSpeed;
			directionIndicatorBFlash = flash;
			directionIndicatorBFlashSpeed = flashSpeed;
			
			
			
		}
		
		public void SetJoystickDirectionIndicatorBEfx(bool enable)
		{
			useDirectionIndicatorBEfx = enable;
		}
		
		public void SetJoystickDirectionIndicatorCEfx(Sprite sprite, Color startColor, Color endColor, float fadeOutSpeed, bool flash, float flashSpeed)
		{
			if(sprite != null)
			{
				foreach(Image img in directionIndicatorCEfxImages)
				{
					img.sprite = sprite;
				}
			}
			directionIndicatorCStartTint = startColor;
			directionIndicatorCTint = endColor;
			directionIndicatorCFadeOutSpeed = fadeOutSpeed;
			directionIndicatorCFlash = flash;
			directionIndicatorCFlashSpeed = flashSpeed;
		}
		
		public void SetJoystickDirectionIndicatorCEfx(bool enable)
		{
			useDirectionIndicatorCEfx = enable;
		}
		
		/// <summary>
		/// A non-null sprite is set on the image directly; rotatorAOffset is not a parameter and
		/// keeps its value.
		/// </summary>
		public void SetJoystickRoatationAEfx(Sprite sprite, Color startColor, Color endColor, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed)
		{
			if(sprite != null)
			{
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
		
		public void SetJoystickRoatationAEfx(bool enable)
		{
			useRotationAEfx = enable;
		}
		
		public void SetJoystickRoatationBEfx(Sprite sprite, Color startColor, Color endColor, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed)
		{
			if(sprite != null)
			{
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
		
		public void SetJoystickRoatationBEfx(bool enable)
		{
			useRotationBEfx = enable;
		}
		public void SetJoystickRoatationCEfx(Sprite sprite, Color startColor, Color endColor, float speed, bool fadeOut, float fadeOutSpeed, bool flash, float flashSpeed)
		{
			if(sprite != null)
			{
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
		
		public void SetJoystickRoatationCEfx(bool enable)
		{
			useRotationCEfx = enable;
		}
		
		
		/// <summary>
		/// Colours go straight onto the shadow images, and the new offsets are applied through
		/// InitJoystickPosition, which also resets the joystick to its configured position.
		/// </summary>
		public void SetJoystickShadowEfx(Sprite joyShadowSprite, Color joyShadowColor, float joyShadowPosX, float joyShadowPosY, Sprite thumbShadowSprite, Color thumbShadowColor, float thumbShadowPosX, float thumbShadowPosY) 
		{
			if(joyShadowSprite != null)
			{
				joystickShadowImage.sprite = joyShadowSprite;
			}
			joystickShadowImage.color = joyShadowColor;
			joystickShadowPositionXSlider = joyShadowPosX;
			joystickShadowPositionYSlider = joyShadowPosY;
			if(thumbShadowSprite != null)
			{
				thumbstickShadowImage.sprite = thumbShadowSprite;
			}
			thumbstickShadowImage.color = thumbShadowColor;
			thumbstickShadowPositionXSlider = thumbShadowPosX;
			thumbstickShadowPositionYSlider = thumbShadowPosY;
			
			InitJoystickPosition();
		}
		
		public void SetJoystickShadowEfx(bool enable)
		{
			// Shadow objects are switched on or off only by ShowJoystick, HideJoystick or
			// SetSprites, not here.
			useShadows = enable;
		}
		
		
		#endregion
	}
}
