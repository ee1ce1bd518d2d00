/*
 * Loops a clip registered as "Reminder" on a child Animation. Update waits until a child
 * ActiveAnimation exists and is idle, then starts the loop once. Each Play re-subscribes itself to
 * the finish event so the clip repeats. OnEnable clears the started flag, ends any earlier play
 * and zeroes the animated object's local rotation.
 */
using System.Linq;
using UnityEngine;

public class ReminderAnimation : AdvancedGameBehaviour
{
    private const string AnimationName = "Reminder";

    [SerializeField] private AnimationClip _clip;

    private Animation _anim;

    private ActiveAnimation _activeAnimation;

    private EventDelegate _loop;

    private bool _isStarted;

    private void Awake()
    {
        foreach (var animation in GetComponentsInChildren<Animation>().Where(anim => anim != animation))
        {
            _anim = animation;
        }

        if (_anim == null) _anim = animation;

        _anim.AddClip(_clip, AnimationName);
        _loop = new EventDelegate(Play);
    }

    private void OnEnable()
    {
        _isStarted = false;
        if (_activeAnimation != null)
        {
            _activeAnimation = ActiveAnimation.Play(_anim, AnimationName, AnimationOrTween.Direction.Forward);
            _activeAnimation.Finish();
            _activeAnimation.Reset();
        }
        _anim.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    private void Update()
    {
        if (_isStarted) return;
        _activeAnimation = GetComponentInChildren<ActiveAnimation>();
        // If it is missing or still playing, the check runs again next frame.
        if (_activeAnimation == null || _activeAnimation.isPlaying) return;
        Play();
        _isStarted = true;
    }

    private void Play()
    {
        _activeAnimation = ActiveAnimation.Play(_anim, AnimationName, AnimationOrTween.Direction.Forward);
        _activeAnimation.onFinished.Add(_loop);
    }
}
