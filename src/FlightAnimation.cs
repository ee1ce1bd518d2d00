/*
 * Loops a clip registered as "Flight" on a child Animation once the attached UIToggle turns on.
 * The toggle handler only raises a flag. The next Update hooks Play onto the finish of the child's
 * existing ActiveAnimation and adds the clip, and each Play then re-subscribes itself so the clip
 * repeats.
 */
using UnityEngine;

public class FlightAnimation : AdvancedGameBehaviour
{
    private const string AnimationName = "Flight";

    [SerializeField] private AnimationClip _clip;

    private Animation _anim;

    private ActiveAnimation _activeAnimation;

    private EventDelegate _loop;
    
    private UIToggle _toggle;

    private bool _isStarted;
    
    private void Awake()
    {
        _loop = new EventDelegate(Play);
        _toggle = GetComponent<UIToggle>();
        EventDelegate.Add(_toggle.onChange, Toggle);
    }

    private void Toggle()
    {
        _isStarted = _toggle.value;
    }
    public void Update()
    {
        if (!_isStarted) return;
        _activeAnimation = GetComponentInChildren<ActiveAnimation>();
        _activeAnimation.onFinished.Add(_loop);
        _anim = GetComponentInChildren<Animation>();
        _anim.AddClip(_clip, AnimationName);
        // Cleared so this setup runs once for each time the toggle turns on.
        _isStarted = false;
    }

    private void Play()
    {
        _activeAnimation = ActiveAnimation.Play(_anim, AnimationName, AnimationOrTween.Direction.Forward);
        _activeAnimation.onFinished.Add(_loop);
    }
}
