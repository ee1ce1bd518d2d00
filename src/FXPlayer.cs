/*
 * Replays the first child Animation from its start in a loop. Start plays it and subscribes
 * RestartAnimation to the finish event, so each finish starts it again, and OnEnable restarts it
 * as well.
 */
using UnityEngine;

public class FXPlayer : MonoBehaviour
{
    private Animation _target;
    private ActiveAnimation _activeAnimation;

    private EventDelegate _onAnimationFinish;

    void Awake()
    {
        _onAnimationFinish = new EventDelegate(RestartAnimation);

        _target = GetComponentInChildren<Animation>();
        
        if ((_target) && (_target.enabled))
            _target.enabled = false;
    }

    void Start()
    {
        RestartAnimation();

        _activeAnimation.onFinished.Add(_onAnimationFinish);
    }

    void OnEnable()
    {
        RestartAnimation();
    }

    void OnDestroy()
    {
        _activeAnimation.onFinished.Remove(_onAnimationFinish);
    }

    void RestartAnimation()
    {
        if (!_target)
            return;

        _activeAnimation = ActiveAnimation.Play(_target, AnimationOrTween.Direction.Forward);

        if (_activeAnimation == null) return;

        // Reset returns the newly started play to its start.
        _activeAnimation.Reset();
    }
}
