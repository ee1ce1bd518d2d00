/*
 * While enabled, replays the Animation's default clip after a random wait between MinInterval and
 * MaxInterval seconds each time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationRandomStarter : MonoBehaviour
{
    public float MinInterval = 10;
    public float MaxInterval = 15;

    private Animation _animation;

    private void Awake ()
    {
        _animation = GetComponent<Animation>();
    }

    private void OnEnable()
    {
        // Started by name so the string-based StopCoroutine in OnDisable can halt it.
        StartCoroutine("PlayAnimation");
    }

    private void OnDisable()
    {
        StopCoroutine("PlayAnimation");
    }

    private IEnumerator PlayAnimation ()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(MinInterval, MaxInterval));
            _animation.Play();
        }
    }
}
