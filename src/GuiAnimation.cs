/*
 * GuiAnimator that plays one clip, registered under the clip's own name, on this object's
 * Animation or else on a child's. When it is enabled, it snaps the clip to its first frame unless
 * the step is of Hide type.
 */
using System;
using UnityEngine;

public class GuiAnimation : GuiAnimator
{
    [SerializeField] private AnimationClip _clip;

    private Animation _anim;

    private string _clipName;

    private ActiveAnimation _current;

    private void Awake()
    {
        _anim = animation;
        if (_anim == null)
        {
            _anim = GetComponentInChildren<Animation>();
        }
        _clipName = _clip.name;
        _anim.AddClip(_clip, _clipName);
    }

    private void OnEnable()
    {
        if (Type == GuiAnimationType.Hide) return;

        _anim.enabled = true;
        _anim.Rewind(_clipName);
        _anim.Play(_clipName);
        _anim.Sample();
        _anim.Stop(_clipName);
    }

    public override void Play(Action<GuiAnimator> callback = null)
    {
        _current = ActiveAnimation.Play(_anim, _clipName, Direction);

        // No play was started, so the callback runs at once instead of waiting for a finish that
        // never comes.
        if (_current == null)
        {
            if (callback != null) callback(this);
            return;
        }

        if (callback == null) return;

        base.Play(callback);
        _current.onFinished.Add(OnFinish);
    }

    protected override void Finish()
    {
        base.Finish();
        _current.onFinished.Clear();
    }
}
