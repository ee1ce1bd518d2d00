/*
 * Fades the MixerBody material in over 0.4 s, waits until the child Animation stops or is within
 * 0.4 s of its end, then fades it out.
 */
using UnityEngine;

public class MixerEffect : MonoBehaviour
{
	private const float AnimationTime = 0.4f;

	/// <summary>
	/// This is the shared material of the child named MixerBody, so alpha written here reaches
	/// every renderer that uses it.
	/// </summary>
	private Material _material;

	private float _startTime;
	private Animation _animation;

	//0 - посветление
	//1 - ждет конца анимации
	//2 - потухание

	private int _animationState;

	void Awake()
	{
		_animation = transform.GetComponentInChildren<Animation>();
		_material = UnityUtils.FindChildByName(transform, "MixerBody").GetComponent<Renderer>().sharedMaterial;
		_material.SetColor("_Color", new Color(1, 1, 1, 0));
	}

	void Start()
	{
		_startTime = Time.time;
	}

	private float CurrentTime
	{
		get { return Time.time - _startTime; }
	}

	void Update()
	{
		switch (_animationState)
		{
			case 0: //Уменьшение прозрачности
				if (CurrentTime <= AnimationTime)
				{
					_material.SetColor("_Color", new Color(1, 1, 1, CurrentTime / AnimationTime));
				}
				else
				{
					_material.SetColor("_Color", new Color(1, 1, 1, 1));
					_animationState = 1;
				}
				break;

			case 1: //Анимация руки
				if (!_animation.isPlaying ||
					_animation[_animation.clip.name].time + AnimationTime >= _animation[_animation.clip.name].length)
				{
					_startTime = Time.time;
					_animationState = 2;
				}

				break;

			case 2: //Увеличение прозрачности
				// State 2 is never left. Alpha reaches 0 at 0.4 s into the fade and is still
				// written every frame after that.
				_material.SetColor("_Color", new Color(1, 1, 1, 1 - CurrentTime / AnimationTime));
				break;
		}
	}
}
