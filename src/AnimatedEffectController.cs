/*
 * Watches this object's animation and particle system each frame and raises AnimationComplete once
 * neither is playing. Enabling the object clears the completed flag, so the event can fire again
 * each time it is re-enabled.
 */
using System;
using UnityEngine;

public class AnimatedEffectController : AdvancedGameBehaviour
{
    protected bool _compleated;
    private ParticleSystem _particleSystem;
    public  event Action<AnimatedEffectController> AnimationComplete;

    protected virtual void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        _compleated = false;
    }

    protected void SetEffectCompleted()
    {
        if (AnimationComplete != null) AnimationComplete(this);
        _compleated = true;
    }

    protected virtual void Update()
    {
        // With neither an animation nor a particle system present, nothing blocks, so completion
        // fires on the first Update.
        if (_compleated ||
            (animation != null && animation.isPlaying) ||
            (_particleSystem != null && _particleSystem.isPlaying))
        {
            return;
        }

        SetEffectCompleted();
    }

}
