/*
 * Scene-wide singleton that starts the field's animations. Each public method creates a fresh
 * tween object (scale, move, path move or rotate), picks an Inspector curve and a duration, and
 * hands on the caller's callback for when the tween finishes. Every tween here is started with the
 * Linear method, so the curve alone shapes the motion. Partial moves search the curve for the time
 * at which it reaches the wanted fraction and rescale its leading keys. Multi-stage effects chain
 * tweens through finish callbacks or through tasks scheduled on TaskManager.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameTweenManager : MonoBehaviour {

    /// <summary>
    /// Serialized curves assigned in the Inspector, each the easing shape for a tween below; some
    /// serve several, e.g. the cannon rotation curve drives cannon, shell and bee turns.
    /// </summary>
    public AnimationCurve _removeCellCurve;
    public AnimationCurve _removeCandyCurve;
    public AnimationCurve _basketRemoveCandyCurve;
    public AnimationCurve _mixingCandyCurve;
    public AnimationCurve _changeCandyCurve;
    public AnimationCurve _switchCandyCurve;
    public AnimationCurve _switchCandyScaleCurve;
    public AnimationCurve _appearCandyCurve;
    public AnimationCurve _spawnCandyCurve;
    public AnimationCurve _aggregateCandyCurve;
    public AnimationCurve _moveCandyCurve;
    public AnimationCurve _moveInCandyCurve;
    public AnimationCurve _moveOutCandyCurve;
    public AnimationCurve _hintCurve;
    public AnimationCurve _manipulatorDownCurve;
    public AnimationCurve _manipulatorUpCurve;
    public AnimationCurve _candiesBounceUpCurve;
    public AnimationCurve _bearExplosionCurve;
    public AnimationCurve _bombBlastInCandyCurve;
    public AnimationCurve _bombBlastOutCandyCurve;
    public AnimationCurve _crystalStrikeCurve;
    public AnimationCurve _cannonRotationCurve;
    public AnimationCurve _cannonStrikeCurve;
    public AnimationCurve _mudStrikeCurve;
    public AnimationCurve _mudRotationCurve;
    public AnimationCurve _mudScaleCurve;
    public AnimationCurve _mudScaleOutCurve;
    public AnimationCurve _beeMovingCurve;
    public AnimationCurve _clamberMovingCurve;

    /// <summary>
    /// Set by the first instance to wake; later instances destroy their own GameObject, and the
    /// field is cleared only when that first instance is destroyed, so Instance is null before
    /// Awake and after teardown.
    /// </summary>
    private static GameTweenManager _instance;
    public static GameTweenManager Instance { get { return _instance; } }

    private const float MoveCellsLen = 0.5f;

    private void Awake() {
        if (_instance != null) {
            Destroy(gameObject);
        } else {
            _instance = this;
        }
    }

    /// <summary>
    /// Bisects [minTime, maxTime] for the time at which the curve reaches value, keeping the half
    /// on the value's side; the result is right only where the curve rises over that range. Five
    /// iterations return a midpoint on a 1/32 grid: for a linear 0..1 curve and value 0.3 the
    /// midpoints go 0.5, 0.25, 0.375, 0.3125, and 0.28125 is returned. An exact hit collapses both
    /// bounds onto that midpoint.
    /// </summary>
    private float CurveValueToTime(AnimationCurve curve, float value, int iterations = 5, float minTime = 0, float maxTime = 1) {
        var curTime = (minTime + maxTime)/2;
        var controlValue = curve.Evaluate((minTime + maxTime) / 2);
        return iterations > 1 ? CurveValueToTime(curve, value, --iterations, controlValue > value ? minTime : curTime, controlValue < value ? maxTime : curTime) : curTime;
    }

    /// <summary>
    /// Builds the curve for moving only part of the way. It keeps the keys before the time where
    /// original reaches part and divides their values by the curve's value there, so the new curve
    /// ends at exactly 1. It closes with key (1,1) and returns the found time through time so
    /// callers can shorten the duration in proportion. Example: a linear curve with part 0.3 gives
    /// time 0.28125, keeps (0,0) and adds (1,1).
    /// </summary>
    private AnimationCurve GetPartCurve(AnimationCurve original, float part, out float time) {
        var newCurve = new AnimationCurve();
        time = CurveValueToTime(original, part); //5 iterations will be work enough

        float refValue = original.Evaluate(time);
        foreach(var key in original.keys) {
            if(key.time < time) {
                // Key times are divided by time, the time found, so they stay below the closing
                // key. Tangents are copied without rescaling.
                newCurve.AddKey(new Keyframe(key.time / time, key.value / refValue, key.inTangent, key.outTangent));
            }
        }
        newCurve.AddKey(new Keyframe(1.0f, 1.0f));
        return newCurve;
    }

    private void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

    /// <summary>
    /// Shrinks the cell to 1% of its current scale in 0.09 s; nothing here destroys or hides the
    /// object, so callback is the hook for what follows.
    /// </summary>
    public void RemoveCellTween(ICellView target, Action<GameObject> callback = null) {
        new BaseTween().Start(target.gameObject, 0, 0.09f, target.transform.localScale * 0.01f, _removeCellCurve, callback, UITweener.Method.Linear);
    }
  
    /// <summary>
    /// Shrinks the candy to 1% over FieldSettings.RemoveCandiesTime; the GameObject overload below
    /// does the same for objects that are not candy views.
    /// </summary>
    public void RemoveCandyTween(ICandyView target, Action<ICandyView> callback = null) {
        new BaseCandyTween().Start(target, 0, FieldSettings.RemoveCandiesTime, target.transform.localScale * 0.01f, _removeCandyCurve, callback, UITweener.Method.Linear);
    }

    public void RemoveCandyTween(GameObject target, Action<GameObject> callback = null) {
        new BaseTween().Start(target, 0, FieldSettings.RemoveCandiesTime, target.transform.localScale * 0.01f, _removeCandyCurve, callback, UITweener.Method.Linear);
    }

    public void MixingCandyTween(ICandyView target, Vector3 finish, Action<ICandyView> callback = null) {
        new BaseCandyTween().Start(target, 0, FieldSettings.RemoveCandiesOnRandomizingTime, finish, _mixingCandyCurve, callback, UITweener.Method.Linear);
    }

    public void ChangeCandyTween(ICandyView target, Action<ICandyView> callback = null) {
        new BaseCandyTween().Start(target, 0, 0.09f, target.transform.localScale * 0.01f, _changeCandyCurve, callback, UITweener.Method.Linear);
    }

    /// <summary>
    /// Scale is reset to 1% first, so the candy grows from almost nothing to Vector3.one over 0.3 s
    /// after a 0.16 s delay, whatever scale it had before.
    /// </summary>
    public void AppearCandyTween(ICandyView target, Action<ICandyView> callback = null) {
        target.transform.localScale = Vector3.one * 0.01f;
        new BaseCandyTween().Start(target, 0.16f, 0.3f, Vector3.one, _appearCandyCurve, callback, UITweener.Method.Linear);
    }

    public void SpawnCandyTween(ICandyView target, Vector3 finish, Action<ICandyView> callback = null) {
        new MoveCandyTween().Start(target, 0, 0.21f, finish, _spawnCandyCurve, callback, UITweener.Method.Linear);
    }

    /// <summary>
    /// Lowers the candy by 0.5·fieldDimensionsY/9 over 0.03 s, e.g. 0.5 units when fieldDimensionsY
    /// is 9 and 1 unit when it is 18.
    /// </summary>
    public void BasketRemoveCandyTween(ICandyView target, float fieldDimensionsY, Action<ICandyView> callback = null) {
        new MoveCandyTween().Start(target, 0, 0.03f, target.transform.localPosition - new Vector3(0, 0.5f * fieldDimensionsY / 9), _basketRemoveCandyCurve, callback, UITweener.Method.Linear);
    }

    /// <summary>
    /// Final hop after a move: one tween aimed at CandiesBounceDY above the candy's world position,
    /// and only its end passes the view to callback.
    /// </summary>
    private void CandyBounceTweens(ICandyView target, Action<ICandyView> callback = null) {
        var startPos = target.transform.position;
        var height = FieldSettings.CandiesBounceDY;

        new MoveCandyTween().Start(target, 0, FieldSettings.CandiesBounceTime, startPos + new Vector3(0, height), _candiesBounceUpCurve, callback, UITweener.Method.Linear);

    }

    /// <summary>
    /// Plays the leading curvePercent of curve. The percent is clamped to [0,1], GetPartCurve
    /// returns the matching curve time, and the duration becomes fullCurveTime times that time,
    /// e.g. 1 s and 0.3 on a linear curve give 0.28125 s. On finish the candy either bounces before
    /// callback, or callback runs directly when it is not null.
    /// </summary>
    private void InternalMoveCandyTween(ICandyView target, float delay, float curvePercent, float fullCurveTime, Vector3 finish, AnimationCurve curve, bool withBounce, Action<ICandyView> callback = null) {
        var moveTween = new MoveCandyTween();

        float curveTime;
        var newCurve = GetPartCurve(curve, Mathf.Clamp(curvePercent, 0.0f, 1.0f), out curveTime);
        moveTween.Start(target, delay, fullCurveTime * curveTime, finish,
                newCurve, view => {
                    if (withBounce) {
                        CandyBounceTweens(view, callback);
                    } else if (callback != null) {
                        callback(view);
                    }
                }, UITweener.Method.Linear);
    }

    public void MoveCandyTween(ICandyView target, float delay, float curvePercent, float fullCurveTime, Vector3 finish, bool withBounce, Action<ICandyView> callback = null) {
        InternalMoveCandyTween(target, delay, curvePercent, fullCurveTime, finish,
            _moveCandyCurve, withBounce, callback);
    }

    /// <summary>
    /// Same partial-curve timing as InternalMoveCandyTween, always on the general move curve, but
    /// routed through intermediatePoints by PathMoveCandyTween's path overload.
    /// </summary>
    public void MoveCandyTweenWithPath(ICandyView target, float delay, float curvePercent, float fullCurveTime, Vector3 finish, IEnumerable<Vector3> intermediatePoints, bool withBounce, Action<ICandyView> callback = null) {
        var moveTween = new PathMoveCandyTween();

        float curveTime;
        var newCurve = GetPartCurve(_moveCandyCurve, Mathf.Clamp(curvePercent, 0.0f, 1.0f), out curveTime);
        moveTween.Start(target, delay, fullCurveTime * curveTime, finish, intermediatePoints,
                newCurve, view => {
                    if (withBounce) {
                        CandyBounceTweens(view, callback);
                    } else if (callback != null) {
                        callback(view);
                    }
                }, UITweener.Method.Linear);
    }

    /// <summary>
    /// Move-in always ends with the bounce; move-out below never does.
    /// </summary>
    public void MoveInCandyTween(ICandyView target, float delay, float curvePercent, float fullCurveTime, Vector3 finish, Action<ICandyView> callback = null) {
        InternalMoveCandyTween(target, delay, curvePercent, fullCurveTime, finish, _moveInCandyCurve,
            true, callback);
    }

    public void MoveOutCandyTween(ICandyView target, float delay, float curvePercent, float fullCurveTime, Vector3 finish, Action<ICandyView> callback = null) {
        InternalMoveCandyTween(target, delay, curvePercent, fullCurveTime, finish, _moveOutCandyCurve, 
            false, callback);
    }

    /// <summary>
    /// Fixed 0.18 s move that reuses the switch curve.
    /// </summary>
    public void MoveUpClamberCandyTween(ICandyView target, Vector3 finish, Action<ICandyView> callback = null) {
        new MoveCandyTween().Start(target, 0, 0.18f, finish, _switchCandyCurve, callback, UITweener.Method.Linear);
    }

    /// <summary>
    /// The move carries callback, while a parallel scale pulse grows to 1.5 and returns to
    /// Vector3.one in two 0.09 s stages; the second candy's version shrinks to 0.5 instead.
    /// </summary>
    public void SwitchFirstCandyTween(ICandyView target, Vector3 finish, Action<ICandyView> callback = null) {
        new MoveCandyTween().Start(target, 0, FieldSettings.SwitchingCandiesTime, finish, _switchCandyCurve, callback, UITweener.Method.Linear);
        new BaseCandyTween().Start(target, 0, 0.09f, Vector3.one * 1.5f, _switchCandyScaleCurve, view => {
            new BaseCandyTween().Start(target, 0, 0.09f, Vector3.one, _switchCandyScaleCurve, null, UITweener.Method.Linear);
        }, UITweener.Method.Linear);
    }

    public void SwitchSecondCandyTween(ICandyView target, Vector3 finish, Action<ICandyView> callback = null) {
        new MoveCandyTween().Start(target, 0, FieldSettings.SwitchingCandiesTime, finish, _switchCandyCurve, callback, UITweener.Method.Linear);
        new BaseCandyTween().Start(target, 0, 0.09f, Vector3.one * 0.5f, _switchCandyScaleCurve, view => {
            new BaseCandyTween().Start(target, 0, 0.09f, Vector3.one, _switchCandyScaleCurve, null, UITweener.Method.Linear);
        }, UITweener.Method.Linear);
    }

    /// <summary>
    /// AggregateCandiesWork passes the other candy's position with z plus 0.2 as finish; this candy
    /// first moves 0.01 along z, then travels there in 0.21 s.
    /// </summary>
    public void AggregateCandyTween(ICandyView target, Vector3 finish, Action<ICandyView> callback = null) {
        target.transform.localPosition += new Vector3(0, 0, 0.01f);
        new MoveCandyTween().Start(target, 0, 0.21f, finish, _aggregateCandyCurve, callback, UITweener.Method.Linear);
    }

    /// <summary>
    /// timeout is the start delay of the move to explPos.
    /// </summary>
    public void ExplosionCandyTween(ICandyView target, Vector3 explPos, float timeout = 0, Action<ICandyView> callback = null) {
        new MoveCandyTween().Start(target, timeout, FieldSettings.CrossExplosionEffectTime, explPos, _bearExplosionCurve, callback, UITweener.Method.Linear);
    }

    /// <summary>
    /// Two-phase blast: the candy moves to explPos after startTimeout. When that move ends, a task
    /// is scheduled with delay BombBlastCandiesEffectOutTimeout minus startTimeout, e.g. 0.5 minus
    /// 0.2 gives 0.3. The task starts the move to targetPos, which waits a further moveOutTimeout,
    /// and callback runs only at the end of that second move.
    /// </summary>
    public void BlastBombCandyTween(ICandyView target, Vector3 explPos, Vector3 targetPos, float startTimeout = 0, float moveOutTimeout = 0, Action<ICandyView> callback = null) {
        new MoveCandyTween().Start(target, startTimeout, FieldSettings.BombBlastCandiesEffectInTime, explPos, _bombBlastInCandyCurve, obj => {
            var task = new RunActionTask(() => {
                new MoveCandyTween().Start(target, moveOutTimeout, FieldSettings.BombBlastCandiesEffectOutTime, targetPos, _bombBlastOutCandyCurve, callback, UITweener.Method.Linear);
            });
            TaskManager.Instance.AddTask(task, FieldSettings.BombBlastCandiesEffectOutTimeout - startTimeout);
        }, UITweener.Method.Linear);
    }

    /// <summary>
    /// Moves straight to targetPos after startTimeout, over the beads blast time with the bomb
    /// blast-out curve.
    /// </summary>
    public void BlastBeadsTween(GameObject target, Vector3 explPos, Vector3 targetPos, float startTimeout = 0, Action<GameObject> callback = null) {
        new MoveTween().Start(target, startTimeout, FieldSettings.BeadsBlastEffectTime, targetPos, _bombBlastOutCandyCurve, callback, UITweener.Method.Linear);

    }

    public void MoveManpulatorDownTween(GameObject manipulator, Vector3 finish, float moveTime, Action<GameObject> callback = null) {
        new MoveTween().Start(manipulator, 0, moveTime, finish, _manipulatorDownCurve, callback, UITweener.Method.Linear);
    }

    public void MoveManpulatorUpTween(GameObject manipulator, Vector3 finish, float moveTime, Action<GameObject> callback = null) {
        new MoveTween().Start(manipulator, 0, moveTime, finish, _manipulatorUpCurve, callback, UITweener.Method.Linear);
    }

    public void HintStartTween(ICandyView target) {
        var tween = new HintTween();
        tween.Start(target, _hintCurve);
    }

    /// <summary>
    /// Stop builds a new HintTween, not the one Start made, and starts a one-shot scale from the
    /// candy's current scale to Vector3.one.
    /// </summary>
    public void HintStopTween(ICandyView target) {
        var tween = new HintTween();
        tween.Stop(target, _hintCurve);
    }

    public void CrystalStrikeEffectTween(GameObject effect, Vector3 targetPos) {
        new MoveTween().Start(effect, 0, FieldSettings.CrystalStrikeTime, targetPos, _crystalStrikeCurve, null, UITweener.Method.Linear);
    }

    /// <summary>
    /// CannonRotationSpeed goes to RotateTween's rotationSpeed argument, and the turn starts from
    /// the cannon's current Euler angles.
    /// </summary>
    public void RotateCannonTween(GameObject cannon, Vector3 finish, Action<GameObject> callback = null) {
        var tween = new RotateTween();
        tween.Start(cannon, FieldSettings.CannonRotationSpeed, finish, _cannonRotationCurve, callback, UITweener.Method.Linear);
    }
    #region CannonBoosterTween
    public void StrikeCannonTween(GameObject shell, float distance, Vector3 targetPos, Action<GameObject> callback = null) {
        // Move and spin share the time 0.04 per unit of distance; only the move gets callback.
        new MoveTween().Start(shell, 0, FieldSettings.CannonBaseStrikeTime * distance, targetPos, _cannonStrikeCurve, callback, UITweener.Method.Linear);
        var rotateTween = new RotateTween();
        rotateTween.Start(shell, FieldSettings.CannonBaseStrikeTime * distance, new Vector3(0, 0, 360), _cannonRotationCurve, null, UITweener.Method.Linear);
    }
    #endregion
    #region SmallMudBooster
    /// <summary>
    /// Move and spin both use time = MudBaseStrikeTime·distance. The scale grows to one over the
    /// first two thirds of it, then goes to MudStrikeEndScaleFactor over the last third, e.g. time
    /// 0.3 gives 0.2 then 0.1.
    /// </summary>
    public void StrikeMudTween(GameObject shell, float distance, Vector3 targetPos, Action<GameObject> callback = null) {
        var time = FieldSettings.MudBaseStrikeTime * distance;
        new MoveTween().Start(shell, 0, time, targetPos, _mudStrikeCurve, callback, UITweener.Method.Linear);
        var rotateTween = new RotateTween();
        rotateTween.Start(shell, time, new Vector3(0, 0, 360), _mudRotationCurve, null, UITweener.Method.Linear);
        new BaseTween().Start(shell, 0, time * 2 / 3, Vector3.one, _mudScaleCurve, obj => {
            new BaseTween().Start(obj, 0, time / 3, Vector3.one * FieldSettings.MudStrikeEndScaleFactor, _mudScaleOutCurve, null, UITweener.Method.Linear);
        }, UITweener.Method.Linear);
    }
    #endregion
    #region CastAttackBooster
    public void AttackBeeTween(GameObject beeAttackEffect, Vector3 targetPos, Action<GameObject> callback = null) {
        var beeStartPos = beeAttackEffect.transform.position;
        // Distance and duration use only x and y, so z differences add no flight time.
        var distance = Vector2.Distance(beeStartPos, targetPos);
        var moveTime = FieldSettings.BeeBaseFlyTime * distance;
        // Direction from target back to start in degrees, plus 90 and BeeDeltaAngle; e.g. a target
        // straight to the right gives atan2(0,-d)=180°, so 270 plus the delta.
        var angle = (float) ((System.Math.Atan2(beeStartPos.y - targetPos.y, beeStartPos.x - targetPos.x) / Math.PI) * 180.0f + 90.0f + FieldSettings.BeeDeltaAngle);
        var midPoints = new List<Vector3>();

        // Path points use the circle whose diameter joins start and target; deltaPos is one
        // eleventh of the straight segment, so step i+1 stays between the ends, and the square
        // root stays defined, while i+1 ≤ 11.
        var deltaPos = (targetPos - beeStartPos) / 11;
        var centerPoint = (targetPos + beeStartPos) / 2;
        var radius = distance / 2;
        // Random sign picks which side of the circle the bee bulges toward.
        var ifCosinus = UnityEngine.Random.value < 0.5 ? -1 : 1;
        for (int i = 0; i < FieldSettings.BeePathIntermediatePointsCount; i++) {
            var cur = beeStartPos + deltaPos * (i + 1);
            float newX, newY;
            // Steps along the axis with the larger change and solves the circle for the other
            // coordinate; e.g. start (0,0), target (11,0), i=0 gives x=1 and
            // y=±√(5.5²−4.5²)=±3.16.
            if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y)) {
                newX = beeStartPos.x + deltaPos.x * (i + 1);
                newY = centerPoint.y + ifCosinus * Mathf.Sqrt(radius * radius - Mathf.Pow(newX - centerPoint.x, 2));
            } else {
                newY = beeStartPos.y + deltaPos.y * (i + 1);
                newX = centerPoint.x + ifCosinus * Mathf.Sqrt(radius * radius - Mathf.Pow(newY - centerPoint.y, 2));
            }
            // Each stored point lies halfway between the circle point and the straight-line point,
            // so the arc bulges half as far; the example gives (1, ±1.58), with z taken from the
            // line.
            midPoints.Add(new Vector3((newX + cur.x)/2, (newY + cur.y) / 2, cur.z));
        }
        var moveTween = new MoveTween();
        moveTween.StartWithPath(beeAttackEffect, 0, moveTime, targetPos, midPoints, _beeMovingCurve, callback, UITweener.Method.Linear);
        // Turning happens only for flights of at least 0.8. The bee turns to angle using
        // 0.45·moveTime, then a task delayed by 0.1·moveTime turns it back to 0 if angle is
        // positive or 360 otherwise, using another 0.45·moveTime; the three parts add up to
        // moveTime.
        if (moveTime >= 0.8) {
            var rotateTween = new RotateTween();
            rotateTween.Start(beeAttackEffect, moveTime * 0.45f, 
                new Vector3(0, 0, angle), _cannonRotationCurve, o => {
                    var task = new RunActionTask(() => {
                        var rotate2Tween = new RotateTween();
                        rotate2Tween.Start(beeAttackEffect, moveTime * 0.45f,
                            new Vector3(0, 0, angle > 0 ? 0 : 360), _cannonRotationCurve, null, UITweener.Method.Linear);
                    });
                    TaskManager.Instance.AddTask(task, moveTime * 0.1f);
                }, UITweener.Method.Linear);
        }
    }
    #endregion

    /// <summary>
    /// Same half-bulge arc as the bee, but always on the positive-root side with
    /// ClamberPathIntermediatePointsCount points; duration is ClamberFinishedMoveTime times the 2D
    /// distance, and there is no turning.
    /// </summary>
    public void MoveClamberToTargetTween(GameObject clamber, Vector3 targetPos, Action<GameObject> callback = null) {
        var clamberStartPos = clamber.transform.position;
        var distance = Vector2.Distance(clamberStartPos, targetPos);
        var midPoints = new List<Vector3>();
        var deltaPos = (targetPos - clamberStartPos) / 11;
        var centerPoint = (targetPos + clamberStartPos) / 2;
        var radius = distance / 2;
        for (int i = 0; i < FieldSettings.ClamberPathIntermediatePointsCount; i++) {
            var cur = clamberStartPos + deltaPos * (i + 1);
            float newX, newY;
            if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y)) {
                newX = clamberStartPos.x + deltaPos.x * (i + 1);
                newY = centerPoint.y + Mathf.Sqrt(radius * radius - Mathf.Pow(newX - centerPoint.x, 2));
            }
            else {
                newY = clamberStartPos.y + deltaPos.y * (i + 1);
                newX = centerPoint.x + Mathf.Sqrt(radius * radius - Mathf.Pow(newY - centerPoint.y, 2));
            }
            midPoints.Add(new Vector3((newX + cur.x) / 2, (newY + cur.y) / 2, cur.z));
        }
        var moveTween = new MoveTween();
        moveTween.StartWithPath(clamber, 0, FieldSettings.ClamberFinishedMoveTime * distance, targetPos, midPoints, _clamberMovingCurve, callback, UITweener.Method.Linear);
    }
}
