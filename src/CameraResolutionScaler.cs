/*
 * Sets the tk2d camera's zoom from the GUI resolution index, then rescales that zoom so the level
 * field's larger dimension fits a nine-cell reference. Index 0 also moves the camera down half a
 * cell. Any index outside 0–4 keeps the zoom the camera already has.
 */
using UnityEngine;

public class CameraResolutionScaler : MonoBehaviour {

    private const float HalfCell = .5f;

    void Awake()
    {
        var cam = GetComponent<tk2dCamera>();

        Debug.Log("GUIResolution.ResolutionIndex = " + GUIResolution.ResolutionIndex);
        switch (GUIResolution.ResolutionIndex)
        {
            case 0:
                cam.ZoomFactor = 1;
                transform.position -= new Vector3(0, HalfCell);
                break;
            case 1:
                cam.ZoomFactor = 0.8f;
                break;
            case 2:
                cam.ZoomFactor = 1;
                break;
            case 3:
                cam.ZoomFactor = 1;
                break;
            case 4:
                cam.ZoomFactor = 1;
                break;
        }

        Index2D fieldDimensions = AppModel.LevelModel.Metadata.GetActualFieldDimensions();

        int fieldSize = Mathf.Max(fieldDimensions.x, fieldDimensions.y);
        int minimalSize = 9;

        // The half-cell pad applies only below nine cells, and the sum is a float division. A
        // 9-wide field gives 9/9 = 1, leaving the zoom unchanged; 7 gives 7.5/9 ≈ 0.833, so zoom 1
        // becomes 1.2; 12 gives 12/9 ≈ 1.333, so zoom 1 becomes 0.75.
        float scaleNeededForField = (fieldSize + (fieldSize < minimalSize ? HalfCell : 0)) / minimalSize;

        cam.ZoomFactor /= scaleNeededForField;

        var pos = cam.transform.position;
        // The camera's y is divided by the final zoom factor; x and z are kept.
        cam.transform.position = new Vector3(pos.x, pos.y / cam.ZoomFactor, pos.z);
    }
}
