/*
 * Plays a clip registered as "Counting" on this object's Animation when Play is called. OnEnable
 * snaps the clip to its first frame by rewinding, playing, sampling and stopping it. OnDisable
 * finishes any play started through Play.
 */
using UnityEngine;

public class ScoreAnimation : MonoBehaviour
{
    private const string AnimationName = "Counting";

    [SerializeField] private AnimationClip _clip;

    private Animation _anim;

    private ActiveAnimation _activeAnimation;

    private void Awake()
    {
        _anim = GetComponent<Animation>();

        _anim.AddClip(_clip, AnimationName);
    }

    private void OnEnable()
    {
        _anim.enabled = true;
        _anim.Rewind(AnimationName);
        _anim.Play(AnimationName);
        _anim.Sample();
        _anim.Stop(AnimationName);
    }

    private void OnDisable()
    {
        if (_activeAnimation == null) return;

        _activeAnimation.Finish();
    }

    public void Play()
    {
        _activeAnimation = ActiveAnimation.Play(_anim, AnimationName, AnimationOrTween.Direction.Forward);
    }
}
