/*
 * Builds two scenes in code. LoadGame assembles controllers, maps, UI texts, the generator and a
 * camera. LoadJoystick assembles a scaled canvas holding a PowerJoystick with its child transforms
 * and images. Top-level objects come from Root, which creates them inactive and records them, and
 * components and private inspector fields are filled while they are still inactive. Activate then
 * switches every root on in creation order. Prefabs hang under one inactive holder that is never
 * activated.
 */
using System;
using System.Collections.Generic;
using SyreRix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code what the game's scene files hold, the way Unity loads a scene.
/// Each object is put together inactive, given its inspector values, and then activated.
/// </summary>
public class Scene
{
    public EnemyGenerator Generator;
    public TextMeshProUGUI TimerText;
    public TextMeshProUGUI StageText;
    public TextMeshProUGUI ScoreText;
    public GameObject GameOverPanel;
    public GameObject[] Maps;
    public Camera Camera;
    public PowerJoystick Joystick;

    /// <summary>
    /// Top-level objects in creation order; Activate switches them on in this same order.
    /// </summary>
    readonly List<GameObject> _roots = new List<GameObject>();
    /// <summary>
    /// Inactive parent of every prefab; it stays null until the first Prefab call creates it.
    /// </summary>
    GameObject _prefabs;

    /// <summary>
    /// The game's scene: controllers, maps, UI texts, the generator with its prefabs and bounds,
    /// and the main camera.
    /// </summary>
    public static Scene LoadGame()
    {
        var scene = new Scene();
        // Tagged MainCamera, the tag Camera.main looks up.
        scene.Camera = scene.Root("Main Camera").AddComponent<Camera>();
        scene.Camera.tag = "MainCamera";
        scene.Camera.transform.position = new Vector3(0, 0, -10);

        // Created before the other controllers, so Activate switches these objects on before those
        // created later.
        scene.Root("GameController").AddComponent<GameController>();
        scene.Root("SaveGameController").AddComponent<SaveGameController>();

        var audio = scene.Root("AudioController").AddComponent<AudioController>();
        // Clip takes a length in seconds and turns it into a sample count at 44100 Hz, e.g. 60 s
        // gives 2646000 samples.
        Engine.SetField(audio, "_backgroundMusic", Clip("background music", 60));
        Engine.SetField(audio, "_buttonClickSoundEffect", Clip("button click", 0.1f));
        Engine.SetField(audio, "_letsrockSoundEffect", Clip("lets rock", 1));
        Engine.SetField(audio, "_DamageSoundEffect", Clip("damage", 0.3f));
        Engine.SetField(audio, "_GermDieSoundEffect", Clip("germ die", 0.3f));
        Engine.SetField(audio, "_explosion1SoundEffect", Clip("explosion 1", 0.5f));
        Engine.SetField(audio, "_explosion2SoundEffect", Clip("explosion 2", 0.5f));
        Engine.SetField(audio, "_explosion3SoundEffect", Clip("explosion 3", 0.5f));

        GameObject mapSetter = scene.Root("MapSetter");
        // The three maps are children of MapSetter, so they come on with its root. The same array
        // is then handed to MapSetter's _maps.
        scene.Maps = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            scene.Maps[i] = new GameObject("Map " + i);
            scene.Maps[i].transform.SetParent(mapSetter.transform);
        }
        Engine.SetField(mapSetter.AddComponent<MapSetter>(), "_maps", scene.Maps);

