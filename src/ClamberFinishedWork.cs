/*
 * Moves a clamber candy that reached its goal onto the clamber target in the scene. The view is
 * shifted toward negative z, then tweened to the target's x and y while keeping its own z. At the
 * end it is destroyed, a grab effect plays, and a move-count update carries the command's
 * remaining moves.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ClamberFinishedWork : BaseFieldWork
{
    private const float FinishDeltaZ = -1.5f;
    
    private ClamberTargetView _clamberTarget;
    private ClamberFinishedCommand _command;
    
    public ClamberFinishedWork(ICandyFieldView fieldView, ClamberFinishedCommand command) : base(fieldView, command)
    {
        _command = command;
        var clamber = _fieldView.CandyViews.GetItem(command.ClamberIndex);
        _clamberTarget = Object.FindObjectOfType<ClamberTargetView>();
        
        // fix for tween z position failure
        clamber.transform.localPosition +=  new Vector3(0, 0, FinishDeltaZ);
        
        GameTweenManager.Instance.MoveClamberToTargetTween(clamber.gameObject,
            new Vector3(_clamberTarget.transform.position.x, _clamberTarget.transform.position.y, clamber.transform.position.z),
            OnTweenFinished);
    }

    /// <summary>
    /// The work is marked done only here, after the tween has ended.
    /// </summary>
    protected virtual void OnTweenFinished(GameObject clamber)
    {
        clamber.GetComponent<ClamberCandyView>().DestroyCandy(false);
        _clamberTarget.PlayGrabEffect();
        
        EventsBus.Publish(new PlayerMovesCountChangedEvent(_command.LeftMoves));
        _isDone = true;
    }
}
