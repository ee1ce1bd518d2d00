/*
 * Sets this object's SpriteRenderer sprite from a per-chapter list of resource paths, picking the
 * entry for GameplaySettings.Chapter when the object wakes.
 */
using UnityEngine;

public class BackgroundLoader : MonoBehaviour {
    
    public string[] BackgroundsForChapters;

	// Use this for initialization
	void Awake () {
        SetSpriteByChapter(GameplaySettings.Chapter);
	}

    /// <summary>
    /// Chapters are 1-based, so chapter 1 loads entry 0; zero, negative or past-the-end chapters
    /// return false and leave the current sprite as it was.
    /// </summary>
    public bool SetSpriteByChapter(int chapter)
    {
        if (chapter <= 0 || chapter > BackgroundsForChapters.Length)
        {
            return false;
        }
        Sprite sprite = Resources.Load<Sprite>(BackgroundsForChapters[chapter-1]);
        
        Debug.Log("Srpite = " + sprite);
        GetComponent<SpriteRenderer>().sprite = sprite;
        return true;
    }
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
