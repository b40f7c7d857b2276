/*
 * Plays this object's Animator at double speed, then destroys the whole GameObject half a second
 * after Start, counted in scaled game time.
 */
using System.Collections;
using UnityEngine;

public class AnimationSpeed : MonoBehaviour
{
    void Start()
    {
        Animator animator = GetComponent<Animator>();
        animator.speed = 2f;

        StartCoroutine(Die(0.5f));
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator Die(float sec)
    {
        yield return new WaitForSeconds(sec);

        Destroy(gameObject);
    }
}
