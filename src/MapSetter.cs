using UnityEngine;

[DisallowMultipleComponent]
public class MapSetter : MonoBehaviour
{
    public static MapSetter Instance;

    [SerializeField]
    GameObject[] _maps;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Activates one map at random, deactivates the others and returns the chosen index.
    /// </summary>
    public int RandomPick()
    {
        int pick = Random.Range(0, _maps.Length);
        for (int i = 0; i < _maps.Length; i++)
        {
            _maps[i].SetActive(i == pick);
        }

        return pick;
    }
}
