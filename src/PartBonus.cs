/*
 * Booster slot button. An index from 0 to 3 selects the booster's icon and id. The slot is
 * disabled when the current level's tutorial data lists that index, and the toggle shows whether
 * the booster is switched on in gameplay settings.
 */
using UnityEngine;

public class PartBonus : PartInapp
{
	protected override void Init(int index)
	{
		switch (index)
		{
		case 0:
			// Slot 0 holds the time booster on time-limited levels and the moves booster
			// otherwise.
			this._ico.spriteName = (AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "BoosterIconTime" : "BoosterIconMoves");
			this.Id = (AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "booster5" : "booster1");
			break;
		case 1:
			this._ico.spriteName = "BoosterIconTwist";
			this.Id = "booster7";
			break;
		case 2:
			this._ico.spriteName = "BoosterIconBear";
			this.Id = "booster3";
			break;
		case 3:
			this._ico.spriteName = "BoosterIconJocker";
			this.Id = "booster4";
			break;
		}
		this._btn.normalSprite = this._ico.spriteName;
		this._ico.MakePixelPerfect();
		base.Init(index);
	}
	
	public void ChangeBonus(int index)
	{
		this._btn.isEnabled = (!TutorXMLReader.Instance.Data.ContainsKey(GameplaySettings.Level) || !TutorXMLReader.Instance.Data[GameplaySettings.Level].BoostersDisabled.Contains(index));
		this.Init(index);
		this.CheckActivation(index);
		if (!this._btn.isEnabled)
		{
			this.DisableView();
		}
	}

	private void CheckActivation(int index)
	{
		bool enabled = this._toggle.enabled;
		// The toggle is enabled only while its value is set, then restored to its previous state;
		// with a count of zero, the booster is forced off.
		this._toggle.enabled = true;
		if (this._count == 0)
		{
			GameplaySettings.SetBonusState(this.Id, false);
		}
		this._toggle.value = (this._btn.isEnabled && GameplaySettings.IsBonusOn(this.Id));
		this._toggle.enabled = enabled;
	}
	
	private void OnClick()
	{
		this.Buy();
		GameplaySettings.SetBonusState(this.Id, !this._toggle.value);
	}
}
