/*
 * Drives the visual removal of a jocker candy. The constructor places a pooled explosion effect on
 * the source cell and starts its intro animations. Subclasses send rainbow effects from the source
 * to other cells, and two counters track how many of those have started and ended. ProcessWork
 * waits until the base removal is done and every rainbow has ended, then plays the end animation
 * and removes the source candy, and CloseWork returns the effect object to the pool.
 */
using UnityEngine;

public class BaseJockerRemoveCandiesSubWork : BaseRemoveCandiesSubWork
{
	private int _totalEffectsStarted;

	private int _totalEffectsEnded;

	private bool _jockerRemoved;

	private bool _hideAnimationStarted;

	protected Animation _jockerEffectAnimation;

	/// <summary>
	/// True once the base removal is done and every rainbow effect started so far has reported its
	/// end; subclasses may override this with their own condition.
	/// </summary>
	protected virtual bool StartRemoveJocker => base.IsDone && _totalEffectsEnded >= _totalEffectsStarted;

	public override bool IsDone => base.IsDone && _totalEffectsEnded >= _totalEffectsStarted && _jockerRemoved;

	public BaseJockerRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command)
		: base(fieldView, command)
	{
		_jockerEffectAnimation = ObjectsPool.Instance.GetObject("Prefabs/Effects/JockerExplosionEffect").GetComponent<Animation>();
		ICandyView item = fieldView.CandyViews.GetItem(command.Source.SourceIndex);
		_jockerEffectAnimation.transform.localPosition = item.transform.position - new Vector3(0f, 0f, 1.1f);
		// The middle animation is queued with CompleteOthers, so it begins only after the start
		// animation has finished.
		_jockerEffectAnimation.Play("JarGlowExplosionStartAnimation");
		_jockerEffectAnimation.PlayQueued("JarGlowExplosionMiddleAnimation", QueueMode.CompleteOthers);
	}

	protected bool RemoveCandyWithEffectIfExists(Index2D index)
	{
		// The source cell gets no rainbow and returns false. Any other index returns true even
		// when no candy is there, because the removal only happens later in the effect callback.
		if (index == base.Command.Source.SourceIndex)
		{
			return false;
		}
		PlayRainbowEffect(index, delegate
		{
			RemoveCandyWithCellsIfExists(index, "Match3Effect");
		});
		return true;
	}

	protected void ActivateCandyWithEffect(Index2D index)
	{
		PlayRainbowEffect(index, delegate
		{
			ICandyView item = _fieldView.CandyViews.GetItem(index);
			if (item != null)
			{
				item.EnableActivatedState();
			}
		});
	}

	protected void PlayRainbowEffect(Index2D index, System.Action onEffectComplete = null)
	{
		ObjectsPool.Instance.GetObject("Prefabs/Effects/RainbowEffect").GetComponent<RainbowEffect>().InitializeEffect(base.Command.Source.SourceIndex, index, _fieldView.FieldDimensions, delegate
		{
			_totalEffectsEnded++;
			if (onEffectComplete != null)
			{
				onEffectComplete();
			}
		});
		// The completion callback raises _totalEffectsEnded, so the two counters are equal again
		// once every started effect has finished.
		_totalEffectsStarted++;
	}

	public override void ProcessWork()
	{
		base.ProcessWork();
		// The hide step runs only once. The jocker counts as removed on a later call, after the
		// effect animation has stopped playing.
		if (!_hideAnimationStarted && StartRemoveJocker)
		{
			_jockerEffectAnimation.Play("JarGlowExplosionEndAnimation");
			_hideAnimationStarted = true;
			RemoveCandyWithCellsIfExists(base.Command.Source.SourceIndex);
		}
		else if (!_jockerRemoved && !_jockerEffectAnimation.isPlaying)
		{
			_jockerRemoved = true;
		}
	}

	public override void CloseWork()
	{
		ObjectsPool.Instance.FreeObject(_jockerEffectAnimation.gameObject, "Prefabs/Effects/JockerExplosionEffect");
	}
}
