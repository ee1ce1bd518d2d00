/*
 * Stretches a sprite from a start point toward a target over 0.2 s while fading it. After 0.3 s it
 * calls the completion callback and returns itself to the pool. _isInited gates Update between
 * uses.
 */
using System;
using UnityEngine;

public class RainbowEffect : AdvancedGameBehaviour
{
	private float _totalTime = 0.3f;

	private SpriteRenderer _spriteRenderer;

	private float _spriteWidth;
	private float _startTime;
	private float _targetScale;

	private Action _onComplete;

	private bool _isInited;

	void Awake()
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_spriteWidth = _spriteRenderer.bounds.size.x;
	}

	public void InitializeEffect(Vector2 startPos, Vector2 targetPos, Action onComplete = null)
	{
		_onComplete = onComplete;
		_startTime = Time.time;

		var distance = (targetPos - startPos).magnitude;
		// This is the scale needed to cover the distance, based on the width measured in Awake.
		// Example: a distance of 4 with a width of 1 gives 4, reached at 0.2 s; at 0.1 s the x
		// scale is 2.
		_targetScale = distance/_spriteWidth;
		var angle = Mathf.Atan2((targetPos.y - startPos.y), (targetPos.x - startPos.x))*Mathf.Rad2Deg;
		transform.position = (Vector3)startPos + new Vector3(0, 0, -1);
		transform.localScale = new Vector3(0, 1, 1);
		transform.eulerAngles = new Vector3(1, 1, angle);

		GameSoundsManager.PlayRaindbowEffect();

		_spriteRenderer.color = new Color(1, 1, 1, 1);

        _isInited = true;
	}

	/// <summary>
	/// Converts the grid indices to world points first.
	/// </summary>
	public void InitializeEffect(Index2D startIndex, Index2D endIndex, Vector2 fieldDimensions, Action onComplete = null)
	{
		InitializeEffect(GameFieldHelper.IndexToWorld(startIndex, fieldDimensions), GameFieldHelper.IndexToWorld(endIndex, fieldDimensions), onComplete);
	}

	private void OnComplete()
	{
		if (_onComplete != null)
		{
			_onComplete();
		}

		ObjectsPool.Instance.FreeObject(gameObject, "Prefabs/Effects/RainbowEffect");
		_isInited = false;
	}

	void Update()
	{
	    if (!_isInited)
	    {
	        return;
	    }

	    var currentTime = Time.time - _startTime;
		// Alpha is 1.5 at the start, 1 at 0.15 s, and 0.5 at 0.3 s, when the effect completes.
		_spriteRenderer.color = new Color(1, 1, 1, 3 / 2f - currentTime / _totalTime);

		if (currentTime >= _totalTime)
		{
			OnComplete();
		}

		if (currentTime >= 0.2f)
		{
			return;
		}

		transform.localScale = new Vector3(currentTime*_targetScale/0.2f, 1, 1);
	}
}
