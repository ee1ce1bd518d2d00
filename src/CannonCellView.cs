/*
 * Cannon cell view with a lock stage and a firing sequence. InitCannonView shows the lock sprite
 * while locks remain, or the base and a wick effect once none are left. StrikeJelly stores the
 * shot cell, target and callback, then rotates the barrel. After rotation, the barrel animation
 * plays and an unscaled CannonStrikeTimeout runs. The shot cell is then moved to the cannon,
 * particles fire and a tween carries it to the target. Only one strike's state is held at a time.
 */
using System;
using UnityEngine;

public class CannonCellView : BaseCellView {
    private const float WickEffectYPos = -0.45f;

    private GameObject _baseView;
    private GameObject _lockView;
    private GameObject _cannon;

    [SerializeField] private ParticleSystem[] _shootParticles;

    private int _currentLocksCount;

    private Action<BaseCellView> _onJellyStriked;
    private BaseCellView _strikedCell;
    private Vector2 _targetPosition;

    protected override void Awake() {
        base.Awake();
        _lockView = transform.Find("Lock").gameObject;
        _baseView = transform.Find("Base").gameObject;
        _cannon = transform.Find("Cannon").gameObject;
    }

    public void InitCannonView(int locksCount) {
        _currentLocksCount = locksCount;
        _baseView.SetActive(locksCount <= 0);
        _lockView.SetActive(locksCount > 0);
        if (locksCount > 0) {
            // The sprite name carries the count; 2 locks gives "cannon_lock_2".
            _lockView.GetComponent<tk2dSprite>().SetSprite("cannon_lock_" + locksCount);
        } else {
            // With no locks, the wick effect is parented to the barrel at WickEffectYPos, so it
            // turns with the barrel.
            AnimatedEffectController anCtrl = EffectsManager.PlayEffect("CannonWickParticles", transform.position);
            anCtrl.transform.parent = _cannon.transform;
            anCtrl.transform.localPosition = new Vector3(0, WickEffectYPos);
        }
    }

    public void RemoveOneLock() {
        // Removing a lock when none are left is ignored.
        if (_currentLocksCount <= 0) {
            return;
        }
        animation.Play();
        EffectsManager.PlayEffect("CannonLockParticles", transform.position);
        // Re-initialising with one fewer lock switches to the base view and wick once the count
        // reaches zero.
        InitCannonView(_currentLocksCount - 1);
    }

    public void StrikeJelly(BaseCellView cellView, Vector2 targetPosition, Action<BaseCellView> onJellyStriked, bool isUpperJelly = false) {
        _onJellyStriked = onJellyStriked;
        _strikedCell = cellView;
        _targetPosition = targetPosition;

        // The angle is measured by Atan2 and shifted by -90 degrees. A target straight above gives
        // 90 - 90 = 0, and a target to the right gives -90.
        float angle = Mathf.Atan2(targetPosition.y - _cannon.transform.position.y, targetPosition.x - _cannon.transform.position.x) * Mathf.Rad2Deg - 90;

        ObjectRotator rotator = _cannon.GetComponent<ObjectRotator>();
        // The handler is subscribed for each strike and removed in OnCannonRotated, so each
        // rotation continues the stored strike once.
        rotator.OnRotated += OnCannonRotated;
        rotator.RotateToAngle(angle);
    }

    private void OnCannonRotated() {
        _cannon.GetComponent<ObjectRotator>().OnRotated -= OnCannonRotated;
        _cannon.GetComponent<Animation>().Play();
        // The unscaled timeout mode keeps this delay independent of the time scale.
        TaskManager.Instance.AddTask(new GameFieldActionTask(OnStrikeReady), FieldSettings.CannonStrikeTimeout, null, TaskManager.TimeoutMode.Unscaled);
    }

    private void OnStrikeReady() {
        // The shot cell is placed at the cannon's x and y with z 0, because the two-argument
        // Vector3 sets z to 0. It is then made visible.
        _strikedCell.transform.position = new Vector3(transform.position.x, transform.position.y);
        _strikedCell.gameObject.SetActive(true);
        foreach (ParticleSystem ps in _shootParticles) {
            ps.gameObject.SetActive(true);
            ps.Play();
        }
        // The cannon-to-target distance is passed to the tween with a target that keeps the shot
        // cell's own z.
        float dist = Vector2.Distance(transform.position, _targetPosition);

        GameTweenManager.Instance.StrikeCannonTween(_strikedCell.gameObject, dist,
        new Vector3(_targetPosition.x, _targetPosition.y, _strikedCell.transform.position.z),OnCellStriked);
    }

    private void OnCellStriked(GameObject shellGo) {
        FinishStrike();
    }

    private void FinishStrike() {
        if (_onJellyStriked != null) {
            _onJellyStriked(_strikedCell);
        }
        // The callback and cell are cleared after the call, so a later strike starts with no
        // leftover state.
        _onJellyStriked = null;
        _strikedCell = null;
    }
}
