/*
 * Keeps one melody playing across scene loads: a new player carrying the same clip name destroys
 * itself so the old one keeps playing, otherwise it destroys the old player and persists.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BackgroundMelodyPlayer : MonoBehaviour 
{
    protected void Awake()
    {
        var otherPlayer = Array.Find(FindObjectsOfType<BackgroundMelodyPlayer>(), player => player != this);
        if (otherPlayer != null)
        {
            if (otherPlayer.GetComponent<AudioSource>().clip.name == GetComponent<AudioSource>().clip.name)
            {
                Destroy(gameObject);
                return;
            }
            Destroy(otherPlayer.gameObject);
        }
        DontDestroyOnLoad(this);
    }
}