        GameObject canvas = scene.Root("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<CanvasScaler>();
        scene.TimerText = Text(canvas, "Timer Text");
        scene.StageText = Text(canvas, "Stage Text");
        scene.ScoreText = Text(canvas, "Score Text");
        // The panel's own active flag is off, so it stays hidden even after the canvas is
        // activated; UIController receives this same object.
        scene.GameOverPanel = new GameObject("Game Over Panel");
        scene.GameOverPanel.transform.SetParent(canvas.transform);
        scene.GameOverPanel.SetActive(false);
        var ui = canvas.AddComponent<UIController>();
        Engine.SetField(ui, "_gameOverPanel", scene.GameOverPanel);

        // The generator gets bounds of x from -18 to 18 and y from -8 to 8. Only the Player prefab
        // carries a component, PlayerController; the germ and vaccine prefabs are bare objects.
        scene.Generator = scene.Root("EnemyGenerator").AddComponent<EnemyGenerator>();
        Engine.SetField(scene.Generator, "_playerPrefab", scene.Prefab("Player", typeof(PlayerController)));
        Engine.SetField(scene.Generator, "_shootGermPrefab", scene.Prefab("Shoot Germ"));
        Engine.SetField(scene.Generator, "_followGermPrefab", scene.Prefab("Follow Germ"));
        Engine.SetField(scene.Generator, "_randomMoveGermPrefab", scene.Prefab("Random Move Germ"));
        Engine.SetField(scene.Generator, "_reproduceGermPrefab", scene.Prefab("Reproduce Germ"));
        Engine.SetField(scene.Generator, "_vaccine1Prefab", scene.Prefab("Vaccine"));
        Engine.SetField(scene.Generator, "_xmin", -18f);
        Engine.SetField(scene.Generator, "_xmax", 18f);
        Engine.SetField(scene.Generator, "_ymin", -8f);
        Engine.SetField(scene.Generator, "_ymax", 8f);
        Engine.SetField(scene.Generator, "_timerAnimationText", scene.TimerText);
        Engine.SetField(scene.Generator, "_StageAnimationText", scene.StageText);
        Engine.SetField(scene.Generator, "_scoreText", scene.ScoreText);
        Engine.SetField(scene.Generator, "_uiController", ui);

        // Activation comes last, so every field set above is already in place when Unity runs
        // Awake on the newly active components.
        scene.Activate();
        return scene;
    }

    /// <summary>
    /// A canvas (reference resolution 1920x1080) holding a PowerJoystick with all its child
    /// RectTransforms and Images, as its prefab has them, and a main camera of the given size.
    /// </summary>
    public static Scene LoadJoystick(int pixelWidth, int pixelHeight)
    {
        var scene = new Scene();
        // Screen and camera are both given the requested pixel size before the canvas is built.
        Screen.width = pixelWidth;
        Screen.height = pixelHeight;
        scene.Camera = scene.Root("Main Camera").AddComponent<Camera>();
        scene.Camera.tag = "MainCamera";
        scene.Camera.pixelWidth = pixelWidth;
        scene.Camera.pixelHeight = pixelHeight;

        GameObject canvas = scene.Root("Canvas");
        canvas.AddComponent<RectTransform>();
        var scaler = canvas.AddComponent<CanvasScaler>();
        // ScaleWithScreenSize against a 1920x1080 reference gives a scale of 1 when the screen is
        // also 1920x1080, as Program requests.
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(1920, 1080);

        // Anchors of 0 and 1 with a zero sizeDelta stretch the joystick root over the whole
        // canvas.
        RectTransform root = Child(canvas.transform, "PowerJoystick");
        root.anchorMin = Vector2.zero;
        root.anchorMax = Vector2.one;
        root.sizeDelta = Vector2.zero;
        scene.Joystick = root.gameObject.AddComponent<PowerJoystick>();
        PowerJoystick j = scene.Joystick;
        // Shadow, image, effects and thumbstick all sit under the Joystick transform, and the
        // thumbstick shadow sits under the thumbstick.
        j.dynamicTouchArea = Child(root, "Dynamic Touch Area");
        j.joystickRectTransform = Child(root, "Joystick");
        j.joystickShadowRectTransform = Child(j.joystickRectTransform, "Joystick Shadow");
        j.joystickJoystickRectTransform = Child(j.joystickRectTransform, "Joystick Image");
        j.joystickEfxArrowsRectTransform = Child(j.joystickRectTransform, "Arrows");
        j.joystickEfxDirectionIndicatorBRectTransform = Child(j.joystickRectTransform, "Direction Indicator B");
        j.joystickEfxDirectionIndicatorCRectTransform = Child(j.joystickRectTransform, "Direction Indicator C");
        j.joystickEfxRotatorARectTransform = Child(j.joystickRectTransform, "Rotator A");
        j.joystickEfxRotatorBRectTransform = Child(j.joystickRectTransform, "Rotator B");
        j.joystickEfxRotatorCRectTransform = Child(j.joystickRectTransform, "Rotator C");
        j.thumbstickRectTransform = Child(j.joystickRectTransform, "Thumbstick");
        j.thumbstickShadowRectTransform = Child(j.thumbstickRectTransform, "Thumbstick Shadow");
        j.joystickImage = j.joystickJoystickRectTransform.gameObject.AddComponent<Image>();
        j.thumbstickImage = j.thumbstickRectTransform.gameObject.AddComponent<Image>();
        j.joystickShadowImage = j.joystickShadowRectTransform.gameObject.AddComponent<Image>();
        j.thumbstickShadowImage = j.thumbstickShadowRectTransform.gameObject.AddComponent<Image>();
        j.rotatorAImage = j.joystickEfxRotatorARectTransform.gameObject.AddComponent<Image>();
        j.rotatorBImage = j.joystickEfxRotatorBRectTransform.gameObject.AddComponent<Image>();
        j.rotatorCImage = j.joystickEfxRotatorCRectTransform.gameObject.AddComponent<Image>();
        // Each effect group gets four child Images.
        j.arrowEfxImages = Images(j.joystickEfxArrowsRectTransform);
        j.directionIndicatorBEfxImages = Images(j.joystickEfxDirectionIndicatorBRectTransform);
        j.directionIndicatorCEfxImages = Images(j.joystickEfxDirectionIndicatorCRectTransform);

        scene.Activate();
        // The inspector applies the layout to the prefab before the game runs.
        j.InitJoystick();
        return scene;
    }

