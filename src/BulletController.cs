/*
 * Moves the object in a straight line along a normalized direction at _speed units per second,
 * once SetDirection is called or _shoot is set.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    [SerializeField]
    private float _speed;
    private Vector2 _dirVector2;
    [SerializeField]
    private bool _shoot;

	void Awake()
    {
		
	}
	
	void Start()
    {
		
	}
	
	void Update()
    {
        if (_shoot)
        {
            Vector2 pos = transform.position;
            // For example, speed 5 over a 0.02 s frame moves it 0.1 units; writing a Vector2 back
            // sets z to 0.
            pos += _dirVector2 * _speed * Time.deltaTime;
            transform.position = pos;
        }
	}

    public void SetDirection(Vector2 direction)
    {
        _dirVector2 = direction.normalized;
        _shoot = true;
    }
}
