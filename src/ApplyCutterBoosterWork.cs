/*
 * Spawns the cutter booster prefab at the targeted cell, listens for its effect's candy-removed
 * signal and plays the cutter sound. The work counts as done once that signal arrives.
 */
using UnityEngine;

public class ApplyCutterBoosterWork : BaseFieldWork
{
    private GameObject _booster;
    private Vector3 _targetPos;

    public ApplyCutterBoosterWork(ICandyFieldView fieldView, RemoveCandyBoosterCommand command) : base(fieldView, command)
    {
        _booster = Object.Instantiate(Resources.Load("Prefabs/Boosters/CutterBooster")) as GameObject;
        _targetPos = GameFieldHelper.IndexToWorld(command.Index, _fieldView.FieldDimensions);
        _booster.transform.position = _targetPos;
        
        _booster.GetComponentInChildren<CutterEffect>().OnCandyRemovedPoint += OnCandyRemovedPoint;

        GameSoundsManager.PlayCutterEffect();
    }
    
    public override void CloseWork()
    {
        base.CloseWork();
    }

    /// <summary>
    /// Unsubscribes on the first call, so a repeated signal from the same effect cannot reach this
    /// work again.
    /// </summary>
    private void OnCandyRemovedPoint()
    {
        _isDone = true;
        
        _booster.GetComponentInChildren<CutterEffect>().OnCandyRemovedPoint -= OnCandyRemovedPoint;
    }
}
