/*
 * Animates a looping tutorial hand sprite that fades in and slides between two points. Awake
 * builds the alpha and position tweens, sets them to loop and leaves them disabled. Start hides
 * the object and derives the slide length from the sprite height. Callers set the points with
 * SetLinePoints, which reads that length, before Play restarts both tweens and shows the object.
 */
using UnityEngine;

public class TutorHand : MonoBehaviour
{
    const float Speed = 1f;
    
    TweenAlpha _tweenAlpha;
    TweenPosition _tweenPosition;
    Vector3 _from;
    Vector3 _to;
    float _length;

    GameObject _gameObject;
    Transform _transform;

    UISprite _sprite;

    void Awake()
    {
        _gameObject = gameObject;
        _transform = transform;
        _sprite = GetComponent<UISprite>();

        if (_tweenAlpha == null)
            _tweenAlpha = TweenManager.TweenAlphaStart(gameObject, Speed, 0, Speed) as TweenAlpha;

        if (_tweenPosition == null)
            _tweenPosition = TweenManager.TweenPositionStart(gameObject, UITweener.Method.Linear, Speed, Vector3.zero, Vector3.zero) as TweenPosition;

        _tweenPosition.style = _tweenAlpha.style = UITweener.Style.Loop;

        _tweenPosition.enabled = _tweenAlpha.enabled = false;

    }

    void Start()
    {
        Stop();
        // Half the sprite height scaled by the x scale; for example, a height of 100 at scale 0.8
        // gives 40.
        _length = _sprite.height * transform.localScale.x * 0.5f;
    }

    public void Play()
    {
        StartTween();

        _gameObject.SetActive(true);
    }

    public void Stop()
    {
        _gameObject.SetActive(false);
    }
    
    public void SetLinePoints(Vector2 from, Vector2 to) {
        _from = from;
        _to = to;
        if (_from == _to)
        {
            SetLinePoints(_to);
            return;
        }
        
        _from.x += _length * 0.5f;
        _to.x += _length * 0.5f;
        
    }

    public void SetLinePoints(Vector2 to)
    {
        to.x += _length * 0.5f;

        _from = _to = to;
        // The single-point form starts the slide one length below the target, in local y.
        _from.y -= _length;
    }

    void StartTween()
    {
        _sprite.alpha = 0;
        _tweenPosition.from = _transform.localPosition = _from;
        _tweenPosition.to = _to;

        _tweenAlpha.ResetToBeginning();
		_tweenPosition.ResetToBeginning();
		
        _tweenAlpha.PlayForward();
		_tweenPosition.PlayForward();
    }
}
