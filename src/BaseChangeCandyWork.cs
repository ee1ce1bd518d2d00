/*
 * Swaps the candy at a grid index: a destroy effect plays at that cell, the old view is tweened
 * and destroyed in the tween callback, and the new candy's view is added, with subclasses reacting
 * through OnCandyAdded.
 */
using System;
using UnityEngine;

public abstract class BaseChangeCandyWork : BaseFieldWork
{
    #region AbstractMembers

    protected abstract void OnCandyAdded(ICandyView candy);

    #endregion

    protected BaseChangeCandyWork(ICandyFieldView fieldView, ICommand command) : 
        base(fieldView, command)
    {

    }

    protected void ChangeCandyAtIndex(Index2D index, 
        ICandy newCandy)
    {
        var view = _fieldView.CandyViews.GetItem(index);
        // An empty cell throws before any effect or tween starts.
        if (view == null)
        {
            throw new Exception("Can't cnange empty item!");
        }

        // Play desroy effect
        EffectsManager.PlayEffect("SimpleDesroyEffect",
            GameFieldHelper.IndexToWorld(index, _fieldView.FieldDimensions, 0f, 0f), 
            null);

        // Play scale tween
        GameTweenManager.Instance.ChangeCandyTween(view, 
            (view1) =>
            {
                // On change tween callback 
                view1.DestroyCandy(false);
            });

        AddCandyView(_fieldView, index, newCandy, OnCandyAdded);
    }
}
