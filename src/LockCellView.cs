/*
 * Lock cell view with animated parts. Destroy plays each part's removal clip and removes the
 * object after all parts finish.
 */
using System;
using UnityEngine;

public class LockCellView : BaseCellView {
	public Animation[] Parts;

	private int _partsDestroyed;
	public int LifeIndex;

	public override void Destroy() {
		GameSoundsManager.PlayRemoveLockEffect();

		foreach (Animation anim in Parts) {
			Animation curAnim = anim;
			// The clip played is the first one whose name contains "Remove".
			curAnim.Play(GetClipWithString(anim, "Remove").name);
			AddLoadAction(delegate {
					_partsDestroyed++;
				},
				delegate {
					return !curAnim.isPlaying;
				});
		}

		AddLoadAction(delegate {
				Destroy(gameObject);
			},
			delegate {
				// Each part's load action adds one to the counter, and removal waits until the
				// counter equals the part count. With no parts, this is 0 == 0.
				return _partsDestroyed == Parts.Length;
			});
	}

	private AnimationClip GetClipWithString(Animation anim, string str) {
		foreach (AnimationState state in anim) {
			if (state.clip.name.Contains(str)) {
				return state.clip;
			}
		}
		return null;
	}

	public void InitLockedCellView(int lifeIndex) {
		LifeIndex = lifeIndex;
	}
}
