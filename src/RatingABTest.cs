using UnityEngine;

/// <summary>
/// Asks for a rating on every call of Show once the player has passed level 15 and has not rated
/// yet. The A/B group is drawn once and kept for the statistics.
/// </summary>
public class RatingABTest
{
    private const string ABIndexKey = "RatingABIndex";
    private const string ShowCountKey = "RatingShowCount";
    private const string IsSetKey = "RatingIsSet";
    private const string IsStartedKey = "RatingIsStarted";

    public static int ABIndex
    {
        get
        {
            if (!PlayerPrefs.HasKey(ABIndexKey))
            {
                PlayerPrefs.SetInt(ABIndexKey, Random.Range(0, 2));
            }
            return PlayerPrefs.GetInt(ABIndexKey);
        }
    }

    public static int ShowCount
    {
        get { return PlayerPrefs.GetInt(ShowCountKey, 0); }
    }

    public static bool IsSet
    {
        get { return PlayerPrefs.GetInt(IsSetKey, 0) == 1; }
        set { PlayerPrefs.SetInt(IsSetKey, value ? 1 : 0); }
    }

    public static bool IsStarted
    {
        get { return PlayerPrefs.GetInt(IsStartedKey, 0) == 1; }
        set { PlayerPrefs.SetInt(IsStartedKey, value ? 1 : 0); }
    }

    public bool Show()
    {
        if (!IsStarted || IsSet)
        {
            return false;
        }
        PlayerPrefs.SetInt(ShowCountKey, ShowCount + 1);
        WindowManager.Instance.ShowWidget<PopupRating>();
        return true;
    }
}
