/*
 * Implements an on-screen UI button that detects presses itself and drives a set of timed visual
 * effects and events. On phones it polls touches; in the editor it polls the mouse; pointer
 * handlers can also call it. OnPointerDown and OnPointerUp switch buttonState and the fade and
 * scale flags, and raise the down and up events. Each frame, Update moves every enabled effect's
 * progress value toward its pressed or released end, blends colours, fills or scales from that
 * value, and fires the power-up, refresh, tap and hold events. InitButton handles layout: it picks
 * landscape or portrait from the camera's pixel size, adjusts the parent CanvasScaler, then sets
 * pivot, position, size and rotation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SyreRix {
/// <summary>
/// ExecuteInEditMode makes the lifecycle methods run in the editor as well, which is why
/// runtime-only work below is wrapped in Application.isPlaying checks.
/// </summary>
[ExecuteInEditMode]
public class PowerButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler {

	#region INSPECTOR

	public enum UseOrientation{Landscape,Portrait};

	/// <summary>
	/// The landscape alignment is used when referenceCamera's pixelWidth is greater than or equal
	/// to its pixelHeight, and the portrait one otherwise. The useOrientation field plays no part
	/// in that choice.
	/// </summary>
	public enum ButtonLandscapeAlignment{LeftBottom,RightBottom,LeftTop,RightTop};
	public enum ButtonPortraitAlignment{LeftBottom,RightBottom,LeftTop,RightTop};

	/// <summary>
	/// SetSprites maps these to Image.Origin360 values, so they only have an effect on images using
	/// a 360-degree radial fill.
	/// </summary>
	public enum PowerUpOrigin{Top,Right,Bottom,Left};
	public enum RefreshOrigin{Top,Right,Bottom,Left};

    /// <summary>
    /// Chooses whether CheckTapEvent counts a tap when the press starts (OnPointerDown) or when it
    /// ends (OnPointerUp).
    /// </summary>
    public enum TapCompleted{OnTouchBegan,OnTouchEnded};

	public enum ButtonState{PRESSED,RELEASED};

	/// <summary>
	/// Down and up events, auto-fire and hold timing all check only that this is not null. Its text
	/// is never compared.
	/// </summary>
	public string buttonName = "";

	public UseOrientation useOrientation;

	public bool showFirstOptions = false;
	public bool showSecondOptions = false;
	public bool showThirdOptions = false;
	public bool showFourthOptions = false;
	public bool showFifthOptions = false;


    /// <summary>
    /// While the button is held, Update re-raises the static up event and then the down event every
    /// autoFireDelay seconds. The UnityEvent fields are not invoked by auto-fire.
    /// </summary>
    public bool autoFire = false;
	public float autoFireDelay = 1f;

	/// <summary>
	/// Its pixel size decides landscape versus portrait in every layout method. OnEnable fills it
	/// with Camera.main when empty. If it is still null, the orientation-dependent layout steps do
	/// nothing.
	/// </summary>
	public Camera referenceCamera;

	public ButtonLandscapeAlignment buttonLandscapeAlignment;
	public ButtonPortraitAlignment buttonPortraitAlignment;
	/// <summary>
	/// Slider values are fractions of the reference resolution. InitButtonPosition recomputes the
	/// int position fields from them and overwrites them. For example, a refWidth of 1920 and a
	/// slider of 0.1 give 192.
	/// </summary>
	public float buttonPositionXLandscapeSlider;
	public float buttonPositionYLandscapeSlider;
	public int buttonPositionXLandscape = 0;
	public int buttonPositionYLandscape = 0;
	public float buttonPositionXPortraitSlider;
	public float buttonPositionYPortraitSlider;
	public int buttonPositionXPortrait = 0;
	public int buttonPositionYPortrait = 0;
	/// <summary>
	/// InitButtonRotation applies this only to the button, underlay and two overlay transforms. The
	/// power-up, refresh and shadow transforms are not rotated.
	/// </summary>
	public float buttonRotation = 0;
	/// <summary>
	/// The button's side length is 0.15 × scale × the reference dimension. With a landscape
	/// refWidth of 1920 and a scale of 1, that is 288 units.
	/// </summary>
	public float buttonScaleLandscape = 1f;
	public float buttonScalePortrait = 1f;
	/// <summary>
	/// The touch area's size is the button's size multiplied by this factor, so values above 1 make
	/// the hit area larger than the graphic.
	/// </summary>
	public float touchAreaScaleLandscape = 1f;
	public float touchAreaScalePortrait = 1f;
	/// <summary>
	/// InitButtonPosition multiplies these by 50 to get the shadow's offset. A slider of 0.1 shifts
	/// the shadow 5 units.
	/// </summary>
	public float buttonShadowPositionXSlider;
	public float buttonShadowPositionYSlider;
	public int buttonShadowPositionX = 0;
	public int buttonShadowPositionY = 0;
	public bool hideTouchAreaInEditor = false;

	/// <summary>
	/// buttonRectTransform is the container whose children ScaleUpEfx scales.
	/// touchAreaRectTransform is the rectangle used for every hit test.
	/// </summary>
	public RectTransform buttonRectTransform;
	public RectTransform touchAreaRectTransform;
	public RectTransform buttonButtonRectTransform;
	public RectTransform buttonUnderlayRectTransform;
	public RectTransform buttonOverlayARectTransform;
	public RectTransform buttonOverlayBRectTransform;
	public RectTransform buttonPowerUpRectTransform;
	public RectTransform buttonRefreshRectTransform;
	public RectTransform buttonShadowRectTransform;

	public Image buttonImage;
	public Image buttonUnderlayImage;
	public Image buttonOverlayAImage;
	public Image buttonOverlayBImage;
	public Image buttonPowerUpImage;
	public Image buttonRefreshImage;
	/// <summary>
	/// RefreshEfx drives this image's fillAmount and colour, while buttonRefreshImage only has its
	/// colour blended.
	/// </summary>
	public Image buttonRefreshFillImage;
	public Image buttonShadowImage;

	public Sprite buttonSprite;
	public Sprite buttonHoverSprite;
	public Sprite buttonUnderlaySprite;
	public Sprite buttonOverlayASprite;
	public Sprite buttonOverlayBSprite;
	public Sprite buttonPowerUpSprite;
	public Sprite buttonRefreshSprite;
	public Sprite buttonShadowSprite;

	public Color buttonTint = Color.white;
	public Color buttonHoverTint = Color.white;

	/// <summary>
	/// When useFadeEfx is on, FadeEfx owns buttonImage.color and blends between these two. The
	/// hover tint is then not applied on press.
	/// </summary>
	public Color fadeStartTint;
	public Color fadeTint;
	public Color buttonShadowTint = Color.white;

	public Color underlayStartTint = Color.clear;
	public Color underlayTint = Color.white;

	public Color powerUpStartTint = Color.clear;
	public Color powerUpTint = Color.white;

	public Color overlayAStartTint = Color.clear;
	public Color overlayATint = Color.white;

	public Color overlayBStartTint = Color.clear;
	public Color overlayBTint = Color.white;

	public Color refreshStartTint = Color.white;
	public Color refreshTint = Color.white;

	public Color refreshFillStartTint = Color.white;
	public Color refreshFillTint = Color.white;
	

	/// <summary>
	/// Each flag makes Update run the matching effect method. SetSprites activates the matching
	/// child objects, but only outside play mode.
	/// </summary>
	public bool useFadeEfx = false;
	public bool useScaleUpEfx = false;
	public bool useUnderlayEfx = false;
	public bool useOverlayAEfx = false;
	public bool useOverlayBEfx = false;
	public bool usePowerUpEfx = false;
	public bool powerUpFlashAtEnd = false;
	public bool useRefreshEfx = false;
	public bool useShadowEfx = false;

	/// <summary>
	/// These are durations in seconds. Each frame a normalized progress value moves by deltaTime
	/// divided by the duration.
	/// </summary>
	public float fadeEfxTime;
	public float scaleUpEfxFactor;
	public float scaleUpEfxTime;
	public float underlayFadeInTime;
	public float underlayFadeOutTime;
	public float overlayAFadeInTime;
	public float overlayAFadeOutTime;
	public float overlayBFadeInTime;
	public float overlayBFadeOutTime;
	/// <summary>
	/// powerUp starts at minus this value, so the fill stays empty for this many seconds of holding
	/// before it begins to grow.
	/// </summary>
	public float powerUpDelay;
	public float powerUpTime;
	/// <summary>
	/// Below 25, releasing early drains powerUp at powerUpTime × this rate per second. With a time
	/// of 2 and a speed of 2, that is 4 per second, so a full charge empties in 0.5 s. A value of
	/// 25 or more resets the charge at once.
	/// </summary>
	public float powerUpCancelSpeed;
	public float powerUpFlashSpeed;
	public float refreshTime;
	public PowerUpOrigin powerUpOrigin;
	public RefreshOrigin refreshOrigin;

	/// <summary>
	/// When on, Update sets axisValue to 1 (or -1 if negativeAxis) while pressed. After release it
	/// returns axisValue to 0, but only if the value has the sign this button writes.
	/// </summary>
	public bool buttonToAxis = false;
	public string axisName = "";
	public float axisValue;
	public bool negativeAxis = false;

    /// <summary>
    /// tapCount counts presses that each arrive within timeToTap of the previous one. Update counts
    /// tapTimer down and clears the count when it runs out.
    /// </summary>
    public bool useTapEvents = false;
    public TapCompleted tapCompleted;
    private int tapCount;
    private float tapTimer;
    public int targetTapCount = 2;
    public float timeToTap = 0.5f;

    /// <summary>
    /// holdTimer grows while the button is pressed and is reset by Update while it is released.
    /// OnPointerUp compares it with holdTime before the reset happens.
    /// </summary>
    public bool useHoldAndReleaseEvents = false;
    private float holdTimer = 0;
	public float holdTime = 2f;

	#endregion

	#region EVENTS

	/// <summary>
	/// Each event exists in two forms. One is a static C# event shared by all instances, with the
	/// sender passed in. The other is a per-instance UnityEvent, which is invoked only when it has
	/// persistent (inspector-assigned) listeners, because GetPersistentEventCount does not count
	/// listeners added at runtime.
	/// </summary>
	public delegate void OnPowerButtonDownAction(GameObject sender);
	public static event OnPowerButtonDownAction OnPowerButtonDown;

	[SerializeField]
	public PowerButtonDownEvent onPowerButtonDown;


	public delegate void OnPowerButtonUpAction(GameObject sender);
	public static event OnPowerButtonUpAction OnPowerButtonUp;

	[SerializeField]
	public PowerButtonUpEvent onPowerButtonUp;


	public delegate void OnTapAction(GameObject sender);
	public static event OnTapAction OnTap;

	[SerializeField]
	public TapEvent onTap;


	public delegate void OnHoldAndReleaseAction(GameObject sender);
	public static event OnHoldAndReleaseAction OnHoldAndRelease;

	[SerializeField]
	public HoldAndReleaseEvent onHoldAndRelease;

	
	public delegate void OnPowerUpAction(GameObject sender);
	public static event OnPowerUpAction OnPowerUp;

	[SerializeField]
	public PowerUpEvent onPowerUp;


	public delegate void OnRefreshedAction(GameObject sender);
	public static event OnRefreshedAction OnRefreshed;

	[SerializeField]
	public RefreshedEvent onRefreshed;

	#endregion

	#region CLASS DATA

	/// <summary>
	/// This is the component's own RectTransform. InitButtonAlignment gives it the same corner
	/// pivot as buttonRectTransform.
	/// </summary>
	private RectTransform tr;

	/// <summary>
	/// A single reused PointerEventData carries synthesized touch and mouse positions into
	/// OnPointerDown and OnPointerUp. It is created only in play-mode Awake, and Update's polling
	/// depends on it.
	/// </summary>
	private PointerEventData touchData;

	/// <summary>
	/// These are direction flags. When true, FadeEfx and ScaleUpEfx move toward the pressed look;
	/// when false, back toward the rest look.
	/// </summary>
	private bool startFadeEfx;
	private bool startScaleUpEfx;

	/// <summary>
	/// fade, scale, underlay, overlayA and overlayB are progress values from 0 to 1. powerUp runs
	/// in seconds from -powerUpDelay to powerUpTime, and refresh runs in seconds from 0 to
	/// refreshTime.
	/// </summary>
	private float fade;
	private float scale;
	private float underlay;
	private float overlayA;
	private float overlayB;
	private float powerUp;
	private float refresh;
	/// <summary>
	/// While this is true, both OnPointerDown and OnPointerUp ignore input, so the button is locked
	/// until RefreshEfx finishes the cooldown.
	/// </summary>
	private bool isRefreshing;
	private bool startAutoFire;
	private float autoFireTimer;

	/// <summary>
	/// refWidth and refHeight cache the scaler's reference resolution after InitCanvasScaler has
	/// possibly swapped it. Position and size are computed from these cached values.
	/// </summary>
	private CanvasScaler canvasScaler;
	private float refWidth;
	private float refHeight;

	public ButtonState buttonState;

	#endregion

	#region PUBLIC

	/// <summary>
	/// Caches components in both editor and play mode. The base call and the creation of touchData
	/// happen only while playing.
	/// </summary>
	protected override void Awake () {

		if(tr == null) {

			tr = GetComponent<RectTransform>();

		}

		if(canvasScaler == null && transform.parent != null){
		
			canvasScaler = transform.parent.GetComponent<CanvasScaler>();

		}

		if(Application.isPlaying) {
			
			base.Awake();

			if(touchData == null) {
				
				touchData = new PointerEventData(EventSystem.current);
				
			}

		}

	}

	/// <summary>
	/// Reads the reference resolution first, then lets InitCanvasScaler swap it for the current
	/// orientation. OnRectTransformDimensionsChange then runs the full InitButton layout pass.
	/// </summary>
	protected override void Start () {
		
		base.Start();

		if(tr == null) {
			
			tr = GetComponent<RectTransform>();
			
		}

		if(canvasScaler == null && transform.parent != null){
			
			canvasScaler = transform.parent.GetComponent<CanvasScaler>();
			
		}

		if(canvasScaler != null) {

			refWidth = canvasScaler.referenceResolution.x;
			refHeight = canvasScaler.referenceResolution.y;

		}
		
		InitCanvasScaler();
		OnRectTransformDimensionsChange();
	}

	/// <summary>
	/// Resets press, power-up and auto-fire state on every enable. Effect progress, isRefreshing,
	/// and the tap and hold timers keep their values across a disable and enable.
	/// </summary>
	protected override void OnEnable () {

		base.OnEnable();

		if(tr == null) {
			
			tr = GetComponent<RectTransform>();
			
		}

		if(canvasScaler == null && transform.parent != null){
			
			canvasScaler = transform.parent.GetComponent<CanvasScaler>();
			
		}

		if(referenceCamera == null) {

			referenceCamera = Camera.main;

		}

		if(Application.isPlaying) {
			
			// The touch area object is hidden during play, but its RectTransform is still used for
			// the hit tests in Update and OnPointerDown.
			touchAreaRectTransform.gameObject.SetActive(false);
			
			if(useRefreshEfx) {
				
				buttonRefreshImage.enabled = false;
				
			}
			
		}

		powerUp = -powerUpDelay;
		buttonState = ButtonState.RELEASED;
		startAutoFire = false;
		autoFireTimer = 0f;
		
	}

	protected override void OnDisable () {
	
		base.OnDisable();

	}

	/// <summary>
	/// Only the phone platforms listed poll Input.touches here. In the editor the mouse branch at
	/// the end stands in for touch.
	/// </summary>
	private void Update () {

		if(Application.isPlaying) {

			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WSAPlayerARM) {
	
				// While released, the first touch that begins inside the touch area presses the
				// button, and its fingerId is stored so that only that finger can release it.
				if(buttonState == ButtonState.RELEASED && Input.touchCount > 0) {
					
					foreach(Touch touch in Input.touches) {
						
						if(touch.phase == TouchPhase.Began && RectTransformUtility.RectangleContainsScreenPoint(touchAreaRectTransform, touch.position,null)) {
							
							touchData.position = touch.position;
                            touchData.pointerId = touch.fingerId;
							
							OnPointerDown(touchData);
							
							break;
							
						}
						
					}
					
				}
							
				// While pressed, an ended or cancelled touch releases the button only if it has
				// the stored fingerId, so other fingers lifting do not release it.
				if(buttonState == ButtonState.PRESSED && Input.touchCount > 0) {

					foreach(Touch touch in Input.touches) {
						
						if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {

                            if (touch.fingerId == touchData.pointerId) {

                                touchData.position = Input.touches[0].position;

                                OnPointerUp(touchData);

                                break;

                            }
						
						}
						
					}
					
				}
				
			}
						
			// Example: with autoFireDelay 0.5 at 60 fps, the up and down pair fires about every 30
			// frames while held. The timer restarts after each pair.
			if(startAutoFire) {
				
				autoFireTimer += Time.deltaTime;
				
				if(autoFireTimer >= autoFireDelay) {

                    if(OnPowerButtonUp != null) {

                        OnPowerButtonUp(gameObject);

                    }

                    if(OnPowerButtonDown != null) {

                        OnPowerButtonDown(gameObject);

                    }

                    autoFireTimer = 0f;

				}
				
			}

			// Effects run in a fixed order once per frame, each reading buttonState or its own
			// flag. None of them depends on another.
			if(useFadeEfx) {

				FadeEfx();

			}

			if(useScaleUpEfx) {

				ScaleUpEfx();

			}

			if(useUnderlayEfx) {

				UnderlayEfx();

			}

			if(useOverlayAEfx) {

				OverlayAEfx();

			}

			if(useOverlayBEfx) {

				OverlayBEfx();

			}

			if(usePowerUpEfx) {

				PowerUpEfx();

			}

			if(useRefreshEfx) {

				RefreshEfx();

			}

			// Example: with timeToTap 0.5 and targetTapCount 2, the second press must come within
			// 0.5 s of the first, or the count drops back to 0.
			if(useTapEvents && tapCount > 0) {

				tapTimer -= Time.deltaTime;

				if(tapTimer <= 0f) {

					tapCount = 0;
					tapTimer = 0f;

				}

			}

			// Pressing sets the axis every frame. Releasing clears it only when the stored value
			// has this button's own sign.
			if(buttonToAxis) {

				if(buttonState == ButtonState.PRESSED) {

					axisValue = 1f;

					if(negativeAxis) {

						axisValue = -1f;

					}

				}

				if(buttonState == ButtonState.RELEASED && !negativeAxis && axisValue > 0) {

					axisValue = 0f;

				}

				if(buttonState == ButtonState.RELEASED && negativeAxis && axisValue < 0) {

					axisValue = 0f;

				}

			}

			if(useHoldAndReleaseEvents) {

				if(buttonName != null && buttonState == ButtonState.PRESSED) {

					holdTimer += Time.deltaTime;

				}
				else if(buttonName != null && buttonState == ButtonState.RELEASED) {

					holdTimer = 0f;

				}

			}

			// In the editor, left mouse button 0 acts as a single finger. Release is checked
			// before press, so a press and release in the same frame end up pressed.
			if(Application.isEditor) {
				
				if(Input.GetMouseButtonUp(0) && buttonState == ButtonState.PRESSED) {
					
					touchData.position = Input.mousePosition;
					
					OnPointerUp(touchData);

				}
				
				if(Input.GetMouseButtonDown(0) && buttonState == ButtonState.RELEASED) {

					if(RectTransformUtility.RectangleContainsScreenPoint(touchAreaRectTransform, Input.mousePosition,null)) {
						
						touchData.position = Input.mousePosition;
						
						OnPointerDown(touchData);

					}
					
				}
				
			}

		}

	}

	/// <summary>
	/// Hit-tests the position again, so presses outside the touch area and presses during a refresh
	/// do nothing. buttonState becomes PRESSED only after the down events fire, so down listeners
	/// still read RELEASED from GetButtonState.
	/// </summary>
	public void OnPointerDown (PointerEventData data) {

		if(RectTransformUtility.RectangleContainsScreenPoint(touchAreaRectTransform, data.position,null) && !isRefreshing) {
			
			// The hover tint is used only when no fade effect is running, because FadeEfx would
			// overwrite the colour on the next frame.
			if(buttonHoverSprite != null) {

				buttonImage.sprite = buttonHoverSprite;
				
				if(!useFadeEfx) {
					
					buttonImage.color = buttonHoverTint;
					
				}
				
			}
			
			if(useFadeEfx) {
				
				startFadeEfx = true;
				
			}

			if(useScaleUpEfx) {

				startScaleUpEfx = true;

			}

            if(useTapEvents && tapCompleted == TapCompleted.OnTouchBegan) {

                CheckTapEvent();

            }

            if(buttonName != null) {

                if(OnPowerButtonDown != null) {

					OnPowerButtonDown(gameObject);

                }

                if(onPowerButtonDown.GetPersistentEventCount() > 0) {

                    onPowerButtonDown.Invoke();

                }

            }
						
			buttonState = ButtonState.PRESSED;
			
			if(buttonName != null && autoFire) {
				
				startAutoFire = true;
				
			}
			
		}
		
	}

	/// <summary>
	/// Only acts on a button that is currently pressed. The up listeners run before buttonState
	/// changes, so they still read PRESSED.
	/// </summary>
	public void OnPointerUp (PointerEventData data) {
		
		if(buttonState == ButtonState.PRESSED && !isRefreshing) {
			
			if(buttonHoverSprite != null) {
				
				buttonImage.sprite = buttonSprite;
				
				if(!useFadeEfx) {
					
					buttonImage.color = buttonTint;
					
				}
				
			}
			
			if(useFadeEfx) {
				
				startFadeEfx = false;
				
			}
			
			if(useScaleUpEfx) {

				startScaleUpEfx = false;

			}
			
			if(useTapEvents && tapCompleted == TapCompleted.OnTouchEnded) {
				
				CheckTapEvent();
				
			}
			
			// holdTimer still holds the full press time here, because Update resets it only once
			// the state is RELEASED.
			if(useHoldAndReleaseEvents) {

				if(holdTimer >= holdTime) {

					if(OnHoldAndRelease != null) {

						OnHoldAndRelease(gameObject);

					}

					if(onHoldAndRelease.GetPersistentEventCount() > 0) {

						onHoldAndRelease.Invoke();

					}

				}

			}
			
			if(buttonName != null) {
				
				if(OnPowerButtonUp != null) {

					OnPowerButtonUp(gameObject);

				}

                if(onPowerButtonUp.GetPersistentEventCount() > 0) {

                    onPowerButtonUp.Invoke();

                }

			}
			
			buttonState = ButtonState.RELEASED;
			
			if(buttonName != null && autoFire) {
				
				startAutoFire = false;
				autoFireTimer = 0f;
				
			}

			// Starts the cooldown after release. The power-up event is not fired here; PowerUpEfx
			// fires it on the next Update once it sees the released state.
			if(useRefreshEfx && !isRefreshing) {

				isRefreshing = true;
				
			}
			
		}

	}

	/// <summary>
	/// Stops moving once the image colour equals the target tint. Example: with fadeEfxTime 0.2 at
	/// 60 fps, fade rises about 0.083 per frame and finishes in 12 frames.
	/// </summary>
	private void FadeEfx () {
		
		if(startFadeEfx && buttonImage.color != fadeTint) {
			
			fade += Time.deltaTime/fadeEfxTime;
			fade = Mathf.Clamp(fade, 0f, 1f);
			buttonImage.color = Color.Lerp(fadeStartTint, fadeTint, fade);

		}
		else if(!startFadeEfx && buttonImage.color != fadeStartTint) {
			
			fade -= Time.deltaTime/fadeEfxTime;
			fade = Mathf.Clamp(fade, 0f, 1f);
			buttonImage.color = Color.Lerp(fadeStartTint, fadeTint, fade);
			
		}
		
	}
	
	/// <summary>
	/// Progress is judged from buttonShadowRectTransform's x scale, which this loop changes only if
	/// the shadow is a direct child of buttonRectTransform. Example: with a factor of 1.2 and
	/// progress 0.5, each child is scaled to 1.1.
	/// </summary>
	private void ScaleUpEfx () {

		if(startScaleUpEfx && buttonShadowRectTransform.localScale.x != scaleUpEfxFactor) {

			scale += Time.deltaTime/scaleUpEfxTime;
			scale = Mathf.Clamp(scale, 0f, 1f);

			foreach(Transform child in buttonRectTransform) {
				
				child.localScale = new Vector3(1f + (scaleUpEfxFactor - 1f) * scale, 1f + (scaleUpEfxFactor - 1f) * scale, 1f);
				
			}

		}
		else if(!startScaleUpEfx && buttonShadowRectTransform.localScale.x != 1f) {
			
			scale -= Time.deltaTime/scaleUpEfxTime;
			scale = Mathf.Clamp(scale, 0f, 1f);

			foreach(Transform child in buttonRectTransform) {
				
				child.localScale = new Vector3(1f + (scaleUpEfxFactor - 1f) * scale, 1f + (scaleUpEfxFactor - 1f) * scale, 1f);
				
			}
			
		}
		
	}

	/// <summary>
	/// Uses buttonState rather than a flag, with separate in and out durations. The fade can
	/// therefore reverse partway if the press ends early.
	/// </summary>
	private void UnderlayEfx () {

		if(buttonState == ButtonState.PRESSED && buttonUnderlayImage.color != underlayTint) {

			underlay += Time.deltaTime/underlayFadeInTime;
			underlay = Mathf.Clamp(underlay, 0f, 1f);
			buttonUnderlayImage.color = Color.Lerp(underlayStartTint, underlayTint, underlay);
		
		}
		else if(buttonState == ButtonState.RELEASED && buttonUnderlayImage.color != underlayStartTint) {
			
			underlay -= Time.deltaTime/underlayFadeOutTime;
			underlay = Mathf.Clamp(underlay, 0f, 1f);
			buttonUnderlayImage.color = Color.Lerp(underlayStartTint, underlayTint, underlay);
			
		}

	}
	
	/// <summary>
	/// Same pattern as UnderlayEfx, applied to overlay A with its own tints and durations.
	/// </summary>
	private void OverlayAEfx () {
		
		if(buttonState == ButtonState.PRESSED && buttonOverlayAImage.color != overlayATint) {
			
			overlayA += Time.deltaTime/overlayAFadeInTime;
			overlayA = Mathf.Clamp(overlayA, 0f, 1f);
			buttonOverlayAImage.color = Color.Lerp(overlayAStartTint, overlayATint, overlayA);
			
		}
		else if(buttonState == ButtonState.RELEASED && buttonOverlayAImage.color != overlayAStartTint) {
			
			overlayA -= Time.deltaTime/overlayAFadeOutTime;
			overlayA = Mathf.Clamp(overlayA, 0f, 1f);
			buttonOverlayAImage.color = Color.Lerp(overlayAStartTint, overlayATint, overlayA);
			
		}
		
	}
	
	/// <summary>
	/// Same pattern as UnderlayEfx, applied to overlay B.
	/// </summary>
	private void OverlayBEfx () {
		
		if(buttonState == ButtonState.PRESSED && buttonOverlayBImage.color != overlayBTint) {
			
			overlayB += Time.deltaTime/overlayBFadeInTime;
			overlayB = Mathf.Clamp(overlayB, 0f, 1f);
			buttonOverlayBImage.color = Color.Lerp(overlayBStartTint, overlayBTint, overlayB);
			
		}
		else if(buttonState == ButtonState.RELEASED && buttonOverlayBImage.color != overlayBStartTint) {
			
			overlayB -= Time.deltaTime/overlayBFadeOutTime;
			overlayB = Mathf.Clamp(overlayB, 0f, 1f);
			buttonOverlayBImage.color = Color.Lerp(overlayBStartTint, overlayBTint, overlayB);
			
		}
		
	}

	/// <summary>
	/// Example with delay 0.5 and time 1. Holding moves powerUp from -0.5 to 1 over 1.5 s, and the
	/// negative first half shows no fill. At full charge the bar flashes if enabled. Releasing at
	/// full resets the bar and fires the power-up event. Releasing earlier drains the bar. The
	/// equality tests work because Clamp returns powerUpTime exactly at the top.
	/// </summary>
	private void PowerUpEfx () {
		
		if(buttonState == ButtonState.PRESSED && powerUp < powerUpTime) {
			
			powerUp += Time.deltaTime;
			powerUp = Mathf.Clamp(powerUp, -powerUpDelay, powerUpTime);
			
			buttonPowerUpImage.fillAmount = powerUp/powerUpTime;
			buttonPowerUpImage.color = Color.Lerp(powerUpStartTint, powerUpTint, buttonPowerUpImage.fillAmount);
			
		}
		else if(buttonState == ButtonState.RELEASED && powerUp > -powerUpDelay && powerUp < powerUpTime) {
			
			if(powerUpCancelSpeed < 25f){

				powerUp -= Time.deltaTime * (powerUpTime * powerUpCancelSpeed);
				powerUp = Mathf.Clamp(powerUp, -powerUpDelay, powerUpTime);

			}
			else{
				
				powerUp = -powerUpDelay;

			}

			
			buttonPowerUpImage.fillAmount = powerUp/powerUpTime;
			buttonPowerUpImage.color = Color.Lerp(powerUpStartTint, powerUpTint, buttonPowerUpImage.fillAmount);
			
		}

		else if(buttonState == ButtonState.PRESSED && powerUp == powerUpTime && powerUpFlashAtEnd){

			buttonPowerUpImage.color = Color.Lerp(powerUpStartTint, powerUpTint, Mathf.PingPong(Time.time * powerUpFlashSpeed, 1f));

		}
		else if(buttonState == ButtonState.RELEASED && powerUp == powerUpTime){

			powerUp = -powerUpDelay;
			buttonPowerUpImage.color = powerUpStartTint;
			buttonPowerUpImage.fillAmount = 0f;

            FirePowerUpEvent();

		}
		
	}
	
	/// <summary>
	/// Counts refresh up in seconds while isRefreshing is set. When it reaches refreshTime, it
	/// hides both images, resets the count, clears the lock and fires the refreshed event.
	/// </summary>
	private void RefreshEfx (){
		
		if(isRefreshing) {

			if(!buttonRefreshImage.enabled) {

				buttonRefreshImage.enabled = true;

			}

			if(!buttonRefreshFillImage.enabled) {

				buttonRefreshFillImage.enabled = true;

			}

			refresh += Time.deltaTime;

			refresh = Mathf.Clamp(refresh, 0f, refreshTime);

			buttonRefreshFillImage.fillAmount = refresh/refreshTime;
			buttonRefreshFillImage.color = Color.Lerp(refreshFillStartTint, refreshFillTint, buttonRefreshFillImage.fillAmount);

			buttonRefreshImage.color = Color.Lerp(refreshStartTint, refreshTint, buttonRefreshFillImage.fillAmount);

			if(refresh == refreshTime) {

				buttonRefreshImage.enabled = false;
				buttonRefreshFillImage.enabled = false;

				refresh = 0;

				isRefreshing = false;

				FireRefreshedEvent();

			}

		}

	}

    /// <summary>
    /// Both branches record the tap and restart the window. A targetTapCount of 1 or less fires on
    /// every single tap. Example: with a target of 3, the third quick tap fires and clears the
    /// count.
    /// </summary>
    private void CheckTapEvent () {

        if(tapCount == 0) {

            tapTimer = timeToTap;
            tapCount++;

            if(tapCount >= targetTapCount) {

                tapCount = 0;
                tapTimer = 0f;

                FireTapEvent();

            }

        }
        else if(tapCount > 0) {

            tapCount++;

            tapTimer = timeToTap;

            if(tapCount >= targetTapCount) {

                tapCount = 0;
                tapTimer = 0f;

                FireTapEvent();

            }

        }

    }

	/// <summary>
	/// Fires the static event first, then the UnityEvent only if it has persistent listeners.
	/// FirePowerUpEvent and FireRefreshedEvent below follow the same pattern.
	/// </summary>
	private void FireTapEvent () {

        if(OnTap != null) {

            OnTap(gameObject);

        }

        if(onTap.GetPersistentEventCount() > 0) {

            onTap.Invoke();

        }

	}

	private void FirePowerUpEvent () {

        if(OnPowerUp != null) {

            OnPowerUp(gameObject);

        }

        if(onPowerUp.GetPersistentEventCount() > 0) {

            onPowerUp.Invoke();

        }

	}

	private void FireRefreshedEvent () {

        if(OnRefreshed != null) {

            OnRefreshed(gameObject);

        }

        if(onRefreshed.GetPersistentEventCount() > 0) {

            onRefreshed.Invoke();

        }

	}

	/// <summary>
	/// The canvas scaler runs first so that refWidth and refHeight are current before position and
	/// size are computed. Sprites and tints are assigned only in edit mode, so the runtime colours
	/// are left to the effects.
	/// </summary>
	public void InitButton () {

		InitCanvasScaler();
		InitButtonAlignment();
		InitButtonPosition();
		InitButtonScale();
		InitButtonRotation();

		if(!Application.isPlaying) {

			SetSprites();
			SetTint();

		}

	}

	/// <summary>
	/// Swaps the reference resolution so that its long side follows the camera: a 1080×1920
	/// reference under a landscape camera becomes 1920×1080. Both orientations set
	/// matchWidthOrHeight to 0, which matches on width.
	/// </summary>
	private void InitCanvasScaler () {

		if(canvasScaler != null) {
			
			float tmpRefW = canvasScaler.referenceResolution.x;
			float tmpRefH = canvasScaler.referenceResolution.y;

			if(referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight){

				if(tmpRefW < tmpRefH){
					
					canvasScaler.referenceResolution = new Vector2(tmpRefH, tmpRefW);
					
				}
				
				canvasScaler.matchWidthOrHeight = 0;

			}
			else if(referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth){
				
				if(tmpRefW > tmpRefH){
					
					canvasScaler.referenceResolution = new Vector2(tmpRefH, tmpRefW);
					
				}
				
				canvasScaler.matchWidthOrHeight = 0;

			}
			
			refWidth = canvasScaler.referenceResolution.x;
			refHeight = canvasScaler.referenceResolution.y;
			
		}

	}

	/// <summary>
	/// Puts the pivot of both this transform and the button container at the chosen corner. A
	/// square camera counts as landscape.
	/// </summary>
	private void InitButtonAlignment () {

		if(referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight) {

			if(buttonLandscapeAlignment == ButtonLandscapeAlignment.LeftBottom) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(0f, 0f);
					
				}

				buttonRectTransform.pivot = new Vector2(0f, 0f);

			}
			else if(buttonLandscapeAlignment == ButtonLandscapeAlignment.RightBottom) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(1f, 0f);
					
				}
				
				buttonRectTransform.pivot = new Vector2(1f, 0f);

			}
			else if(buttonLandscapeAlignment == ButtonLandscapeAlignment.LeftTop) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(0f, 1f);
					
				}
				
				buttonRectTransform.pivot = new Vector2(0f, 1f);

			}
			else if(buttonLandscapeAlignment == ButtonLandscapeAlignment.RightTop) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(1f, 1f);
					
				}
				
				buttonRectTransform.pivot = new Vector2(1f, 1f);

			}

		}
		else if(referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth) {

			if(buttonPortraitAlignment == ButtonPortraitAlignment.LeftBottom) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(0f, 0f);
					
				}

				buttonRectTransform.pivot = new Vector2(0f, 0f);

			}
			else if(buttonPortraitAlignment == ButtonPortraitAlignment.RightBottom) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(1f, 0f);
					
				}

				buttonRectTransform.pivot = new Vector2(1f, 0f);

			}
			else if(buttonPortraitAlignment == ButtonPortraitAlignment.LeftTop) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(0f, 1f);
					
				}

				buttonRectTransform.pivot = new Vector2(0f, 1f);

			}
			else if(buttonPortraitAlignment == ButtonPortraitAlignment.RightTop) {
				
				if(tr != null) {
					
					tr.pivot = new Vector2(1f, 1f);
					
				}

				buttonRectTransform.pivot = new Vector2(1f, 1f);

			}

		}
	
	}

	/// <summary>
	/// Right and top alignments negate the offset so that it points inward from that corner.
	/// Example: with refWidth 1920, slider 0.05 and RightBottom, x becomes -96. The shadow offset
	/// is applied even when no camera is set.
	/// </summary>
	private void InitButtonPosition () {

		if(referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight) {

			buttonPositionXLandscape = (int)(refWidth * buttonPositionXLandscapeSlider);
			buttonPositionYLandscape = (int)(refHeight * buttonPositionYLandscapeSlider);

			if(buttonLandscapeAlignment == ButtonLandscapeAlignment.LeftTop || buttonLandscapeAlignment == ButtonLandscapeAlignment.RightTop) {
				
				buttonPositionYLandscape = -(int)(refHeight * buttonPositionYLandscapeSlider);
				
			}
			
			if(buttonLandscapeAlignment == ButtonLandscapeAlignment.RightBottom || buttonLandscapeAlignment == ButtonLandscapeAlignment.RightTop) {
				
				buttonPositionXLandscape = -(int)(refWidth * buttonPositionXLandscapeSlider);
				
			}

		    buttonRectTransform.localPosition = new Vector2(buttonPositionXLandscape, buttonPositionYLandscape);

		}
		else if(referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth) {

			buttonPositionXPortrait = (int)(refWidth * buttonPositionXPortraitSlider);
			buttonPositionYPortrait = (int)(refHeight * buttonPositionYPortraitSlider);
			
			if(buttonPortraitAlignment == ButtonPortraitAlignment.LeftTop || buttonPortraitAlignment == ButtonPortraitAlignment.RightTop) {
				
				buttonPositionYPortrait = -(int)(refHeight * buttonPositionYPortraitSlider);
				
			}
			
			if(buttonPortraitAlignment == ButtonPortraitAlignment.RightBottom || buttonPortraitAlignment == ButtonPortraitAlignment.RightTop) {
				
				buttonPositionXPortrait = -(int)(refWidth * buttonPositionXPortraitSlider);
				
			}

		    buttonRectTransform.localPosition = new Vector2(buttonPositionXPortrait, buttonPositionYPortrait);

		}
		
		// offsetMin and offsetMax receive the same vector, which shifts the shadow without
		// changing its size.
		buttonShadowRectTransform.offsetMin = new Vector2(buttonShadowPositionXSlider * 50, buttonShadowPositionYSlider * 50);
		buttonShadowRectTransform.offsetMax = new Vector2(buttonShadowPositionXSlider * 50, buttonShadowPositionYSlider * 50);
		
	}
	
	/// <summary>
	/// After InitCanvasScaler, refWidth is the long side in landscape and refHeight is the long
	/// side in portrait. Both branches therefore size the button from the long side, and it keeps
	/// the same size when the device rotates.
	/// </summary>
	private void InitButtonScale () {

		if(referenceCamera != null && referenceCamera.pixelWidth >= referenceCamera.pixelHeight) {

			float tmpW = 0.15f * buttonScaleLandscape * refWidth;

			buttonRectTransform.sizeDelta = new Vector2((int)tmpW, (int)tmpW);

			touchAreaRectTransform.sizeDelta = buttonRectTransform.sizeDelta * touchAreaScaleLandscape;

		}
		else if(referenceCamera != null && referenceCamera.pixelHeight > referenceCamera.pixelWidth) {

			float tmpH = 0.15f * buttonScalePortrait * refHeight;

			buttonRectTransform.sizeDelta = new Vector2((int)tmpH, (int)tmpH);
			
			touchAreaRectTransform.sizeDelta = buttonRectTransform.sizeDelta * touchAreaScalePortrait;

		}
		
	}

	/// <summary>
	/// Only the four artwork transforms are rotated, so the fill images keep their fill origin
	/// unrotated.
	/// </summary>
	private void InitButtonRotation () {
		
		buttonButtonRectTransform.localRotation = Quaternion.Euler(0f, 0f, buttonRotation);
		buttonUnderlayRectTransform.localRotation = Quaternion.Euler(0f, 0f, buttonRotation);
		buttonOverlayARectTransform.localRotation = Quaternion.Euler(0f, 0f, buttonRotation);
		buttonOverlayBRectTransform.localRotation = Quaternion.Euler(0f, 0f, buttonRotation);
		
	}

	/// <summary>
	/// Null sprite fields leave the current image sprite unchanged. The child objects of effects
	/// are switched on or off here, which happens only through InitButton in edit mode.
	/// </summary>
	private void SetSprites () {

		if(buttonSprite != null) {
			
			buttonImage.sprite = buttonSprite;
			
		}
		
		if(buttonShadowSprite != null) {
			
			buttonShadowImage.sprite = buttonShadowSprite;
			
		}
		
		if(buttonUnderlaySprite != null) {
			
			buttonUnderlayImage.sprite = buttonUnderlaySprite;
			
		}
		
		if(buttonOverlayASprite != null) {
			
			buttonOverlayAImage.sprite = buttonOverlayASprite;
			
		}
		
		if(buttonOverlayBSprite != null) {
			
			buttonOverlayBImage.sprite = buttonOverlayBSprite;
			
		}
		
		if(buttonPowerUpSprite != null) {
			
			buttonPowerUpImage.sprite = buttonPowerUpSprite;
			
		}
		
		if(buttonRefreshSprite != null) {
			
			buttonRefreshImage.sprite = buttonRefreshSprite;
			buttonRefreshFillImage.sprite = buttonRefreshSprite;
			
		}
		
		buttonShadowRectTransform.gameObject.SetActive(useShadowEfx);
		buttonUnderlayRectTransform.gameObject.SetActive(useUnderlayEfx);
		buttonOverlayARectTransform.gameObject.SetActive(useOverlayAEfx);
		buttonOverlayBRectTransform.gameObject.SetActive(useOverlayBEfx);
		buttonPowerUpRectTransform.gameObject.SetActive(usePowerUpEfx);
		buttonRefreshRectTransform.gameObject.SetActive(useRefreshEfx);
		
		if(powerUpOrigin == PowerUpOrigin.Top) {
			
			buttonPowerUpImage.fillOrigin = (int)Image.Origin360.Top;
			
		}
		else if(powerUpOrigin == PowerUpOrigin.Right) {
			
			buttonPowerUpImage.fillOrigin = (int)Image.Origin360.Right;
			
		}
		else if(powerUpOrigin == PowerUpOrigin.Bottom) {
			
			buttonPowerUpImage.fillOrigin = (int)Image.Origin360.Bottom;
			
		}
		else if(powerUpOrigin == PowerUpOrigin.Left) {
			
			buttonPowerUpImage.fillOrigin = (int)Image.Origin360.Left;
			
		}
		
		if(refreshOrigin == RefreshOrigin.Top) {
			
			buttonRefreshFillImage.fillOrigin = (int)Image.Origin360.Top;
			
		}
		else if(refreshOrigin == RefreshOrigin.Right) {
			
			buttonRefreshFillImage.fillOrigin = (int)Image.Origin360.Right;
			
		}
		else if(refreshOrigin == RefreshOrigin.Bottom) {
			
			buttonRefreshFillImage.fillOrigin = (int)Image.Origin360.Bottom;
			
		}
		else if(refreshOrigin == RefreshOrigin.Left) {
			
			buttonRefreshFillImage.fillOrigin = (int)Image.Origin360.Left;
			
		}
	
	}
	
	/// <summary>
	/// Sets each image to its resting colour. With fade on, that is fadeStartTint rather than
	/// buttonTint, so FadeEfx starts from the right colour.
	/// </summary>
	private void SetTint () {

		if(!useFadeEfx) {
			
			buttonImage.color = buttonTint;
			
		}
		else {
			
			buttonImage.color = fadeStartTint;
			
		}
		
		if(useShadowEfx) {
			
			buttonShadowImage.color = buttonShadowTint;
			
		}

		if(useUnderlayEfx) {
			
			buttonUnderlayImage.color = underlayStartTint;
			
		}
		
		if(useOverlayAEfx) {
			
			buttonOverlayAImage.color = overlayAStartTint;
			
		}
		
		if(useOverlayBEfx) {
			
			buttonOverlayBImage.color = overlayBStartTint;
			
		}
		
		if(usePowerUpEfx) {
			
			buttonPowerUpImage.color = powerUpStartTint;
			
		}
		
		if(useRefreshEfx) {
			
			buttonRefreshImage.color = refreshStartTint;
			buttonRefreshFillImage.color = refreshFillStartTint;
			
		}

	}

	/// <summary>
	/// Clears both the stored sprite and the image's sprite for every disabled effect. After this,
	/// an effect cannot be re-enabled without assigning a new sprite.
	/// </summary>
	public void RemoveUnusedSprites () {

		if(!useShadowEfx) {
			
			buttonShadowSprite = null;
			buttonShadowImage.sprite = null;
			
		}
		
		if(!useUnderlayEfx) {
			
			buttonUnderlaySprite = null;
			buttonUnderlayImage.sprite = null;
			
		}
		
		if(!useOverlayAEfx) {
			
			buttonOverlayASprite = null;
			buttonOverlayAImage.sprite = null;
			
		}
		
		if(!useOverlayBEfx) {
			
			buttonOverlayBSprite = null;
			buttonOverlayBImage.sprite = null;
			
		}
		
		if(!usePowerUpEfx) {
			
			buttonPowerUpSprite = null;
			buttonPowerUpImage.sprite = null;
			
		}
		
		if(!useRefreshEfx) {
			
			buttonRefreshSprite = null;
			buttonRefreshImage.sprite = null;
			buttonRefreshFillImage.sprite = null;
			
		}

	}

	/// <summary>
	/// Rebuilds the whole layout whenever the rect's size changes, such as after a resolution or
	/// orientation change, and also when Start calls it.
	/// </summary>
	protected override void OnRectTransformDimensionsChange () {
		
		InitButton();
		
	}

	/// <summary>
	/// The fraction is clamped to 0–1 and the button is repositioned immediately. The other three
	/// position setters behave the same way.
	/// </summary>
	public void SetButtonPositionLandscapeX (float pos) {

		pos = Mathf.Clamp(pos, 0f, 1f);
		buttonPositionXLandscapeSlider = pos;
		InitButtonPosition();

	}

	public void SetButtonPositionLandscapeY (float pos) {
		
		pos = Mathf.Clamp(pos, 0f, 1f);
		buttonPositionYLandscapeSlider = pos;
		InitButtonPosition();

	}

	public void SetButtonPositionPortraitX (float pos) {
		
		pos = Mathf.Clamp(pos, 0f, 1f);
		buttonPositionXPortraitSlider = pos;
		InitButtonPosition();

	}

	public void SetButtonPositionPortraitY (float pos) {
		
		pos = Mathf.Clamp(pos, 0f, 1f);
		buttonPositionYPortraitSlider = pos;
		InitButtonPosition();

	}

	/// <summary>
	/// The scale is clamped to 0.25–3 and both the button and its touch area are resized
	/// immediately. The other size setters follow the same pattern.
	/// </summary>
	public void SetButtonSizeLandscape (float scale) {
	
		scale = Mathf.Clamp(scale, 0.25f, 3f);
		buttonScaleLandscape = scale;
		InitButtonScale();

	}

	public void SetButtonSizePortrait (float scale) {
		
		scale = Mathf.Clamp(scale, 0.25f, 3f);
		buttonScalePortrait = scale;
		InitButtonScale();

	}

	public void SetButtonTouchAreaSizeLandscape (float scale) {
		
		scale = Mathf.Clamp(scale, 0.25f, 3f);
		touchAreaScaleLandscape = scale;
		InitButtonScale();

	}

	public void SetButtonTouchAreaSizePortrait (float scale) {
		
		scale = Mathf.Clamp(scale, 0.25f, 3f);
		touchAreaScalePortrait = scale;
		InitButtonScale();

	}
	
	/// <summary>
	/// Realigns as well as repositions, because the sign of the offset depends on the chosen
	/// corner.
	/// </summary>
	public void SetButtonLandscapeAlignment (ButtonLandscapeAlignment alignment) {
	
		buttonLandscapeAlignment = alignment;
		InitButtonAlignment();
		InitButtonPosition();

	}
	
	public void SetButtonPortraitAlignment (ButtonPortraitAlignment alignment) {
		
		buttonPortraitAlignment = alignment;
		InitButtonAlignment();
		InitButtonPosition();

	}

    /// <summary>
    /// The delay is clamped to 0–5 seconds. Turning auto-fire on takes effect from the next press,
    /// since only OnPointerDown sets startAutoFire.
    /// </summary>
    public void SetButtonEnableAutoFire (bool enable, float delay) {

        autoFire = enable;
        delay = Mathf.Clamp(delay, 0f, 5f);

        autoFireDelay = delay;

    }

    public bool GetButtonAutoFire () {

        return autoFire;

    }

    public float GetButtonAutoFireDelay () {

        return autoFireDelay;

    }

	/// <summary>
	/// This colour is overwritten by FadeEfx when fade is on, and by the tint changes on press and
	/// release when a hover sprite is set.
	/// </summary>
	public void SetButtonColor (Color c) {

		buttonImage.color = c;

	}

	/// <summary>
	/// Only stores the values; FadeEfx uses them from the next frame.
	/// </summary>
	public void SetButtonFadeEfx (Color buttonStartColor, Color buttonEndColor, float fadeTime) {

		fadeStartTint = buttonStartColor;
		fadeTint = buttonEndColor;
		fadeEfxTime = fadeTime;
		
	}

	/// <summary>
	/// This and the other effect toggles only change what Update runs. They do not activate the
	/// effect's child object at runtime.
	/// </summary>
	public void SetButtonFadeEfx (bool enable) {
		
		useFadeEfx = enable;

	}
	
	public void SetButtonScaleEFX (float scaleFactor, float scaleTime) {

		scaleUpEfxFactor = scaleFactor;
		scaleUpEfxTime = scaleTime;

	}
	
	public void SetButtonScaleEfx (bool enable) {

		useScaleUpEfx = enable;

	}
	
	/// <summary>
	/// fadeInSpeed and fadeOutSpeed are stored as durations and divide deltaTime in UnderlayEfx, so
	/// larger values fade more slowly. The overlay setters below do the same.
	/// </summary>
	public void SetButtonUnderlayEfx (Sprite sprite, Color startColor, Color endColor, float fadeInSpeed, float fadeOutSpeed) {
		
		if(sprite != null) {
			
			buttonUnderlayImage.sprite = sprite;
			
		}
		
		underlayStartTint = startColor;
		underlayTint = endColor;
		
		underlayFadeInTime = fadeInSpeed;
		underlayFadeOutTime = fadeOutSpeed;

	}

	public void SetButtonUnderlayEfx (bool enable) {
		
		useUnderlayEfx = enable;

	}
	
	public void SetButtonOverlayAEfx (Sprite sprite, Color startColor, Color endColor, float fadeInSpeed, float fadeOutSpeed) {
		
		if(sprite != null) {
			
			buttonOverlayAImage.sprite = sprite;
			
		}
		
		overlayAStartTint = startColor;
		overlayATint = endColor;
		
		overlayAFadeInTime = fadeInSpeed;
		overlayAFadeOutTime = fadeOutSpeed;
	
	}

	public void SetButtonOverlayAEfx (bool enable) {
		
		useOverlayAEfx = enable;

	}
	
	public void SetButtonOverlayBEfx (Sprite sprite, Color startColor, Color endColor, float fadeInSpeed, float fadeOutSpeed) {
		
		if(sprite != null) {
			
			buttonOverlayBImage.sprite = sprite;
			
		}
		
		overlayBStartTint = startColor;
		overlayBTint = endColor;
		
		overlayBFadeInTime = fadeInSpeed;
		overlayBFadeOutTime = fadeOutSpeed;

	}

	public void SetButtonOverlayBEfx (bool enable) {
		
		useOverlayBEfx = enable;

	}
	
	/// <summary>
	/// The origin is only stored here. It reaches the image's fillOrigin only when SetSprites runs,
	/// which is in edit mode.
	/// </summary>
	public void SetButtonPowerUpEfx (Sprite sprite, Color startColor, Color endColor, float delay, float time, PowerUpOrigin origin, bool flash, float flashSpeed) {
		
		if(sprite != null) {
			
			buttonPowerUpImage.sprite = sprite;
			
		}
		
		powerUpStartTint = startColor;
		powerUpTint = endColor;
		
		powerUpDelay = delay;
		powerUpTime = time;
		
		powerUpOrigin = origin;

		powerUpFlashAtEnd = flash;
		powerUpFlashSpeed = flashSpeed;

	}

	public void SetButtonPowerUpEfx (bool enable) {
		
		usePowerUpEfx = enable;

	}

	/// <summary>
	/// As with power-up, the origin is applied only through SetSprites. The time is read each frame
	/// by RefreshEfx.
	/// </summary>
	public void SetButtonRefreshEfx (Sprite sprite, Color startColor, Color endColor, Color filStartColor, Color fillEndColor, float time, RefreshOrigin origin) {
		
		if(sprite != null) {
			
			buttonRefreshImage.sprite = sprite;
			buttonRefreshFillImage.sprite = sprite;
			
		}
		
		refreshStartTint = startColor;
		refreshTint = endColor;

		refreshFillStartTint = filStartColor;
		refreshFillTint = fillEndColor;

		refreshTime = time;
		
		refreshOrigin = origin;

	}
	
	public void SetButtonRefreshEfx (bool enable) {
		
		useRefreshEfx = enable;

	}

	/// <summary>
	/// Applies the shadow colour immediately and moves the shadow through InitButtonPosition.
	/// </summary>
	public void SetButtonShadowEfx (Sprite shadowSprite, Color shadowColor, float shadowPosX, float shadowPosY) {

		if(shadowSprite != null) {
			
			buttonShadowImage.sprite = shadowSprite;
			
		}
		
		buttonShadowImage.color = shadowColor;
		
		buttonShadowPositionXSlider = shadowPosX;
		buttonShadowPositionYSlider = shadowPosY;
		InitButtonPosition();

	}

	public void SetButtonShadowEfx (bool enable) {
		
		useShadowEfx = enable;

	}

    public void SetTargetTapCount (int count) {

        targetTapCount = count;

    }

    public int GetTargetTapCount () {

        return targetTapCount;

    }

    /// <summary>
    /// Does not touch tapTimer. If that timer has already run out, Update clears a positive count
    /// on the very next frame.
    /// </summary>
    public void SetTapCount (int count) {

        tapCount = count;

    }

    public int GetTapCount () {

        return tapCount;

    }

    public void SetHoldAndReleaseTargetTime (float time) {

        holdTime = time;

    }

    public float GetHoldAndReleaseTargetTime () {

        return holdTime;

    }

    /// <summary>
    /// While the button is released, Update resets this value to 0 every frame, so a set value only
    /// lasts during a press.
    /// </summary>
    public void SetCurrentHoldAndReleaseTime (float time) {

        holdTimer = time;

    }

    public float GetCurrentHoldAndReleaseTime () {

        return holdTimer;

    }

	public void SetPowerUpTime (float time) {

		powerUpTime = time;

	}

	public float GetPowerUpTime () {

		return powerUpTime;

	}

	public void SetPowerUpDelay (float time) {

		powerUpDelay = time;

	}

	public float GetPowerUpDealy () {

		return powerUpDelay;

	}

	/// <summary>
	/// The value is in seconds, from -powerUpDelay to powerUpTime. Setting it to powerUpTime during
	/// a press makes the next release fire the power-up event.
	/// </summary>
	public void SetCurrentPowerUpTime (float time) {

		powerUp = time;
		
	}
	
	public float GetCurrentPowerUpTime () {
		
		return powerUp;
		
	}

	public void SetRefreshTime (float time) {

		refreshTime = time;

	}

	public float GetRefreshTime () {

		return refreshTime;

	}

	/// <summary>
	/// Only used while isRefreshing is true. Reaching refreshTime then ends the cooldown on the
	/// next frame.
	/// </summary>
	public void SetCurrentRefreshTime (float time) {

		refresh = time;
		
	}
	
	public float GetCurrentRefreshTime () {
		
		return refresh;
		
	}

	public ButtonState GetButtonState () {
		return buttonState;
	}

	public string GetButtonName () {
		return buttonName;
	}

	public bool GetButtonToAxis () {
		return buttonToAxis;
	}

	public string GetAxisName () {
		return axisName;
	}

	/// <summary>
	/// Returns the value maintained by Update, which is 1, -1 or 0. It only changes when
	/// buttonToAxis is on.
	/// </summary>
	public float GetAxisValue () {
		return axisValue;
	}

	public bool IsNegativeAxis () {
		return negativeAxis;
	}

	#endregion

}

}
