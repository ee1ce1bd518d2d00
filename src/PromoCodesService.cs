/*
 * Redeems a promo code typed by the player: it checks the code locally, fetches its record through
 * the provider, rejects expired records, deletes auto-delete records remotely, then grants rewards
 * and reports one status through the callback. Local state lives in PlayerPrefs: one key per
 * activated code, plus the date and count of failed lookups, which limits lookups to
 * PromoDailyTriesCount failures per calendar day. Only the not-found and expired outcomes raise
 * that count; service errors and successful activations leave it unchanged. Remote calls go
 * through GameDynamoDBProvider.Instance, so that singleton must exist first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PromoCodesService
{
    /// <summary>
    /// Only the presence of a prefixed key is checked, and the stored value 1 is never read.
    /// </summary>
    private const string PromoCodeActivatedKeyPrefix = "PromoCodeActivated_";
    private const string PromoCodeLastTryKey = "PromoCodeLastTryKey";
    private const string PromoDailyTriesCountKey = "PromoDailyTriesCountKey";
    private const int PromoDailyTriesCount = 5;

    public enum PromoCodeStatus
    {
        EmptyPromoId = 0,
        TooManyTriesDaily,
        ServiceUnavalibaleNow,
        AlreadyActivated,
        TimedOut,
        NotFounded,
        ActivatedSuccessfully,
        ActivatedSuccessfullyNeedNotify,
    }

    public static bool IsPromoCodeActivated(string promoCode)
    {
        return PlayerPrefs.HasKey(PromoCodeActivatedKeyPrefix + promoCode);
    }

    private static void SetPromoCodeActivated(string promoCode)
    {
        PlayerPrefs.SetInt(PromoCodeActivatedKeyPrefix + promoCode, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// When no date is stored this is today, so a first attempt is counted as the same day with a
    /// count of 0.
    /// </summary>
    private static DateTime LastTryDate
    {
        get
        {
            if (!PlayerPrefs.HasKey(PromoCodeLastTryKey))
            {
                return DateTime.Now.Date;
            }
            return PlayerPrefs.GetString(PromoCodeLastTryKey).ParseDateTimeOrGetNow();
        }
    }

    private static int DailyPromoCodeTries
    {
        get
        {
            return PlayerPrefs.GetInt(PromoDailyTriesCountKey, 0);
        }
    }

    /// <summary>
    /// Resets the count when the day changed, e.g. a stored date of yesterday with count 5 becomes
    /// count 1 today; the date is stored with now.ToString() and read back through
    /// ParseDateTimeOrGetNow.
    /// </summary>
    private static void IncreaseTodayTries()
    {
        var lastDate = LastTryDate;
        var now = DateTime.Now.Date;
        var todayTries = now > lastDate ? 0 : PlayerPrefs.GetInt(PromoDailyTriesCountKey);

        PlayerPrefs.SetInt(PromoDailyTriesCountKey, todayTries + 1);
        PlayerPrefs.SetString(PromoCodeLastTryKey, now.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With 5 failures stored for today, 5 &lt; 5 is false and lookups are refused until the date
    /// moves past the stored one.
    /// </summary>
    private static bool HasDailyPromoCodeTries()
    {
        var lastDate = LastTryDate;
        var now = DateTime.Now.Date;
        var todayTries = now > lastDate ? 0 : DailyPromoCodeTries;
        return todayTries < PromoDailyTriesCount;
    }

    /// <summary>
    /// The checks run in order: empty code, already activated on this device, daily limit; only
    /// then is the remote record requested.
    /// </summary>
    public static void ActivatePromoCode(string promoCode, Action<PromoCodeStatus> callback)
    {
        if (string.IsNullOrEmpty(promoCode))
        {
            if (callback != null)
            {
                callback(PromoCodeStatus.EmptyPromoId);
            }
            return;
        }

        if (IsPromoCodeActivated(promoCode))
        {
            if (callback != null)
            {
                callback(PromoCodeStatus.AlreadyActivated);
            }
            return;
        }

        if (!HasDailyPromoCodeTries())
        {
            if (callback != null)
            { 
                callback(PromoCodeStatus.TooManyTriesDaily);
            }
            return;
        }

        GameDynamoDBProvider.Instance.GetPromoCodeItems(promoCode, (PromoCodesBook book) => {
            OnPromoBookRecieved(book, callback);
        },
        (string error) => {
            if (callback != null)
            {
                callback(PromoCodeStatus.ServiceUnavalibaleNow);
            }
        });
    }

    private static void OnPromoBookRecieved(PromoCodesBook book, Action<PromoCodeStatus> callback)
    {
        if (book == null)
        {
            IncreaseTodayTries();
            
            if (callback != null)
            {
                callback(PromoCodeStatus.NotFounded);
            }
            return;
        }

        // Only dates are compared, so the code stays valid on its end date and expires once
        // today's date is after it.
        var endDate = book.GetEndDate();
        var now = DateTime.Now.Date;
        if (now > endDate)
        {
            IncreaseTodayTries();
            
            if (callback != null)
            {
                callback(PromoCodeStatus.TimedOut);
            }
            return;
        }

        // The remote record is deleted before any reward is granted; if the delete fails, nothing
        // is granted and the code is not marked activated.
        if (book.IsAutodeleteBook())
        {
            GameDynamoDBProvider.Instance.DeletePromoCode(book.promoId, (bool status) => {
                if (status)
                {
                    ActivatePromo(book, callback);
                }
                else
                {
                    if (callback != null)
                    {
                        callback(PromoCodeStatus.ServiceUnavalibaleNow);
                    }
                }
            });
            return;
        }

        ActivatePromo(book, callback);
    }

    /// <summary>
    /// Applies the direct rewards, marks the code activated and reports status before the award
    /// dialogs start, so a second redemption is refused even while dialogs are still showing.
    /// </summary>
    private static void ActivatePromo(PromoCodesBook book, Action<PromoCodeStatus> callback)
    {
        var awards = book.GetAwards();

        if (book.bonusLives > 0)
        {
            // Values of 999 or more grant infinite lives, and 1 to 998 add that many extra lives.
            if (book.bonusLives >= 999)
            {
                PlayerLifes.SetInfiniteLifes();
            }
            else
            {
                PlayerLifes.AppendExtraLifes(book.bonusLives);
            }
        }

        if (book.unlockLevelsTo > 1)
        {
            UnlockLevelsHelper.UnlockLevelsTo(book.unlockLevelsTo, 1000, 3);
            UnlockLevelsHelper.UnlockBonusLevelsAndLocks();
        }
            
        if (book.disableAD != 0)
        {
            AdManager.DisableAd();
        }

        SetPromoCodeActivated(book.promoId);

        if (callback != null)
        {
            // NeedNotify is reported only when the award list is empty; otherwise the award
            // dialogs below follow.
            callback(awards.Count == 0 ? PromoCodeStatus.ActivatedSuccessfullyNeedNotify : PromoCodeStatus.ActivatedSuccessfully);
        }

        if (awards.Count > 0)
        {
            ApplyAwards(awards);
        }
    }

    /// <summary>
    /// Shows one award dialog at a time and starts the next one from the previous dialog's
    /// completion callback; the caller guarantees a non-empty list, because index 0 is read without
    /// a check.
    /// </summary>
    private static void ApplyAwards(List<AwardMeta> awards, int currentIndex = 0)
    {
        AwardsService.ApplyAwardWithDialog(awards[currentIndex], false, "awardsPopupName", () =>
        {
            var nextIndex = currentIndex + 1;
            if (nextIndex < awards.Count)
            {
                ApplyAwards(awards, nextIndex);
            }
        });
    }
}
