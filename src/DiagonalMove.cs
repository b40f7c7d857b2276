/*
 * Moves the object on a random walk. When its countdown runs out it picks an offset of up to ±2 on
 * x and y, tweens there over 1 s with DOTween, and restarts the countdown at 2–2.5 s; once under 1
 * s remains, it shakes for 0.5 s.
 */
using UnityEngine;
using DG.Tweening;

[DisallowMultipleComponent]
public class DiagonalMove : MonoBehaviour
{
    float _xmove;
    float _ymove;
    [SerializeField]
    float _delay;


    float _xposition;
    float _yposition;
    float _timer;

    bool _shake = true;
    void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
        _xposition = transform.position.x;
        _yposition = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        _timer -= Time.deltaTime;


        // The timer starts at 0, so the very first frame both starts a shake and starts a move.
        if (_timer < 1f && _shake)
        {
            _shake = false;
            transform.DOShakePosition(0.5f, 0.3f, 10, 90);

        }

        if (_timer <= 0)
        {
            _ymove = Random.Range(-2f, 2f);
            _xmove = Random.Range(-2f, 2f);

            _delay = Random.Range(2f, 2.5f);
            _timer = _delay;

            // Targets accumulate from the start position kept in these fields, not from the
            // transform's current position after a shake or tween.
            _xposition += _xmove;
            _yposition += _ymove;
            Vector3 position = new Vector3(_xposition, _yposition, -1);

            transform.DOMove(position, 1).SetEase(Ease.InOutQuad);
            _shake = true;
        }
    }
}
