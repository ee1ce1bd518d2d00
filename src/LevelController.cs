/*
 * Handles the end of a level. On LevelFinishedEvent it stores the result, unlocks the next level
 * unless a chapter lock is keyed on the played one, and unlocks bonus levels and locks when the
 * star count improves. Start subscribes to the bus and captures the level's stored info; OnDestroy
 * unsubscribes, and both unpause time. A static variant unlocks the level after the last unlocked
 * one.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Whether the finished level is a bonus level; set before the two update methods read it.
    /// </summary>
    private bool _isBonus;

    private void Start()
    {
        EventsBus.AddEventListener(typeof(LevelFinishedEvent), OnLevelFinishedEvent);
        PauseController.Paused = false;

        // Captures the level's stored info as it was before this play.
        GameplaySettings.LastLevelInfo = GameDbController.Instance.GetLevelInfo(GameplaySettings.Level);
    }

    private void OnDestroy()
    {
        PauseController.Paused = false;
        EventsBus.RemoveEventListener(OnLevelFinishedEvent);
    }

    /// <summary>
    /// Stored stars are read before the new result is written, so the final check tests whether
    /// this play beat them; a stored 1 and a finish with 3 trigger the unlock, a finish with 1 does
    /// not.
    /// </summary>
    private void OnLevelFinishedEvent(IEvent @event)
    {
        // Registered only for LevelFinishedEvent in Start, so the cast is expected to succeed.
        var levelFinishedEvent = @event as LevelFinishedEvent;

        var currentLevelInfo = GameDbController.Instance.GetLevelInfo(GameplaySettings.Level);
        // A level with no stored info counts as zero stars.
        var currentLevelStars = (currentLevelInfo != null) ? currentLevelInfo.StarsCount : 0;

        if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel)
        {
            // Finished time-limited levels drop their saved bonus time factor.
            TimeLevelsPrefs.ClearBonusTimeFactor(GameplaySettings.Level);
        }

        _isBonus = GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level);

        // Update meta info
        UpdateCurrentLevelMeta(GameplaySettings.Level, levelFinishedEvent.Score, levelFinishedEvent.Stars);
        UpdateNextLevelMeta(GameplaySettings.Level);

        if (levelFinishedEvent.Stars > currentLevelStars)
        {
            UnlockLevelsHelper.UnlockBonusLevelsAndLocks();
        }

	}


    // PRIVATE


    private void UpdateCurrentLevelMeta(int levelId, int score, int stars)
    {
        // Progress is sent when UpdateLevelInfo returns null or a score lower than this one; bonus
        // levels and logged-out players send nothing.
        var result = GameDbController.Instance.UpdateLevelInfo(new LevelInfo(levelId, score, stars, true, _isBonus, 0), false);

        // Finishing level 15 sets the rating test as started.
        if (levelId == 15) RatingABTest.IsStarted = true;

        if (!_isBonus && SocialNetwork.Get.IsLoggedIn
            && (result == null || score > result.Score))
        {
            SyncGameDynamoDBService.Instance.SendUserLevelProgress(levelId, score, stars);
        }
    }

    /// <summary>
    /// For non-bonus levels with no lock keyed on them in the current chapter, adds levelId + 1
    /// with zero score and stars and records it as last played.
    /// </summary>
    private void UpdateNextLevelMeta(int levelId)
    {
        if (_isBonus) return;

        // Не разблокируем следующий уровень, если он залочен шариком
        if (GameMapMetaManager.Instance.GetChapterLocks(GameplaySettings.Chapter).ContainsKey(levelId))
            return;

        // An existing entry is left untouched, so replaying a level keeps the next level's stored
        // progress.
        if (GameDbController.Instance.GetLevelInfo(levelId + 1) == null)
        {
            // Add to DB new one unlocked level
            GameDbController.Instance.UpdateLevelInfo(new LevelInfo(levelId + 1, 0, 0, false), false);
            GameplaySettings.LastPlayedLevel = levelId + 1;
        }
    }

    /// <summary>
    /// Starts from the last unlocked level instead of the played one and looks up its chapter
    /// itself, but the bonus check uses the current GameplaySettings.Level. LastPlayedLevel is not
    /// changed.
    /// </summary>
    public static void UpdateNextLevelMeta()
    {
        if (GameMapMetaManager.Instance.LevelIsBonus(GameplaySettings.Level)) return;

        var lastUnlockedLevelIndex = GameDbController.Instance.GetLastUnlockedLevelIndex();

        // A last unlocked level with no stars stops the unlock here.
        if(GameDbController.Instance.GetLevelInfo(lastUnlockedLevelIndex).StarsCount <= 0) return;
        
        // Не разблокируем следующий уровень, если он залочен шариком
        if (GameMapMetaManager.Instance.GetChapterLocks(GameMapMetaManager.Instance.GetChapterForLevel(lastUnlockedLevelIndex))
            .ContainsKey(lastUnlockedLevelIndex))
            return;

        if (GameDbController.Instance.GetLevelInfo(lastUnlockedLevelIndex + 1) == null)
        {
            // Add to DB new one unlocked level
            GameDbController.Instance.UpdateLevelInfo(new LevelInfo(lastUnlockedLevelIndex + 1, 0, 0, false), false);
        }
    }
}
