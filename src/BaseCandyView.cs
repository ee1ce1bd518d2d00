/*
 * Base for candy views, holding an optional nested candy view and a glow child. A nested view
 * attached by Aggregate is reparented under this one and is destroyed through its own DestroyCandy
 * whenever this view is destroyed. The glow object is built from a Resources prefab on the first
 * ShowGlow, reused after that, and hidden whenever the view is disabled. Appearing goes either
 * through the shared tween manager or through the view's own animation, with the caller's callback
 * handed on in both cases.
 */
using System;
using UnityEngine;

public abstract class BaseCandyView : AdvancedGameBehaviour, ICandyView
{
    /// <summary>
    /// Single nested candy view set by Aggregate; cleared by Clear or after it has been destroyed.
    /// </summary>
    protected ICandyView _aggregatedCandy;

    /// <summary>
    /// Null until the first ShowGlow, then kept and toggled active rather than rebuilt.
    /// </summary>
    private GlowEffect _glowEffect;

    protected void Awake()
    {

    }

    public virtual void Clear()
    {
        _aggregatedCandy = null;
    }

    /// <summary>
    /// The field is cleared after the call, so a second destroy finds nothing left to destroy.
    /// </summary>
    protected void DestroyAggregatedCandy(bool withEffects = true)
    {
        if (_aggregatedCandy != null)
        {
            _aggregatedCandy.DestroyCandy(withEffects);
        }

        _aggregatedCandy = null;
    }

    public virtual bool UseDefaultMatchEffect { get { return true; }}

    /// <summary>
    /// The nested view goes through its own DestroyCandy first, so any override it has, such as
    /// pooling, runs before this object is destroyed.
    /// </summary>
    public virtual void DestroyCandy(bool withEffects = true)
    {
        DestroyAggregatedCandy(withEffects);

        Destroy(gameObject);
    }

    public virtual void EnableActivatedState()
    {
        ShowGlow(GlowMode.ShowAndBlink);
    }

    /// <summary>
    /// Replaces any earlier reference without destroying it; reparenting makes the nested view move
    /// with this one.
    /// </summary>
    public void Aggregate(ICandyView other)
    {
        _aggregatedCandy = other;
        other.transform.parent = transform;
    }

    private void OnDisable()
    {
        HideGlow();
    }

    public void HideGlow()
    {
        if (_glowEffect != null)
        {
            _glowEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The new glow is parented here and placed 0.1 toward negative z from this view's origin;
    /// later calls only reactivate it before playing the mode.
    /// </summary>
    public void ShowGlow(GlowMode mode)
    {
        if (_glowEffect == null)
        {
            _glowEffect = (Instantiate(Resources.Load("Prefabs/Effects/GlowEffect")) as GameObject).GetComponent<GlowEffect>();
            _glowEffect.transform.parent = transform;
            _glowEffect.transform.localPosition = new Vector3(0, 0, -0.1f);
        }
        else
        {
            _glowEffect.gameObject.SetActive(true);
        }
        _glowEffect.PlayGlow(mode);
    }

    public virtual void Appear(Action<ICandyView> onComplete)
    {
        GameTweenManager.Instance.AppearCandyTween(this, onComplete);     
    }

    /// <summary>
    /// onComplete is registered through AddLoadAction with a condition: it fires once the default
    /// clip passes half its length (normalized time 0.5) or no animation is playing.
    /// </summary>
    protected void AppearWithAnimation(Action<ICandyView> onComplete, string animationName = null)
    {
        if (animationName != null)
        {
            animation.Play(animationName);
        }
        else
        {
            animation.Play();
        }
        
        AddLoadAction(() => onComplete (this), 
            () => animation[animation.clip.name].normalizedTime > 0.5f || !animation.isPlaying);
    }
}
