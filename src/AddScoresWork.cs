/*
 * Plays a score effect for each entry, at once when its delay is zero or less, otherwise through a
 * delayed task; the work completes without waiting for delayed effects.
 */
using System;

using UnityEngine;

public class AddScoresWork : BaseFieldWork {
	public AddScoresWork(ICandyFieldView fieldView, AddScoreCommand command) : base(fieldView, command) {
        foreach (var info in command.ScoresToAdd) {
            if (info.AddDelay <= 0) {
                PlayScoreEffect(info.Index, info.Score, info.Color);
            } else {
                // Copied so each lambda captures its own entry.
                var copyInfo = info;
                TaskManager.Instance.AddTask(new GameFieldActionTask(() => PlayScoreEffect(copyInfo.Index, copyInfo.Score, copyInfo.Color)), info.AddDelay);
            }
        }
        _isDone = true;
    }
}
