/*
 * Counts frames within windows of level time lasting about a second, and draws the last completed
 * count as a bold label.
 */
using UnityEngine;

public class FPSDisplayScript : MonoBehaviour
{
    float timeA;
    public int fps;
    public int lastFPS;

    void Start()
    {
        timeA = Time.timeSinceLevelLoad;
    }

    void Update()
    {
        // Frames whose elapsed time is still within one second are counted.
        if (Time.timeSinceLevelLoad - timeA <= 1)
        {
            fps++;
            return;
        }
        else
        {
            // The +1 counts the frame that closes the window; the new window then starts from
            // zero.
            lastFPS = fps + 1;
            timeA = Time.timeSinceLevelLoad;
            fps = 0;
        }
    }
    void OnGUI()
    {
        GUIStyle guiStyle = new GUIStyle(GUI.skin.label);
        guiStyle.alignment = TextAnchor.MiddleCenter;
        guiStyle.fontStyle = FontStyle.Bold;
        guiStyle.fontSize = 30;
        GUI.Label(new Rect(300, 5, 400, 120), "FPS: " + lastFPS, guiStyle);
    }
}
