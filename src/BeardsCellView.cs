/*
 * Cell view that is destroyed in stages. Each Destroy call plays the blast sound and scatters the
 * beads under the next root in DestroyRoots. After the last root is used, the object is removed
 * once DestroyTimeout seconds have passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeardsCellView : BaseCellView {
	public const float DestroyTimeout = 2f;

	public List<GameObject> DestroyRoots;

	private int _currentDestroyRootIndex;

	private void Awake() {
		base.Awake();
	}

	public override void Destroy() {
		GameSoundsManager.PlayBlastBeardsEffect();

		GameObject beardsRoot = DestroyRoots[_currentDestroyRootIndex];
		BlastBeads(beardsRoot);

		// Each call moves on to the next root; with three roots, the third call is the one that
		// schedules removal.
		_currentDestroyRootIndex++;

		if (_currentDestroyRootIndex >= DestroyRoots.Count) {
			TaskManager.Instance.AddTask(new GameFieldActionTask(delegate {
				Destroy(gameObject);
			}), DestroyTimeout);
		}
	}

	private void BlastBeads(GameObject beardsRoot) {
		Transform tr = beardsRoot.transform;
		int num = tr.childCount;
		for (int i = 0; i < num; i++) {
			Transform bead = tr.GetChild(i);

			// Each bead waits a random 0 to 0.5 seconds and flies 10 to 15 units from the root in
			// a random whole-degree direction; for example, angle 90 gives direction (0, 1). Its
			// own Animation, if it has one, plays in the tween's callback.
			float time = Random.Range(0f, 0.5f);
			int angle = Random.Range(0, 360);
			Vector2 vec = new Vector2(Mathf.Cos(angle*Mathf.Deg2Rad), Mathf.Sin(angle*Mathf.Deg2Rad));
			Vector2 targetPos = (Vector2) tr.position + Random.Range(10f, 15f)*vec;
			GameTweenManager.Instance.BlastBeadsTween(bead.gameObject, bead.position, targetPos, time, delegate(GameObject beadGO) {
				Animation anim = beadGO.GetComponent<Animation>();
				if (anim != null) {
					anim.Play();
				}
			});
		}
	}
}
