/*
 * Moves a pooled copy to z = -1000 in Awake, and on OnLevelLoaded puts it back where it was
 * created and deactivates it.
 */
using UnityEngine;

public class PulledObjectInitializer : AdvancedBehaviour
{
    private static readonly Vector3 InitPosition = new Vector3(0, 0, -1000);
	
	private Vector3 _position;

	void Awake()
	{
		_position = transform.position;
		transform.position = InitPosition;
	}

    public override void OnLevelLoaded()
	{
		transform.position = _position;
		gameObject.SetActive(false);
	}
}
