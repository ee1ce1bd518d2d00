/*
 * Crystal cell view whose change effect plays the cell animation and spawns a strike effect. The
 * effect is driven in three delayed steps through the task manager.
 */
using UnityEngine;

public class CrystalCellView : BaseCellView {
	public const float RemoveStrikeEffectTimeout = 1;
	public const float ParticlesDeltaZ = -0.5f;

	public CandyColors Color;
	private Animation _anim;

	protected override void Awake() {
		base.Awake();
		_anim = transform.Find("Cell").GetComponent<Animation>();
	}

	public void PlayChangeEffect(Vector3 targetPos) {
		_anim.Play();

		// The effect is created inactive, ParticlesDeltaZ (-0.5) off the crystal's z, and shown
		// only when the first task runs.
		GameObject effectGO = Instantiate(Resources.Load("Prefabs/Effects/CrystalStrike"), transform.position + new Vector3(0, 0, ParticlesDeltaZ), Quaternion.Euler(0, 0, 0)) as GameObject;
		Animation flashAnimation = effectGO.GetComponentInChildren<Animation>();
		effectGO.SetActive(false);
		GameSoundsManager.PlayCrystalStrikeEffect();
		// Steps run after CrystalStrikeTimeout, after CrystalStrikeTime more, and after
		// RemoveStrikeEffectTimeout more. If both field settings were 1 second, they would fire at
		// 1, 2 and 3 seconds. The tween keeps the effect's own z.
		TaskManager.Instance.AddTask(new GameFieldActionTask(delegate {
			effectGO.SetActive(true);
			GameTweenManager.Instance.CrystalStrikeEffectTween(effectGO, new Vector3(targetPos.x, targetPos.y, effectGO.transform.position.z));
		}), FieldSettings.CrystalStrikeTimeout);
		TaskManager.Instance.AddTask(new GameFieldActionTask(delegate {
			effectGO.transform.Find("GlowCircle").gameObject.SetActive(false);
			flashAnimation.Play();
		}), FieldSettings.CrystalStrikeTimeout + FieldSettings.CrystalStrikeTime);
		TaskManager.Instance.AddTask(new GameFieldActionTask(delegate {
			Destroy(effectGO);
		}), RemoveStrikeEffectTimeout+FieldSettings.CrystalStrikeTimeout+FieldSettings.CrystalStrikeTime);
	}
}
