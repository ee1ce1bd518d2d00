/*
 * Eases the object's z rotation toward an angle set by RotateToAngle, snapping to it once within
 * one degree and then raising OnRotated once.
 */
using System;
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    [SerializeField] private float _rotationPerSecond;
    private float _speed = 0.1f;

    private float _targetAngle;
    private bool _isActive;

    private float _currentVelocity;

    public event Action OnRotated;

    private void Start()
    {
    }

    public void RotateToAngle(float targetAngle)
    {
        Debug.Log("rotate to " + targetAngle);
        _isActive = true;

        _targetAngle = targetAngle;

        // Shortest angular distance, e.g. from 350 to 10 the raw 340 becomes 20.
        var diff = Mathf.Abs(transform.eulerAngles.z - _targetAngle);

        if (diff > 180)
            diff = Mathf.Abs(360 - diff);

        // _speed is the smoothing time for SmoothDampAngle, so with _rotationPerSecond at 40 that
        // 20-degree turn gets 0.5.
        _speed = diff / _rotationPerSecond;
    }

    public void Update()
    {
        if (!_isActive)
            return;

        var diff = Mathf.Abs(transform.eulerAngles.z - _targetAngle);

        if (diff > 180)
            diff = Mathf.Abs(360 - diff);

        if (diff > 1f)
            transform.eulerAngles = new Vector3(0, 0, Mathf.SmoothDampAngle(transform.rotation.eulerAngles.z, _targetAngle, ref _currentVelocity, _speed));
        else
        {
            transform.eulerAngles = new Vector3(0, 0, _targetAngle);
            _isActive = false;

            if (OnRotated != null)
                OnRotated();
        }
    }
}
