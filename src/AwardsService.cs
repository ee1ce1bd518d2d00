/*
 * Works out level-completion awards from the map meta, grants money or inventory awards, and shows
 * awards one at a time in the PopupAwards widget. HasBonusAfterLevel decides whether
 * GetLevelWinAward grants anything. GetLevelWinAward then sums the per-star amounts newly reached,
 * applies them through ApplyAward and records the star count in PlayerPrefs. The dialog methods
 * set PopupAwards static fields before showing the widget. A list of awards is chained so that
 * each popup's close callback opens the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AwardsService
{
    private const string AwargErnedKeyPrefix = "award_erned_for_level_";

    public static bool HasBonusAfterLevel(int level, LevelInfo oldLevelDbInfo, int starsCount = 1)
    {
        // The ContainsKey check also guards CalcLevelAwardBonusAmount, which reads Awards[level]
        // with the indexer. A replay with no more stars than before returns false.
        if (GameMapMetaManager.Instance.Meta.Awards.ContainsKey(level))
        {
            if (oldLevelDbInfo == null || oldLevelDbInfo.StarsCount < starsCount)
            {
                return CalcLevelAwardBonusAmount(level, oldLevelDbInfo, starsCount) > 0;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Adds every star tier the player crosses for the first time, and a null LevelInfo counts as
    /// zero old stars. Example: old 1 star and new 3 stars give Star2Count + Star3Count, while old
    /// 3 stars give 0.
    /// </summary>
    private static int CalcLevelAwardBonusAmount(int level, LevelInfo levelDbInfo, int starsCount)
    {
        var gotAwardAmount = 0;
        var possibleAward = GameMapMetaManager.Instance.Meta.Awards[level];
        var oldStarsAmount = levelDbInfo == null ? 0 : levelDbInfo.StarsCount;
        if (oldStarsAmount < 1 && starsCount >= 1)
        {
            gotAwardAmount += possibleAward.Star1Count;
        }
        if (oldStarsAmount < 2 && starsCount >= 2)
        {
            gotAwardAmount += possibleAward.Star2Count;
        }
        if (oldStarsAmount < 3 && starsCount >= 3)
        {
            gotAwardAmount += possibleAward.Star3Count;
        }

        return gotAwardAmount;
    }
    
    /// <summary>
    /// Returns null when nothing new was earned; otherwise it grants the award at once and returns
    /// it for display.
    /// </summary>
    public static AwardMeta GetLevelWinAward(int level, LevelInfo oldLevelDbInfo, int starsCount = 1)
    {
        if (!HasBonusAfterLevel(level, oldLevelDbInfo, starsCount))
        {
            return null;
        }
        
        var possibleAward = GameMapMetaManager.Instance.Meta.Awards[level];
        var gotAwardAmount = CalcLevelAwardBonusAmount(level, oldLevelDbInfo, starsCount);

        var gotAward = new AwardMeta(possibleAward.Id, gotAwardAmount, false);

        ApplyAward(gotAward);
        
        PlayerPrefs.SetInt(AwargErnedKeyPrefix + level, starsCount);

        return gotAward;
    }

    public static void ApplyAward(AwardMeta award, bool synced = false)
    {
        var awardId = award.Id;
        // The id "money" goes to the money balance and raises the money update event; any other id
        // is added to inventory with the award count.
        if (awardId == "money")
        {
            GameDbController.Instance.AddMoney(award.Count, synced);
            MoneyService.OnMoneyUpdated();
        }
        else
        {
            GameDbController.Instance.AddToInventory(award.Id, award.Count, synced);
        }
    }

    public static void ApplyAwardWithDialog(AwardMeta award, bool synced = false, string messageKey = "awardsPopupName", Action onClose = null)
    {
        if (!award.JustNotify)
        {
            ApplyAward(award, synced);
        }
        
        PopupAwards.AwardToShow = award;
        PopupAwards.MessageKey = messageKey;
        
        // A null onClose leaves whatever PopupAwards.OnClose already holds.
        if (onClose != null)
        {
            PopupAwards.OnClose = onClose;
        }
        
        WindowManager.Instance.ShowWidget<PopupAwards>();
    }

    public static void ApplyAwardsWithDialog(List<AwardMeta> awards, bool synced = false, string messageKey = "awardsPopupName", Action onClose = null)
    {
        ApplyAwardsWithDialogInternal(awards, synced, messageKey, onClose);
    }

    /// <summary>
    /// awards must hold at least one element, because awards[index] is read before any count check.
    /// </summary>
    private static void ApplyAwardsWithDialogInternal(List<AwardMeta> awards, bool synced = false, string messageKey = "awardsPopupName", Action onClose = null,int index=0)
    {
        // Each step passes on the synced and messageKey arguments.
        ApplyAwardWithDialog(awards[index], synced, messageKey, () =>
                {
                    // Every popup but the last opens the next award when it closes, and the
                    // caller's onClose runs once after the last popup closes.
                    if (index + 1 < awards.Count)
                    {
                        ApplyAwardsWithDialogInternal(awards, synced, messageKey, onClose, index + 1);
                    }
                    else
                    {
                        if (onClose != null)
                        {
                            onClose();
                        }
                    }
                });
    }
}
