/*
 * Moves the object by MovingPerSecond units per second. Once its local x passes DestroyPosX in the
 * direction of travel, it sets x back to SpawnPosX and keeps y and z.
 */
using UnityEngine;

public class GuiCloudAnimator : AdvancedGameBehaviour
{
    public Vector3 MovingPerSecond = Vector3.zero;
    public float DestroyPosX = float.MaxValue;
    public float SpawnPosX = float.MinValue;

	void Awake ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	    transform.Translate(MovingPerSecond * Time.deltaTime);

        if(MovingPerSecond.x > 0 && transform.localPosition.x >= DestroyPosX ||
            MovingPerSecond.x < 0 && transform.localPosition.x <= DestroyPosX)
	        transform.localPosition = new Vector3(SpawnPosX, transform.localPosition.y, transform.localPosition.z);
	}
}
