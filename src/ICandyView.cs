/*
 * Scene-side candy contract: destruction with optional effects, clearing, merging with another
 * view, activated and glow display, and an appear animation that reports back through its
 * callback.
 */
using System;
using UnityEngine;

public interface ICandyView
{
    bool UseDefaultMatchEffect { get; }
    void DestroyCandy(bool withEffects = true);
    void Clear();
    GameObject gameObject { get; }
    Transform transform { get; }
    void Aggregate(ICandyView other);
    void EnableActivatedState();
    void ShowGlow(GlowMode mode);
    void HideGlow();
    void Appear(Action<ICandyView> onComplete);
}
