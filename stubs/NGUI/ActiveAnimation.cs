// Stand-in for NGUI's ActiveAnimation: plays one clip of a legacy Animation forward or backward on unscaled time
// (so it runs while the game is paused), then runs onFinished and applies the disable condition.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    Animation mAnim;
    [NonSerialized] AnimationState mState;
    Direction mDirection = Direction.Reverse;
    DisableCondition mDisable;
    bool mNotify;

    public bool isPlaying
    {
        get { return enabled && mState != null && (mDirection == Direction.Forward ? mState.time < mState.length : mState.time > 0f); }
    }

    // Jumps to the end; the next Update reports the finish.
    public void Finish()
    {
        if (mState != null) mState.time = mDirection == Direction.Forward ? mState.length : 0f;
    }

    public void Reset()
    {
        if (mState != null) mState.time = mDirection == Direction.Forward ? 0f : mState.length;
    }

    void Update()
    {
        if (mState != null)
        {
            float step = Mathf.Abs(mState.speed) * Time.unscaledDeltaTime * (mDirection == Direction.Forward ? 1f : -1f);
            mState.time = Mathf.Clamp(mState.time + step, 0f, mState.length);
            if (isPlaying) return;
        }
        enabled = false;
        if (!mNotify) return;
        mNotify = false;
        EventDelegate.Execute(onFinished);
        if (mDisable != DisableCondition.DoNotDisable && (int)mDisable == (int)mDirection) gameObject.SetActive(false);
    }

    public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection,
        EnableCondition enableBeforePlay, DisableCondition disableCondition)
    {
        if (!anim.gameObject.activeInHierarchy)
        {
            if (enableBeforePlay != EnableCondition.EnableThenPlay) return null;
            anim.gameObject.SetActive(true);
        }
        var aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
        aa.onFinished.Clear();
        aa.mAnim = anim;
        aa.mDisable = disableCondition;
        if (playDirection == Direction.Toggle)
            playDirection = aa.mDirection == Direction.Forward ? Direction.Reverse : Direction.Forward;
        aa.mDirection = playDirection;
        // An empty clip name picks only the Animation's default clip here. With no default clip,
        // nothing plays and the next Update just finishes. NGUI's ActiveAnimation instead plays
        // the Animation and turns every one of its states in the chosen direction.
        if (string.IsNullOrEmpty(clipName) && anim.clip != null) clipName = anim.clip.name;
        var state = string.IsNullOrEmpty(clipName) ? null : anim[clipName];
        aa.mState = state;
        if (state != null)
        {
            // The clip is stopped where it is, so that only Update moves its time.
            float time = state.time;
            anim.Stop(clipName);
            state.time = time;
            if (playDirection == Direction.Reverse && state.time == 0f) state.time = state.length;
            else if (playDirection == Direction.Forward && state.time >= state.length) state.time = 0f;
        }
        aa.mNotify = true;
        aa.enabled = true;
        return aa;
    }

    public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
    {
        return Play(anim, clipName, playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
    }

    public static ActiveAnimation Play(Animation anim, Direction playDirection)
    {
        return Play(anim, null, playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
    }
}
