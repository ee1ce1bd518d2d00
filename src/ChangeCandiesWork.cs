/*
 * Replaces a list of candies one at a time. ProcessWork waits 0.25 s before the first change and
 * 0.1 s between later ones, and each change can report its index and show a score popup.
 * Completion counts candy views reported as added, not changes issued, so the work stays busy
 * until the last replacement has appeared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChangeCandiesWork : BaseChangeCandyWork
{
    private int _currentChanged;
    private readonly int _totalToChange;
    private float _changeTimeout;
    private int _currentIndexToRemove;
    private readonly ChangeCandiesCommand _command;

    public ChangeCandiesWork(ICandyFieldView fieldView, ChangeCandiesCommand command) : base(fieldView, command)
    {
        _command = command;
        // An empty list gives a total of 0, so IsDone is true at once.
        _totalToChange = command.CandiesToChange.Count;
        
        _changeTimeout = 0.25f;
    }
    
    private bool ChangeCandyWithEffect(Index2D index, ICandy newCandy)
    {
        ChangeCandyAtIndex(index, newCandy);
        
        if (_command.OnCandyChanged != null)
        {
            _command.OnCandyChanged(index);
        }
        
        if (_command.ScoreForCandy > 0)
        {
            var color = newCandy is BaseColoredCandy ? ((BaseColoredCandy)newCandy).Color : (CandyColors?)null;
            PlayScoreEffect(index, _command.ScoreForCandy, color);
        }

        // Always returns true, so the loop in ChangeNextCandy makes at most one change per call.
        return true;
    }
    
    private void ChangeNextCandy()
    {
        KeyValuePair<Index2D, ICandy> indexCandy;
        Index2D index;
        do
        {
            if( _currentIndexToRemove >= _command.CandiesToChange.Count)
            {
                break;
            }
            indexCandy = _command.CandiesToChange[_currentIndexToRemove];
            index = indexCandy.Key;
            indexCandy = _command.CandiesToChange[_currentIndexToRemove++];
        }
        while (!ChangeCandyWithEffect(index, indexCandy.Value));
        
        // Example with three candies: the changes land near 0.25, 0.35 and 0.45 s, each at the
        // first frame where the countdown reaches zero.
        _changeTimeout = 0.1f;
    }
    
    public override void ProcessWork()
    {
        base.ProcessWork();
        
        if (_currentIndexToRemove >= _command.CandiesToChange.Count)
        {
            return;
        }

        _changeTimeout -= Time.deltaTime;
        if (_changeTimeout > 0)
        {
            return;
        }

        ChangeNextCandy();
    }
    
    protected override void OnCandyAdded(ICandyView candy)
    {
        _currentChanged++;
    }

    public override bool IsDone
    {
        get { return _currentChanged  >= _totalToChange; }
    }
}
