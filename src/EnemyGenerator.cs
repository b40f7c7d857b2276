/*
 * Runs the game's wave loop as a singleton that persists across scenes. GenerateGame resets score
 * and wave count and starts NextWaveWithAnimation, which clears the old wave, shows a stage-clear
 * banner and a 3-2-1-GO countdown, spawns the player on a randomly picked map, then vaccines and a
 * growing number of germs. Every spawned object is parented here and recorded in _destroyList so
 * DestroyAll can wipe a wave; GameOver does that, resets, and shows the game-over UI.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

[DisallowMultipleComponent]
public class EnemyGenerator : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later duplicates destroy their GameObject, and the
    /// surviving instance persists across scene loads.
    /// </summary>
    public static EnemyGenerator Instance;

    [SerializeField]
    int _wave;
    int _mapNum;
    [SerializeField]
    GameObject _shootGermPrefab;
    [SerializeField]
    GameObject _followGermPrefab;
    [SerializeField]
    GameObject _randomMoveGermPrefab;
    [SerializeField]
    GameObject _reproduceGermPrefab;
    [SerializeField]
    GameObject _vaccine1Prefab;
    [SerializeField]
    float _xmin;
    [SerializeField]
    float _xmax;
    [SerializeField]
    float _ymin;
    [SerializeField]
    float _ymax;
    [SerializeField]
    GameObject _playerPrefab;
    [SerializeField]
    TextMeshProUGUI _timerAnimationText;

    [SerializeField]
    TextMeshProUGUI _StageAnimationText;
    [SerializeField]
    UIController _uiController;

    [SerializeField]
    TextMeshProUGUI _scoreText;

    /// <summary>
    /// Relative weights for the four germ kinds, in the index order that SpawnWave maps to prefabs.
    /// </summary>
    float[] _probabilityArray = { 1, 1, 1, 1 };

    /// <summary>
    /// Every object this generator spawns, plus any registered through AddDestroyList.
    /// </summary>
    [SerializeField]
    List<GameObject> _destroyList = new List<GameObject>();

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
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GenerateGame()
    {
        ResetGame();
        NextWave();
    }

    public void GameOver()
    {
        DestroyAll();
        ResetGame();
        _uiController.UIGameOver();
        Camera.main.transform.position = new Vector3(-2, 1, -10);
    }

    public void ResetGame()
    {
        SaveGameController.Instance.SaveGameData.Score = 0;
        _scoreText.text = 0.ToString();
        // Stopping by name only matches a coroutine that was started by name, so NextWave must
        // keep using the string form of StartCoroutine.
        StopCoroutine("NextWaveWithAnimation");
        _timerAnimationText.gameObject.SetActive(false);
        _wave = 0;
    }

    private IEnumerator NextWaveWithAnimation()
    {
        // HP carries over as the previous player's HP plus 20, capped at 100: 90 becomes 100 and
        // 55 becomes 75; with no player found it is 100.
        PlayerController pastPlayerContoller = FindObjectOfType<PlayerController>();
        int tempHP;
        if (pastPlayerContoller != null)
        {
            tempHP = (int)pastPlayerContoller.GetHP() + 20;
        }
        else
        {
            tempHP = 100;
        }

        if (tempHP > 100)
        {
            tempHP = 100;
        }

        // Destroys the previous wave, including the old player, so the HP lookup above has to come
        // first.
        DestroyAll();
        // Wave 0 skips the clear banner and goes straight to the countdown.
        if (_wave != 0)
        {
            _StageAnimationText.gameObject.SetActive(true);
            _StageAnimationText.transform.localScale = Vector3.zero;
            // _wave is not incremented until after the countdown, so it still names the stage
            // just cleared.
            _StageAnimationText.text = "Stage " + _wave + " Clear!";
            _StageAnimationText.transform.DOScale(Vector3.one, 0.8f);
            yield return new WaitForSeconds(1.2f);
            _StageAnimationText.transform.localScale = Vector3.zero;
        }

        // The map index picked here selects the spawn-point set in SpawnPlayer, so it must be set
        // before SpawnPlayer runs.
        _mapNum = MapSetter.Instance.RandomPick();
        SpawnPlayer(_playerPrefab);
        PlayerController playerContoller = FindObjectOfType<PlayerController>();
        playerContoller.SetEnergy(100);
        playerContoller.SetHP(tempHP);
        playerContoller.SetVaccine(0);
        // Movement stays off through the countdown, where each step scales its text up over 0.8 s
        // and holds for 1 s.
        playerContoller.EnableMove(false);
        _timerAnimationText.gameObject.SetActive(true);
        _timerAnimationText.transform.localScale = Vector3.zero;
        _timerAnimationText.text = 3.ToString();
        _timerAnimationText.transform.DOScale(Vector3.one, 0.8f);
        yield return new WaitForSeconds(1f);
        _timerAnimationText.transform.localScale = Vector3.zero;
        _timerAnimationText.text = 2.ToString();
        _timerAnimationText.transform.DOScale(Vector3.one, 0.8f);
        yield return new WaitForSeconds(1f);
        _timerAnimationText.transform.localScale = Vector3.zero;
        _timerAnimationText.text = 1.ToString();
        _timerAnimationText.transform.DOScale(Vector3.one, 0.8f);
        AudioController.Instance.PlayLetsRock();
        yield return new WaitForSeconds(1f);
        _timerAnimationText.transform.localScale = Vector3.zero;
        _timerAnimationText.text = "GO";
        _timerAnimationText.transform.DOScale(Vector3.one, 0.8f);
        yield return new WaitForSeconds(1f);
        _timerAnimationText.gameObject.SetActive(false);
        if (playerContoller != null)
        {
            playerContoller.EnableMove(true);
            playerContoller.Shield(true);
        }

        // Incremented before spawning, so SpawnWave sizes the wave by the new number.
        _wave++;
        SpawnVaccineWave();
        SpawnWave();
        yield return new WaitForSeconds(0.5f);
        if (playerContoller != null)
        {
            playerContoller.Shield(false);
        }
    }

    public void NextWave()
    {
        Debug.Log(_wave);
        StartCoroutine("NextWaveWithAnimation");
    }

    public void SpawnVaccineWave()
    {
        for (int i = 0; i < 6; i++)
        {
            SpawnVaccine(_vaccine1Prefab);
        }
    }

    public void SpawnWave()
    {
        // Germ count grows by 8 per wave: wave 1 spawns 16 and wave 2 spawns 24.
        int germCount = (_wave + 1) * 8;
        for (int i = 0; i < germCount; i++)
        {
            // The returned index picks the prefab; an index outside 0–3 spawns nothing.
            int which = RandomExtension.FitnessProportionateSelection(_probabilityArray);
            if (which == 0)
            {
                Spawn(_shootGermPrefab);
            }
            else if (which == 1)
            {
                Spawn(_followGermPrefab);
            }
            else if (which == 2)
            {
                Spawn(_randomMoveGermPrefab);
            }
            else if (which == 3)
            {
                Spawn(_reproduceGermPrefab);
            }
        }
    }

    public void DestroyAll()
    {
        // Takes entries from the front until the list is empty; Unity defers Destroy to the end of
        // the frame.
        while (_destroyList.Count > 0)
        {
            GameObject temp = _destroyList[0];
            _destroyList.Remove(temp);
            Destroy(temp);
        }
    }

    public void Spawn(GameObject germ)
    {
        GameObject temp = Instantiate(germ);
        // Germs get random x and y inside the configured bounds and z 0; vaccines use z -1 and
        // players z -3.
        temp.transform.position = new Vector3(Random.Range(_xmin, _xmax), Random.Range(_ymin, _ymax));
        temp.transform.SetParent(this.transform);
        _destroyList.Add(temp);
    }

    public void SpawnPlayer(GameObject player)
    {
        GameObject temp = Instantiate(player);
        // Each map has three fixed spawn points, one picked at random; Random.Range with int
        // arguments excludes 3, so which is 0, 1 or 2. Any map index other than 0 or 1 uses the
        // third set.
        if (_mapNum == 0)
        {
            int which = Random.Range(0, 3);
            if (which == 0)
            {
                temp.transform.position = new Vector3(-2, 1, -3);
            }
            else if (which == 1)
            {
                temp.transform.position = new Vector3(11, 2, -3);
            }
            else
            {
                temp.transform.position = new Vector3(-19, -4, -3);
            }
        }
        else if (_mapNum == 1)
        {
            int which = Random.Range(0, 3);
            if (which == 0)
            {
                temp.transform.position = new Vector3(-2, 1, -3);
            }
            else if (which == 1)
            {
                temp.transform.position = new Vector3(11, 3, -3);
            }
            else
            {
                temp.transform.position = new Vector3(-10, 3, -3);
            }
        }
        else
        {
            int which = Random.Range(0, 3);
            if (which == 0)
            {
                temp.transform.position = new Vector3(-13, -6, -3);
            }
            else if (which == 1)
            {
                temp.transform.position = new Vector3(-4, 5, -3);
            }
            else
            {
                temp.transform.position = new Vector3(12, -6, -3);
            }
        }

        temp.transform.SetParent(this.transform);
        _destroyList.Add(temp);
    }

    public void SpawnVaccine(GameObject vaccine)
    {
        GameObject temp = Instantiate(vaccine);
        temp.transform.position = new Vector3(Random.Range(_xmin, _xmax), Random.Range(_ymin, _ymax), -1);
        temp.transform.SetParent(this.transform);
        _destroyList.Add(temp);
    }

    public void AddDestroyList(GameObject germ)
    {
        // Lets other code register objects it creates so that the next DestroyAll removes them
        // along with the wave.
        _destroyList.Add(germ);
    }
}
