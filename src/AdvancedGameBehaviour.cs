/*
 * Caches component lookups behind properties that hide MonoBehaviour's built-in ones. Each getter
 * queries the engine only while its backing field is still null.
 */
using UnityEngine;

public class AdvancedGameBehaviour : AdvancedBehaviour
{
    public new Collider collider
    {
        get
        {
            // Unity's overloaded == reports a destroyed component as null, so a removed Collider
            // is looked up again on the next access. A component that is absent stays null and is
            // queried on every access.
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    public new GameObject gameObject
    {
        get
        {
            if (_gameObject == null)
            {
                _gameObject = base.gameObject;
            }
            return _gameObject;
        }
    }

    public new Transform transform
    {
        get
        {
            if (_transform == null)
            {
                _transform = base.transform;
            }
            return _transform;
        }
    }

    public new Rigidbody rigidbody
    {
        get
        {
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
    }

    public new Animation animation
    {
        get
        {
            if (_animation == null)
            {
                _animation = GetComponent<Animation>();
            }
            return _animation;
        }
    }


    private GameObject _gameObject;
    private Collider _collider;
    private Transform _transform;
    private Rigidbody _rigidbody;
    private Animation _animation;
}
