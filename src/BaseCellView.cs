/*
 * Base view for a field cell, holding a serialized depth offset and an optional destroy animation.
 * Its child-cell hooks are empty virtuals that subclasses override.
 */
using System;
using UnityEngine;

public class BaseCellView : AdvancedGameBehaviour, ICellView {
	[SerializeField] protected float _deltaDeltaDepth;

	[SerializeField] private bool _playAnimationOnDestroy;

	public float DeltaDepth {
		get {
			return _deltaDeltaDepth;
		}
	}

	protected virtual void Awake() {
	}

	public virtual void DestroyChild(ICell cell) {
	}

	public virtual void AddChild(ICell cellType, ICellView cellView) {
	}

	public virtual ICellView GetChild(ICell cell) {
		return null;
	}

	public virtual ICellView GetChild(Type cellType) {
		return null;
	}

	public virtual void Destroy() {
		// When the flag is set, removal is deferred through a load action whose condition polls
		// the animation, so the object goes only after the animation stops playing.
		if (_playAnimationOnDestroy) {
			animation.Play();
			AddLoadAction(delegate {
					Destroy(gameObject);
				},
				delegate {
					return !animation.isPlaying;
				});
		}
		else {
			Destroy(gameObject);
		}
	}
}
