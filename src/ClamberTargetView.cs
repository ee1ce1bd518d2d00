/*
 * Component whose Awake, OnDestroy and PlayGrabEffect bodies are empty, so calling them has no
 * effect.
 */
using UnityEngine;

public class ClamberTargetView : MonoBehaviour
{

    protected void Awake()
    {
    }

    void OnDestroy()
    {

    }
    public void PlayGrabEffect()
    {
    }
}
