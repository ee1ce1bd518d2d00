/*
 * Spawns a cat-hand effect over the target candy and lets the effect's animation drive the work.
 * Its changed-point event swaps in the new candy, and its done-point event completes the work.
 * Each handler unsubscribes itself after firing once. Adding the changed candy pushes a command to
 * start the next tutorial step.
 */
using UnityEngine;

public class ApplyCatHandChangerBoosterWork : BaseChangeCandyWork {
    private ChangeCandyBoosterCommand _command;
    private GameObject _booster;
    private CatHandChangerEffect _changerEffect;
    public ApplyCatHandChangerBoosterWork(ICandyFieldView fieldView, ChangeCandyBoosterCommand command)
        : base(fieldView, command) {
        _command = command;
        _booster = Object.Instantiate(Resources.Load("Prefabs/Boosters/CatHandChangerBooster")) as GameObject;
        var targetPos = GameFieldHelper.IndexToWorld(command.CandyIndex, _fieldView.FieldDimensions, 0, 0);
        _booster.transform.position = targetPos;
        // Columns with x of 4 or more keep normal scale; lower columns mirror the effect on x,
        // e.g. x=2 gives scale (-1,1,1).
        _booster.transform.localScale = command.CandyIndex.x >= 4 ?
           new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
        _changerEffect = _booster.GetComponent<CatHandChangerEffect>();
        _changerEffect.OnCandyChangedPoint += OnCandyChangedPoint;
        _changerEffect.OnWorkDonePoint += OnWorkDonePoint;
        GameSoundsManager.PlayChangerEffect();
    }

    protected override void OnCandyAdded(ICandyView candy) {
        CommandsQueue.Instance.Push(new StartNextTutorCommand());
    }

    private void OnCandyChangedPoint() {
        ChangeCandyAtIndex(_command.CandyIndex, _command.NewCandy);
        _changerEffect.OnCandyChangedPoint -= OnCandyChangedPoint;
    }

    private void OnWorkDonePoint() {
        _isDone = true;
        _changerEffect.OnWorkDonePoint -= OnWorkDonePoint;
	}
}
