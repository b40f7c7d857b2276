/*
 * Keeps the first instance alive across scene loads and destroys the object of any later
 * duplicate. It also reports whether the device has any network reachability.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    public bool CheckInternetAvailability()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
