/*
 * When the component is enabled, spawns a button from a prefab and exposes it through
 * ButtonHandle. A DebugController then places the button at the chosen anchor.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(DebugController))]
[DisallowMultipleComponent]
public class DebugButton : MonoBehaviour
{
    DebugController.AnchorType _previousAnchor;
    [SerializeField]
    GameObject _buttonPrefab;
    RectTransform _rectTransform;
    DebugController _debugController;
    [SerializeField]
    DebugController.AnchorType _anchor = DebugController.AnchorType.TopRight;

    public Button ButtonHandle { get; private set; }

    private void Awake()
    {
        // A component disabled in the scene skips creation, which leaves ButtonHandle null.
        if (!enabled)
            return;

        GameObject buttonObj = Instantiate(_buttonPrefab);
        buttonObj.name = "Demo Button";
        _rectTransform = buttonObj.GetComponent<RectTransform>();
        ButtonHandle = buttonObj.GetComponent<Button>();

        // FindObjectOfType returns whichever DebugController it finds first, not necessarily the
        // one RequireComponent keeps on this object.
        _debugController = FindObjectOfType<DebugController>();
        _debugController.SetAnchorPosition(_anchor, _rectTransform);
    }

    void Start()
    {

    }
}
