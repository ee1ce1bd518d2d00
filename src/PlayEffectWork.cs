/*
 * Shows one of six explosion effects, with its sound, at a field cell. The effect plays at once,
 * or after the command's timeout through a scheduled task. The work itself counts as done as soon
 * as it is built.
 */
using UnityEngine;

public class PlayEffectWork : BaseFieldWork
{
	private const float EffectsDeltaZ = -1.5f;

	private PlayEffectCommand _command;

	public PlayEffectWork(ICandyFieldView fieldView, PlayEffectCommand command)
		: base(fieldView, command)
	{
		_command = command;
		if (command.Timeout <= 0f)
		{
			PlayEffect();
		}
		else
		{
			TaskManager.Instance.AddTask(new GameFieldActionTask(PlayEffect), command.Timeout);
		}
		// The work is done right away even when the effect is scheduled, so nothing polling IsDone
		// waits for the delayed effect.
		_isDone = true;
	}

	private void PlayEffect()
	{
		// The effect is placed at the cell's world position, 1.5 lower on z.
		Vector3 position = (Vector3)GameFieldHelper.IndexToWorld(_command.FieldIndex, _fieldView.FieldDimensions) + new Vector3(0f, 0f, -1.5f);
		// Any effect value other than these six plays nothing.
		switch (_command.EffectToPlay)
		{
		case PlayEffectCommand.Effects.CrossBlow:
			EffectsManager.PlayEffect("BearExplosionEffect", position);
			GameSoundsManager.PlayCrossBlowEffect();
			break;
		case PlayEffectCommand.Effects.DoubleCrossBlow:
			EffectsManager.PlayEffect("MegaBearExplosionEffect", position);
			GameSoundsManager.PlayDoubleCrossBlowEffect();
			break;
		case PlayEffectCommand.Effects.TwistHorisontalBlow:
			EffectsManager.PlayEffect("TwistStrikeHorizontalEffect", position);
			GameSoundsManager.PlayTwistBlowEffect();
			break;
		case PlayEffectCommand.Effects.TwistVerticalBlow:
			EffectsManager.PlayEffect("TwistStrikeVerticalEffect", position);
			GameSoundsManager.PlayTwistBlowEffect();
			break;
		case PlayEffectCommand.Effects.DoubleTwistBlow:
			EffectsManager.PlayEffect("MegaTwistEffect", position);
			GameSoundsManager.PlayDoubleTwistBlowEffect();
			break;
		case PlayEffectCommand.Effects.CrossTwistBlow:
			EffectsManager.PlayEffect("BearTwistEffect", position);
			GameSoundsManager.PlayCrossTwistBlowEffect();
			break;
		}
	}
}
