/*
 * Shows the level task popup with the move or time limit, each level target and a localized task
 * message, and closes itself the way its self-closing base does. Translate picks a grammatical
 * form of the measure word from the limit's last digits and fills an item placeholder for light-up
 * levels. Close hands off to the tutorial manager before running the base close.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupTask : PopupSelfClosing
{
	private PartTargetShow [] _targets;

	private enum wordForm
	{
		Form_1,
		Form_2_4,
		Form_5_0
	}
	
	private wordForm _form;
    private List<Target> _levelTargets; 

	protected override void Init ()
	{
		base.Init ();
        _levelTargets = TargetTypesHelper.GetTargets(AppModel.LevelModel.Metadata, true, true);
        // One target part is built per target here; SetupLevelTargets later indexes these parts by
        // target position, so there must be at least as many parts as targets in the list it
        // reads.
        CreateGroup<PartTargetShow>(_levelTargets.Count);
		_targets = Body.GetComponentsInChildren <PartTargetShow> ();
    }

	public override void Show ()
	{
		base.Show ();
		Labels ["AmountLabel"].text = (AppModel.LevelModel.Metadata.IsTimeLimitedLevel 
            ? AppModel.LevelModel.Metadata.TimeLimit 
            :  AppModel.LevelModel.Metadata.MoveLimit).ToString();

		SetupLevelTargets ();
		Statistic.FirstTimeWindowOpened("PopupTask");
	}

	private void SetupLevelTargets ()
	{
        _levelTargets = TargetTypesHelper.GetTargets(AppModel.LevelModel.Metadata, true, true);
        for(int i = 0; i < _levelTargets.Count; ++i)
        {
            var target = _targets[i];
            target.SetupTargetInfo(_levelTargets[i]);
            target.Show();
        }
	}

	protected override void Translate (IEvent @event = null) 
	{
		_form = FindForm (AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? AppModel.LevelModel.Metadata.TimeLimit.ToString () : AppModel.LevelModel.Metadata.MoveLimit.ToString ());
		// The message key is the game mode's numeric value plus one, so mode 0 reads taskMessage1.
		string message = Translator.Translate ("taskMessage" + ((int)AppModel.LevelModel.Metadata.GameMode + 1));
		if (AppModel.LevelModel.Metadata.GameMode == GameMode.LightUp) {
			var item = AppModel.LevelModel.Metadata.LightUpItems[0].Id;
			// Glass and Licorice leave any {item} placeholder in the message unreplaced.
			switch (item)
			{
				case (int)TileTypeId.Glass:
				case (int)TileTypeId.Licorice:
					break;
				case (int)TileTypeId.Jelly:
				case (int)TileTypeId.DoubleJelly:
					message = message.Replace ("{item}", Translator.Translate ("taskJelly"));
					break;
				case (int)TileTypeId.Bubble:
					message = message.Replace ("{item}", Translator.Translate ("taskBubble"));
					break;
				case (int)TileTypeId.Ice:
					message = message.Replace ("{item}", Translator.Translate ("taskIce"));
					break;
				case (int)TileTypeId.IceFish:
					message = message.Replace ("{item}", Translator.Translate ("taskMud"));
					break;
			}
		}

		Labels ["PopupName"].text = Translator.Translate ("taskPopupName");
		Labels ["Message"].text = message;
		// The enum name is appended, which gives keys such as taskMeasureMoveForm_2_4.
		Labels ["MeasureLabel"].text = Translator.Translate ("taskMeasure"+ (AppModel.LevelModel.Metadata.IsTimeLimitedLevel ? "Time" : "Move") + _form);
	}

	protected override void Close ()
	{
        TutorManager.LockButton(true);
	    TutorManager.Instance.Show(null);

		base.Close ();
	}

	private wordForm FindForm (string amount)
	{
		// Reads the last two digits: 11 to 14 give Form_5_0; otherwise the last digit decides, so
		// 21 gives Form_1, 112 gives Form_5_0 and 3 gives Form_2_4.
		int value = int.Parse (amount.Length > 2 ? amount.Substring (amount.Length - 2) : amount);
		if (value > 10 && value < 15)
			return wordForm.Form_5_0;
		if (amount.Length > 1) {
			value = value % 10;
		}
		if (value == 1)
			return wordForm.Form_1;
		if (value > 1 && value < 5)
			return wordForm.Form_2_4;
		return wordForm.Form_5_0;		  
	}
}
