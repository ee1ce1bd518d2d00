/*
 * Once in Awake, scales the renderer uniformly so its bounds cover the camera's whole view,
 * measuring the view in world units from two screen corners and dividing by any tk2dCamera zoom.
 */
using UnityEngine;

public class ScaleToFit : MonoBehaviour
{
    public Camera Camera;

    private void Awake()
    {
        Vector3 bottomLeft = Camera.ScreenToWorldPoint(Vector3.zero);
        Vector3 topRight = Camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

        tk2dCamera tkCamera = Camera.GetComponent<tk2dCamera>();
        float invZoom = tkCamera == null ? 1f : 1f / tkCamera.ZoomFactor;

        float screenWidth = topRight.x - bottomLeft.x;
        float screenHeight= topRight.y - bottomLeft.y;

        Renderer spriteRenderer = GetComponent<Renderer>();
        var spriteBounds = spriteRenderer.bounds;
        float spriteWidth = spriteBounds.size.x;
        float spriteHeight = spriteBounds.size.y;

        float scaleX = (invZoom * screenWidth) / spriteWidth;
        float scaleY = (invZoom * screenHeight) / spriteHeight;

        // The larger ratio covers both axes and may crop one, e.g. a 10x6 view over a 5x5 sprite
        // gives 2 and 1.2, so 2.
        float scale = Mathf.Max(scaleX, scaleY);

        transform.localScale = new Vector3(scale, scale, 1f);
    }
}
