/*
 * Shrinks a UI RectTransform once, in Awake, when the screen is wider than the configured
 * width-to-height ratio. The scale decreases linearly with the amount by which the ratio exceeds
 * that threshold.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIResolutionScaler : MonoBehaviour
{
    public float ScaleFromWidthHeightRatio = 0.6f;
    public float ScaleRatioFactor = 1.5f;
    private void Awake()
    {
        float widthHeightRatio = (float) Screen.width / Screen.height;
        
        if (widthHeightRatio > ScaleFromWidthHeightRatio)
        {
            var rt = GetComponent<RectTransform>();
            // Example: a 1536x2048 screen gives 0.75, so the scale is 1 - (0.75 - 0.6) * 1.5 =
            // 0.775; at 0.6 or below, the scale is not changed.
            var scale = 1 - (widthHeightRatio - ScaleFromWidthHeightRatio) * ScaleRatioFactor;
            rt.localScale = new Vector3(scale, scale, 1);
        }
    }
}
