/*
 * Drives the hammer-changer booster by placing a hammer prefab at the target cell. Its effect then
 * raises two signals in turn. The first swaps the candy at that index for the command's new candy,
 * and the second marks the work done. Once the replacement candy view has been added, the next
 * tutorial step is queued.
 */
using UnityEngine;


public class ApplyHammerChangerBoosterWork : BaseChangeCandyWork
{
    private ChangeCandyBoosterCommand _command;
    private GameObject _hammer;

    public ApplyHammerChangerBoosterWork(ICandyFieldView fieldView, ChangeCandyBoosterCommand command) : base(fieldView, command)
    {
        _command = command;
        _hammer = Object.Instantiate(Resources.Load("Prefabs/Models/HammerChanger")) as GameObject;
        
        Vector2 targetPos = GameFieldHelper.IndexToWorld(command.CandyIndex, _fieldView.FieldDimensions);
        _hammer.transform.position = targetPos;

        var effect = _hammer.GetComponentInChildren<HammerChangerEffect>();
        effect.OnCandyChangedPoint += OnCandyChangedPoint;
        effect.OnWorkDonePoint += OnWorkDonePoint;
        
        effect.Initialize(targetPos);

        GameSoundsManager.PlayHammerChangerEffect();
    }
    
    protected override void OnCandyAdded(ICandyView candy)
    {
        CommandsQueue.Instance.Push(new StartNextTutorCommand());
    }
    
    /// <summary>
    /// Each handler detaches itself after its first call, so each signal acts only once for this
    /// work.
    /// </summary>
    private void OnCandyChangedPoint()
    {
        ChangeCandyAtIndex(_command.CandyIndex, _command.NewCandy);
        
        _hammer.GetComponentInChildren<HammerChangerEffect>().OnCandyChangedPoint -= OnCandyChangedPoint;
    }

    private void OnWorkDonePoint()
    {
        _isDone = true;
        
        _hammer.GetComponentInChildren<HammerChangerEffect>().OnWorkDonePoint -= OnWorkDonePoint;
    }
}
