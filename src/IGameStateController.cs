/*
 * Tracks level targets and outcome: ProcessGameState yields playing, win or loss, and each target
 * can be queried as done or by percent.
 */
using System.Collections.Generic;

public interface IGameStateController
{
    void Destroy();
    void OnUserAction();
    GameState ProcessGameState();
    void ProcessTime();
    List<Target> LevelTargets { get; }

    bool IsTargetDone(TargetType target);
    float TargetDonePercent(TargetType target);
}