    /// <summary>
    /// Creates a top-level object inactive and records it for Activate; anything built under it
    /// stays inactive in the hierarchy until then.
    /// </summary>
    GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        _roots.Add(go);
        return go;
    }

    /// <summary>
    /// Parents a new object under the shared Prefabs holder and adds each given component type;
    /// with no types the prefab is a bare GameObject. The holder is never added to _roots, so
    /// Activate leaves it off.
    /// </summary>
    GameObject Prefab(string name, params Type[] components)
    {
        if (_prefabs == null)
        {
            _prefabs = new GameObject("Prefabs");
            _prefabs.SetActive(false);
        }
        var prefab = new GameObject(name);
        prefab.transform.SetParent(_prefabs.transform);
        foreach (Type component in components)
        {
            prefab.AddComponent(component);
        }
        return prefab;
    }

    /// <summary>
    /// Switches on only the recorded roots. Children keep their own active flag, which is how the
    /// game over panel stays hidden.
    /// </summary>
    void Activate()
    {
        foreach (GameObject root in _roots)
        {
            root.SetActive(true);
        }
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Mono, 44100 Hz, not streamed; the sample count is truncated to an int, e.g. 0.5 s gives
        // 22050.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static TextMeshProUGUI Text(GameObject canvas, string name)
    {
        RectTransform rect = Child(canvas.transform, name);
        return rect.gameObject.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the child's local values instead of adjusting
    /// them to the parent.
    /// </summary>
    static RectTransform Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        return rect;
    }

    static Image[] Images(RectTransform parent)
    {
        // Always four images, named after the parent plus an index from 0 to 3, e.g. "Arrows 0" to
        // "Arrows 3".
        var images = new Image[4];
        for (int i = 0; i < images.Length; i++)
        {
            images[i] = Child(parent, parent.name + " " + i).gameObject.AddComponent<Image>();
        }
        return images;
    }
}
