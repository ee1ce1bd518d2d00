/*
 * Keeps the player's progress in step with a remote store reached through GameDynamoDBProvider. It
 * acts only when the provider is ready, and for the player's own data only when the social network
 * user is logged in. Synchronize fetches each friend's level progress one friend at a time, then
 * pushes unsynced own levels one at a time, then reconciles bonus lives and raises OnSycnhronized.
 * RestoreUserProgress runs the reverse path: it fetches the player's remote levels, merges the
 * better-scored ones into the local database, then restores bonus lives and raises OnRestored.
 * Each step of a chain starts only from the previous request's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SyncGameDynamoDBService : MonoBehaviour
{
    /// <summary>
    /// Once more than a day has passed since the last recorded sync, Auto mode refetches all friend
    /// levels.
    /// </summary>
    private static TimeSpan AutoFullSyncPeriod = new TimeSpan(1, 0, 0, 0);
    private const string LastFullSyncTimeKey = "LastFullSyncTimeKey";
    /// <summary>
    /// Remote bonus-life count that means infinite lives. A remote value at or above it turns on
    /// infinite lives locally, and local infinite lives are sent as this count.
    /// </summary>
    public const int InfinityLivesRemoteCount = 999;
    
    #region [Singleton]
    private static SyncGameDynamoDBService _instance;
    /// <summary>
    /// The instance is created lazily on a new GameObject on first access, and Awake's
    /// DontDestroyOnLoad keeps it across scene loads.
    /// </summary>
    public static SyncGameDynamoDBService Instance
    {
        get
        {
            if (_instance == null)
            {
                var instanceHolder = new GameObject("SyncGameDynamoDBService");
                _instance = instanceHolder.AddComponent<SyncGameDynamoDBService>();
            }
            
            return _instance;
        }
    }
    
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
    #endregion
    
    public event Action OnSycnhronized;
    public event Action OnRestored;
    
    public enum SyncMode
    {
        Auto,
        FullSync,
        JustNewFriendsLevels
    }

    public bool SyncAvailable()
    {
        return GameDynamoDBProvider.Instance.IsReady();
    }

    /// <summary>
    /// Without readiness or login this returns without sending, and a level is marked synced only
    /// after the remote side reports success.
    /// </summary>
    public void SendUserLevelProgress(int levelId, int score, int starsCount)
    {
        if (!GameDynamoDBProvider.Instance.IsReady() || !SocialNetwork.Get.IsLoggedIn)
        {
            return;
        }

        GameDynamoDBProvider.Instance.PushLevelProgress(SocialNetwork.Get.UserId,
            levelId,
            score,
            starsCount,
            status => 
            {
                if (status)
                {
                    GameDbController.Instance.SetLevelToSynced(levelId);
                }
            });
    }

    public void SendUserItems()
    {
        // Passing false stops the remote-check path from raising OnSycnhronized, though the event
        // may still fire before the request when no lives sync is pending.
        SendNotSyncedPlayerItems(false);
    }

    public void RestoreUserProgress(Action<bool> onEnded)
    {
        if (!GameDynamoDBProvider.Instance.IsReady() || !SocialNetwork.Get.IsLoggedIn)
        {
            if (onEnded != null)
            {
                onEnded(false);
            }
            return;
        }

        var gdmprovider = GameDynamoDBProvider.Instance;
        // A minLevelId of -1 asks for every level, the same value a full friend sync uses.
        gdmprovider.GetFriendProgress(
            SocialNetwork.Get.UserId, -1,
            progressList =>
                {
                    var levelInfos = new List<LevelInfo>();
                    int maxUnlockedlevel = 0;
                    foreach (var friendProgress in progressList)
                    {
                        levelInfos.Add(new LevelInfo(friendProgress.levelId, friendProgress.score, friendProgress.starsCount, true, false, 0));
                        // Bonus levels are left out of the maximum so that the unlock entry
                        // follows the main progression. Example: remote levels 1 to 12 plus a
                        // bonus level give 13, which is added with zero score when the local
                        // database has no entry for it.
                        if (friendProgress.levelId > maxUnlockedlevel && !GameMapMetaManager.Instance.LevelIsBonus(friendProgress.levelId))
                        {
                            maxUnlockedlevel = friendProgress.levelId;
                        }
                    }

                    if (levelInfos.Count > 0)
                    {
                        int nextMaxUnlockdlevel = maxUnlockedlevel+1;
                        
                        if (GameDbController.Instance.GetLevelInfo(nextMaxUnlockdlevel) == null)
                        {
                            levelInfos.Add(new LevelInfo(nextMaxUnlockdlevel, 0, 0, false, false, 0));
                        }

                        UpdateUserProgress(levelInfos);
                    }
                    
                    // Items are restored even when no remote levels came back, while a failed
                    // level fetch skips them and reports false.
                    RestorePlayerItems(onEnded);
                },
            error =>
            {
                if (onEnded != null)
                {
                    onEnded(false);
                }
            });
    }

    public void RestorePlayerItems(Action<bool> onEnded)
    {
        if (!GameDynamoDBProvider.Instance.IsReady() || !SocialNetwork.Get.IsLoggedIn)
        {
            if(onEnded != null)
            {
                onEnded(false);
            }
            return;
        }

        var currentFbId = SocialNetwork.Get.UserId;

        var gdmprovider = GameDynamoDBProvider.Instance;
        gdmprovider.GetUserItems(currentFbId,
            currentRemoteUserItems =>
                {
                    var localBonusLifes = PlayerLifes.BonusLifes;
                    // Remote lives can only raise the local count, and nothing changes while local
                    // lives are already infinite.
                    if (!PlayerLifes.IsLifesInfinite && currentRemoteUserItems.bonusLives > localBonusLifes)
                    {
                        if (currentRemoteUserItems.bonusLives >= InfinityLivesRemoteCount)
                        {
                            PlayerLifes.SetInfiniteLifes();
                        }
                        else
                        {
                            PlayerLifes.SetExtraLifes(currentRemoteUserItems.bonusLives);
                        }
                        PlayerLifes.LivesSyncRequired = false;
                    }
                    
                    // On success onEnded(true) runs first and OnRestored second, while the error
                    // path only reports false.
                    if (onEnded != null)
                    {
                        onEnded(true);
                    }

                    if (OnRestored != null)
                    {
                        OnRestored();
                    }
                },
            error =>
            {
                if (onEnded != null)
                {
                    onEnded(false);
                }
            });
    }

    /// <summary>
    /// Returns false only when the provider is not ready, so true means the chain has started, not
    /// finished. Own levels are pushed after the friend chain ends, whether it succeeded or failed.
    /// </summary>
    public bool Synchronize(string[] friendIds, SyncMode mode = SyncMode.Auto)
    {
        Debug.Log("Synchronize");
        if (!SyncAvailable())
        {
            return false;
        }
        
        if (friendIds == null || friendIds.Length == 0)
        {
            SendNotSyncedUserLevelsProgress();
            return true;
        }

        SyncFriendsProgressInternal(friendIds, mode, 0,
            syncStatus => SendNotSyncedUserLevelsProgress());
        
        return true;
    }

    /// <summary>
    /// Only remote entries missing locally or with a higher score are written, and bonus levels and
    /// locks are unlocked afterwards.
    /// </summary>
    private void UpdateUserProgress(List<LevelInfo> levelInfos)
    {
        var localLevelInfos = GameDbController.Instance.GetPlayerLevelsInfos();
        var levelInfosToInsert = GetLevelsToInsert(levelInfos, localLevelInfos);
        GameDbController.Instance.UpdateLevelInfos(levelInfosToInsert, true);
        UnlockLevelsHelper.UnlockBonusLevelsAndLocks();
    }

    private List<LevelInfo> GetLevelsToInsert(List<LevelInfo> levelInfos, List<LevelInfo> dbLevelInfos)
    {
        var levelsToSend = new List<LevelInfo>();

        foreach (var levelInfo in levelInfos)
        {
            var dbLevelInfo = dbLevelInfos.Find(info => info.LevelId == levelInfo.LevelId);
            // Equal scores keep the local entry. Example: local 500 against remote 500 is skipped,
            // while remote 600 is taken.
            if (dbLevelInfo == null || dbLevelInfo.Score < levelInfo.Score)
            {
                levelsToSend.Add(levelInfo);
            }
        }

        return levelsToSend;
    }

    private void SyncFriendsProgressInternal(string[] friendIds, SyncMode mode, int currentIndex, Action<bool> onSyncEnded)
    {
        var currFrId = friendIds[currentIndex];
        int minLevelId = -1;
        // Auto is resolved on the first friend, and the resolved mode is passed to every later
        // call, so all friends in one run share it. The missing-key default is DateTime.MinValue,
        // so when it parses back the first auto sync is a full one.
        if (mode == SyncMode.Auto)
        {
            var lastFullSyncTime = PlayerPrefs.GetString(LastFullSyncTimeKey, DateTime.MinValue.ToString()).ParseDateTimeOrGetNow();
            mode = DateTime.Now - lastFullSyncTime > AutoFullSyncPeriod 
                ? SyncMode.FullSync 
                : SyncMode.JustNewFriendsLevels;
        }

        switch (mode)
        {
            case SyncMode.FullSync:
                {
                    minLevelId = -1;
                }
                break;
            case SyncMode.JustNewFriendsLevels:
                {
                    // Only levels above the friend's highest finished level are requested.
                    minLevelId = GameDbController.Instance.GetFriendMaxFinishedLevel(currFrId) + 1;
                }
                break;
        }

        GameDynamoDBProvider.Instance.GetFriendProgress(friendIds[currentIndex], minLevelId,
            progressList =>
                {
                    var levelInfos = new List<LevelInfo>();
                    foreach (var friendProgress in progressList)
                    {
                        levelInfos.Add(new LevelInfo(friendProgress.levelId, friendProgress.score, friendProgress.starsCount, false, false, 0));
                    }
    
                    GameDbController.Instance.UpdateFriendLevelInfos(currFrId, levelInfos);
                    if (currentIndex + 1 < friendIds.Length)
                    {
                        SyncFriendsProgressInternal(friendIds, mode, currentIndex + 1, onSyncEnded);
                    }
                    else
                    {
                        // The time is saved after every completed chain, whichever mode ran.
                        PlayerPrefs.SetString(LastFullSyncTimeKey, DateTime.Now.ToString());
                        PlayerPrefs.Save();
                        onSyncEnded(true);
                    }
                },
            error =>
                {
                    // An error ends the chain, so the remaining friends are skipped and false is
                    // reported.
                    onSyncEnded(false);
                });
    }

    private void SendNotSyncedUserLevelsProgress()
    {
        if (!GameDynamoDBProvider.Instance.IsReady() || !SocialNetwork.Get.IsLoggedIn)
        {
            return;
        }

        var currentFbId = SocialNetwork.Get.UserId;
        var levelInfos = GameDbController.Instance.GetUnsyncedLevelsInfos();
        // With no unsynced levels or no user id, bonus lives are still reconciled.
        if (levelInfos.Count == 0 || string.IsNullOrEmpty(currentFbId))
        {
            SendNotSyncedPlayerItems();
            return;
        }

        SendNotSyncedUserLevelsProgressInternal(currentFbId, levelInfos, 0);
    }

    /// <summary>
    /// Pushes levels strictly in order, starting each one only after the previous push succeeds. A
    /// failed push ends the chain without marking that level or sending lives. The caller only
    /// passes a non-empty list.
    /// </summary>
    private void SendNotSyncedUserLevelsProgressInternal(string userId, List<LevelInfo> levels, int currentIndex)
    {
        var currentLevelInfo = levels[currentIndex];
        GameDynamoDBProvider.Instance.PushLevelProgress(userId,
            currentLevelInfo.LevelId,
            currentLevelInfo.Score,
            currentLevelInfo.StarsCount,
            status =>
            {
                if (status)
                {
                    GameDbController.Instance.SetLevelToSynced(currentLevelInfo.LevelId);
                    if (currentIndex + 1 < levels.Count)
                    {
                        SendNotSyncedUserLevelsProgressInternal(userId, levels, currentIndex + 1);
                    }
                    else
                    {
                        SendNotSyncedPlayerItems();
                    }
                }
            });
    }

    private void SendNotSyncedPlayerItems(bool sendOnSycnhronized = true)
    {
        if (!GameDynamoDBProvider.Instance.IsReady() || !SocialNetwork.Get.IsLoggedIn)
        {
            return;
        }

        // With no lives sync pending, the event is raised at once, before the remote check and
        // regardless of sendOnSycnhronized.
        if (!PlayerLifes.LivesSyncRequired && OnSycnhronized != null)
        {
            OnSycnhronized();
        }

        var currentFbId = SocialNetwork.Get.UserId;
        GameDynamoDBProvider.Instance.GetUserItems(currentFbId,
            currentRemoteUserItems =>
                {
                    // Infinite lives are compared and sent as InfinityLivesRemoteCount. Example:
                    // local 3 against remote 5 writes nothing, while local infinite against remote
                    // 5 writes 999.
                    var localBonusLifes = PlayerLifes.IsLifesInfinite ? InfinityLivesRemoteCount : PlayerLifes.BonusLifes;
                    if (currentRemoteUserItems.bonusLives >= localBonusLifes)
                    {
                        PlayerLifes.LivesSyncRequired = false;
                        if (sendOnSycnhronized && OnSycnhronized != null)
                        {
                            OnSycnhronized();
                        }
                        return;
                    }

                    // The remote count is lower, so the local count overwrites it, and the sync
                    // flag is cleared only when the write succeeds.
                    GameDynamoDBProvider.Instance.SetUserItems(currentFbId, localBonusLifes,
                        status =>
                        {
                            if (status)
                            {
                                PlayerLifes.LivesSyncRequired = false;
                                if (sendOnSycnhronized && OnSycnhronized != null)
                                {
                                    OnSycnhronized();
                                }
                            }
                        });
                },
            null);
    }
}
