/*
 * Callback-based gateway to remote storage for level progress, user items and promo codes, with
 * IsReady reporting availability. Each Get call delivers its book through a callback and has a
 * separate error-string callback, while each push, set and delete reports only a bool status.
 */
using System;
using System.Collections.Generic;

public interface IGameDynamoDBProvider
{
    bool IsReady();
    void PushLevelProgress(string userId, int levelId, int score, int starsCount, Action<bool> statusCallback);
    void GetFriendProgress(string userId, int fromLevel, Action<List<FriendsProgressBook>> callback, Action<string> onError);
    void GetUserItems(string userId, Action<UserItemsBook> callback, Action<string> onError);
    void SetUserItems(string userId, int bonusLives, Action<bool> statusCallback);
    void GetPromoCodeItems(string promoId, Action<PromoCodesBook> callback, Action<string> onError);
    void DeletePromoCode(string promoId, Action<bool> callback);
    void DeleteFriendProgress(string friendId, int levelId, Action<bool> callback);
}
