/*
 * Sends bees from the world point at the screen's top centre, found through the game camera, to
 * every command index plus the extra targets carried in AdditionalData.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeeHiveRemoveCandiesSubWork : BaseBeeRemoveCandiesSubWork {

    public BeeHiveRemoveCandiesSubWork(ICandyFieldView fieldView, DestroyItemsCommand command) : base(fieldView, command) {
        List<Index2D> targets = (List<Index2D>)command.Source.AdditionalData;
        List<Index2D> indexes = AllIndexesToProcess(null, targets);

        var camera = GameObject.FindObjectOfType<GameCamera>().GetComponent<Camera>();
        var cameraSize = camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height));

        SpawnBees((Vector2)cameraSize, indexes);
    }
}
