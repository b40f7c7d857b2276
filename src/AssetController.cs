/*
 * Keeps one AssetController alive across scene loads and exposes a CreatureExampleAsset reference;
 * that asset type can be created from the editor's Asset menu and starts with the default field
 * values below.
 */
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using UnityEngine;

[DisallowMultipleComponent]
public class AssetController : MonoBehaviour
{
    public static AssetController Instance;

    public CreatureExampleAsset CreatureExampleAsset;

    void Awake()
    {
        // The first instance claims the static slot, and any later copy destroys its own
        // GameObject.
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

    void Start()
    {
    }
}

[CreateAssetMenu(fileName = "CreatureExampleAsset", menuName = "Asset/Creature Example Asset", order = 1)]
public class CreatureExampleAsset : SerializedScriptableObject
{
    public string Name = "Frank";
    public int Level = 1;
    public float SpawnProbability = 0.25f;
}
