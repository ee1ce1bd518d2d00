/*
 * Detonates a bomb candy. An explosion effect and sound start at once, and the bomb view is
 * destroyed after BombRemoveTimeout. After BombBlastStartTimeout, every other candy not already
 * tweening is flung outward. The work ends when the explosion animation completes, independent of
 * the candy tweens and the bomb removal.
 */
using System;
using UnityEngine;

public class BlastBombWork : BaseFieldWork
{
    public const float BombRemoveTimeout = 2f;
    
    private BlastBombCommand _command;
    
    public BlastBombWork(ICandyFieldView fieldView, BlastBombCommand command) : base(fieldView, command)
    {
        _command = command;
        var bomb = _fieldView.CandyViews.GetItem(command.BombIndex) as BombCandyView;

        var effect = EffectsManager.PlayEffect("BombSelfDestruction", bomb.transform.position - new Vector3(0, 0, 2));
        TaskManager.Instance.AddTask(new GameFieldActionTask(() => { bomb.DestroyCandy(false); }), BombRemoveTimeout);
        
        effect.AnimationComplete += EffectOnAnimationComplete;

        GameSoundsManager.PlayBombExplosionEffect();
        TaskManager.Instance.AddTask(new RunActionTask(BlastOutAllCandies), FieldSettings.BombBlastStartTimeout);
    }

    private void BlastOutAllCandies()
    {
        var bombPos = GameFieldHelper.IndexToWorld(_command.BombIndex, _fieldView.FieldDimensions);
        // One cell is taken as the field width divided by 9.
        var oneCellSize = _fieldView.FieldDimensions.x / 9f;
        Index2D bombIndex = _command.BombIndex;
        float moveOutAngle = 0;

        _fieldView.CandyViews.ForEach((x, y, candy) =>
        {
            if (candy != null)
            {
                if (x != bombIndex.x || y != bombIndex.y)
                {
                    TweenPosition movingTween = candy.gameObject.GetComponent<TweenPosition>();
                    // A candy that is already moving keeps its current tween and is not blasted.
                    if (movingTween != null && movingTween.enabled)
                    {
                        return;
                    }
                    
                    var pos = candy.transform.localPosition;
                    var dir = (Vector2)pos - bombPos;
                    // The delay grows with distance beyond one cell relative to the field
                    // diagonal, is capped at 0.5 s, and gets a random bonus added. Example: width
                    // 9 and height 9 give a cell size of 1 and a diagonal of about 12.73, so a
                    // candy 4 units away waits 0.5 * 3 / 12.73 ≈ 0.12 s before the bonus.
                    var delay = 0.5f * Mathf.Clamp(((dir).magnitude - oneCellSize) / _fieldView.FieldDimensions.magnitude, 0f, 1f) +
                                UnityEngine.Random.Range(0f, FieldSettings.BombBlastCandiesEffectInMaxBonusTimeout);
                    var angleRad = moveOutAngle * Mathf.Deg2Rad;
                    var closeDir = new Vector2(Mathf.Cos(angleRad), Mathf.Sin(angleRad));
                    // Exit directions do not depend on where the candy sits. Each blasted candy
                    // takes the next angle, starting at 0 degrees and stepping by
                    // BombBlastDeltaAngle in ForEach order, and is sent OutOfFieldCellsCount cells
                    // from the bomb.
                    var moveOutPos = bombPos + oneCellSize * closeDir * FieldSettings.OutOfFieldCellsCount;
                    GameTweenManager.Instance.BlastBombCandyTween(candy, bombPos, moveOutPos, delay, UnityEngine.Random.Range(0f, FieldSettings.BombBlastCandiesEffectOutMaxBonusTimeout));
                    moveOutAngle += FieldSettings.BombBlastDeltaAngle;
                }
            }
        });
    }

    private void EffectOnAnimationComplete(AnimatedEffectController animatedEffectController)
    {
        animatedEffectController.AnimationComplete -= EffectOnAnimationComplete;
        
        _isDone = true;
    }
}
