/*
 * Base for field works. It holds the field view and a done flag that derived works set. It also
 * provides helpers to create a candy view in a cell, publish target-count updates for a removed
 * candy, and show a score popup while adding score. The command given to the constructor is not
 * kept here, so derived works store their own copy.
 */
using UnityEngine;

public abstract class BaseFieldWork : IFieldWork
{
    /// <summary>
    /// Virtual so that works which count progress, such as ChangeCandiesWork and MixingCandiesWork,
    /// can compute completion instead of reading _isDone.
    /// </summary>
    public virtual bool IsDone { get { return _isDone; } }
    protected readonly ICandyFieldView _fieldView;
    
    protected bool _isDone;
    
    protected BaseFieldWork(ICandyFieldView fieldView, ICommand command)
    {
        _fieldView = fieldView;
    }

    public virtual void ProcessWork()
    {
    }

    public virtual void CloseWork()
    {
    }
    
    public override string ToString()
    {
        return GetType().Name;
    }

    /// <summary>
    /// A colored candy decrements its color's target, and a candy whose type maps to a target
    /// decrements that one too, so one candy can publish two updates.
    /// </summary>
    protected void UpdateRemoveTargets(ICandyView candyView)
    {
        if (candyView is BaseColoredCandyView)
        {
            EventsBus.Publish(new UpdateTargetsEvent(TartesHelper.TargetTypeFromColor((candyView as BaseColoredCandyView).Color), -1));
        }

        var targetType = TartesHelper.TargetTypeFromCandyType(candyView);
        if (targetType != null)
        {
            var type = targetType.Value;
            
            EventsBus.Publish(new UpdateTargetsEvent(type, -1));
        }
    }

    protected void PlayScoreEffect(Index2D index, int score, CandyColors? color = null)
    {
        // Zero or negative scores show no effect and add no score.
        if (score <= 0)
        {
            return;
        }
        
        EffectsManager.PlayEffect("ScoreEffect", (Vector3)GameFieldHelper.IndexToWorld(index, _fieldView.FieldDimensions) + new Vector3(0, 0, -1), effect =>
        {
            effect.GetComponent<ScoreEffect>().SetUpScore(score, color);
        });
        
        EventsBus.Publish(new AddScoresEvent(score));
    }   

    protected void AddCandyView(ICandyFieldView fieldView, Index2D index, ICandy candy, System.Action<ICandyView> onCandyAdded)
    {
        var view = ViewFactory.CreateCandyView(candy);
        var viewTransform = view.transform;
        viewTransform.parent = fieldView.transform;
        viewTransform.localPosition = GameFieldHelper.IndexToWorld(index, fieldView.FieldDimensions);
        // The view starts at 1% scale and hands onCandyAdded to Appear. The grid slot is filled
        // right away below, without waiting for the appearance.
        viewTransform.localScale = Vector3.one * 0.01f;
        view.Appear(onCandyAdded);

        
        fieldView.CandyViews.SetItem(index, view);
    }
}
