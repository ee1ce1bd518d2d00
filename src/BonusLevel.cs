/*
 * Bonus level marker whose click either offers to unlock it or starts the normal level flow, with
 * its stars and availability particle effect driven by its state.
 */
using System;
using UnityEngine;

[Serializable]
public class BonusLevel : BaseLevel
{
	#region Mono

	[SerializeField] 
	private GameObject _knot;

	[SerializeField] 
	private ParticleSystem _availableFX;

	protected override void Awake()
	{
		base.Awake();

		SpriteNames = new[]
		{
			"Checkpoint_bonus_locked",
			"Checkpoint_bonus_unlocked",
			"Checkpoint_bonus_unlocked"
		};
	}
	
	public override void OnClick()
	{
		if(CurrentState == State.Close)
		{
			return;
		}
	
		GameplaySettings.Level = LevelId;
		GameplaySettings.Chapter = GameMapMetaManager.Instance.GetChapterForLevel(LevelId);
		
		GUISoundManager.PlayButtonClickEffect();
		animationBtn.Play(false);
		
		// In the Active state the bonus still has to be unlocked, so the lock popup opens with
		// UnLock as its callback; otherwise the life count decides between the lives popup and the
		// targets popup.
		if (CurrentState == State.Active)
		{
			PopupLock.ShowPopup(UnLock);
		}
		else if (PlayerLifes.Lifes == 0)
		{
			WindowManager.Instance.ShowWidget<PopupLifes>();
		}
		else
		{
			WindowManager.Instance.ShowWidget<PopupTargets>();
		}
	}
	#endregion

	#region Properties

	public override State CurrentState
	{
		set
		{
			base.CurrentState = value;

			LabelActive = false;
			StarsActive = value == State.Open;
			_availableFX.enableEmission = value != State.Close;
		}
	}

	public int LevelId { private get; set; }

	#endregion
}
