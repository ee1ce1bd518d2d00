/*
 * Plays a clip registered as "Push" on an Animation, forward when the button is pressed and in
 * reverse when it is released. Awake picks the Animation and adds the clip to it. Once a play has
 * happened, OnEnable snaps the clip back to its first frame and OnDisable finishes the running
 * play.
 */
using System;
using System.Linq;
using UnityEngine;

public class ButtonPlayAnimation : AdvancedGameBehaviour
{
    private const string AnimationName = "Push";

    [SerializeField] private AnimationClip _clip;

    [SerializeField] private Animation _anim;

    private ActiveAnimation _activeAnimation;

    private void Awake()
    {
        if (_anim == null)
        {
            // Keeps the last child Animation that differs from this object's own; the own
            // Animation is used only when no other is found.
            foreach (var animation in GetComponentsInChildren<Animation>().Where(anim => anim != animation))
            {
                _anim = animation;
            }

            if (_anim == null) _anim = animation;
        }

        _anim.AddClip(_clip, AnimationName);
    }

    private void OnEnable()
    {
        if (_activeAnimation == null) return;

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

    private void OnPress(bool isPressed)
    {
        if (!enabled) return;
        Play(isPressed);
    }

    public void Play(bool forward)
    {
        _activeAnimation = ActiveAnimation.Play(_anim, AnimationName,
            forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse);
    }
}
