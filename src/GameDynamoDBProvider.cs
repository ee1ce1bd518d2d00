/*
 * Wraps DynamoDB access for the game behind a process-wide singleton that is set in Awake:
 * progress records per friend and level, item records per user, and promo code records. Awake
 * builds Cognito credentials, a low-level client and an object-persistence context and stores them
 * in static fields that every call shares, so Awake must run before any other method, as IsReady
 * reports. Writes and deletes go through DynamoDBContext with the book types. Reads issue
 * low-level Query requests and convert each attribute map into a book object by hand. Every method
 * is asynchronous and reports only through callbacks, which are skipped when null.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using System;
using System.Collections.Generic;
using UnityEngine;
using AttributeValue = Amazon.DynamoDBv2.Model.AttributeValue;

public class GameDynamoDBProvider : MonoBehaviour, IGameDynamoDBProvider
{
    /// <summary>
    /// The query methods address these tables by name in their Query requests.
    /// </summary>
    public const string FriendsTableName = "buttons_friendsProgress_fb";
    public const string UserItemsTableName = "buttons_userItems_fb";
    public const string PromoCodesTableName = "buttons_promo";

    private const string IdentyPoolId = "YOUR_COGNITO_IDENTITY_POOL_ID";

    /// <summary>
    /// Static, so they are shared by all instances, and a later Awake replaces them.
    /// </summary>
    private static CognitoAWSCredentials credentials;
    private static AmazonDynamoDBClient client;
    private static DynamoDBContext Context;

    private static IGameDynamoDBProvider _instance;
    /// <summary>
    /// Null until some instance's Awake runs, and callers dereference it without a check.
    /// </summary>
    public static IGameDynamoDBProvider Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        // Keeps this object across scene loads, so the singleton and its pending callbacks outlive
        // the scene that created it.
        DontDestroyOnLoad(this);

        // If several instances awake, the last one becomes the singleton.
        _instance = this;

        // Initializes the AWS Unity SDK on this GameObject before any client below is created.
        Amazon.UnityInitializer.AttachToGameObject(this.gameObject);

        // A global AWS setting that selects UnityWebRequest as the HTTP transport, set before the
        // client is constructed so the client uses it.
        Amazon.AWSConfigs.HttpClient = Amazon.AWSConfigs.HttpClientOption.UnityWebRequest;
        AmazonDynamoDBConfig ddbConfig = new AmazonDynamoDBConfig
        {
            ServiceURL = "s3.amazonaws.com",
            RegionEndpoint = RegionEndpoint.USEast1
        };

        // Anonymous or federated identities from this pool supply the credentials that every
        // request signs with.
        credentials = new CognitoAWSCredentials(
            IdentyPoolId, // Identity pool ID
            RegionEndpoint.USEast1
        );

        client = new AmazonDynamoDBClient(credentials, ddbConfig);
        Context = new DynamoDBContext(client);
    }

    /// <summary>
    /// True only once Awake has created both the client and the context.
    /// </summary>
    public bool IsReady()
    {
        return client != null && Context != null;
    }

    /// <summary>
    /// Saves one record for the user and level through the context; the callback gets true exactly
    /// when the save completed without an exception.
    /// </summary>
    public void PushLevelProgress(string userId, int levelId, int score, int starsCount, Action<bool> statusCallback)
    {
        FriendsProgressBook item = new FriendsProgressBook
        {
            friendId = userId,
            levelId = levelId,
            score = score,
            starsCount = starsCount
        };

        var callback = statusCallback;
        Context.SaveAsync(item, (result) => {
            if (result.Exception == null)
            {
                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }

    /// <summary>
    /// Queries the records whose friendId equals userId, and adds levelId &gt;= fromLevel only when
    /// fromLevel is above 1, so fromLevel 10 returns levels 10 and up while 1 or less returns every
    /// level.
    /// </summary>
    public void GetFriendProgress(string userId, int fromLevel, Action<List<FriendsProgressBook>> callback, Action<string> onError)
    {
        Dictionary<string, Condition> conditions = new Dictionary<string, Condition>();

        conditions.Add("friendId", new Condition
        {
            ComparisonOperator = ComparisonOperator.EQ,
            AttributeValueList = new List<AttributeValue>()
            {
                new AttributeValue() { S = userId }
            }
        });

        if (fromLevel > 1)
        {
            conditions.Add("levelId", new Condition
            {
                ComparisonOperator = ComparisonOperator.GE,
                AttributeValueList = new List<AttributeValue>()
                {
                    new AttributeValue() { N = fromLevel.ToString() }
                }
            });
        }

        var queryRequest = new QueryRequest
        {
            TableName = FriendsTableName,
            ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL,
            KeyConditions = conditions
        };

        var cb = callback;
        var errorCb = onError;

        // The callbacks were copied into locals above and are invoked from the SDK's completion
        // callback, not before QueryAsync returns.
        client.QueryAsync(queryRequest, (result) =>
        {
            if (result.Exception == null)
            {
                List<FriendsProgressBook> friendsList = new List<FriendsProgressBook>();

                // Every returned item must carry friendId, levelId, score and starsCount, with
                // integer text in the numeric ones, or the indexer or int.Parse throws inside this
                // callback.
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    // Process the result.
                    var friendRecord = new FriendsProgressBook()
                    {
                        friendId = item["friendId"].S,
                        levelId = int.Parse(item["levelId"].N),
                        score = int.Parse(item["score"].N),
                        starsCount = int.Parse(item["starsCount"].N)
                    };

                    friendsList.Add(friendRecord);
                }

                if (cb != null)
                {
                    cb(friendsList);
                }
            }
            else
            {
                if (errorCb != null)
                {
                    // The error callback receives the full exception text, not just its message.
                    errorCb(result.Exception.ToString());
                }
            }

        });
    }

    /// <summary>
    /// friendId and levelId are passed as the hash and range key; DynamoDB deletes succeed even
    /// when no such item exists, so true does not prove that a record was there.
    /// </summary>
    public void DeleteFriendProgress(string friendId, int levelId, Action<bool> callback)
    {
        Context.DeleteAsync<FriendsProgressBook>(friendId, levelId, (res) =>
        {
            if (callback != null)
            {
                callback(res.Exception == null);
            }
        });
    }

    /// <summary>
    /// On success the callback always gets exactly one non-null book: the first returned item, or a
    /// default with the requested userId and zero bonusLives when the query finds nothing.
    /// </summary>
    public void GetUserItems(string userId, Action<UserItemsBook> callback, Action<string> onError)
    {
        Dictionary<string, Condition> conditions = new Dictionary<string, Condition>();

        conditions.Add("userId", new Condition
        {
            ComparisonOperator = ComparisonOperator.EQ,
            AttributeValueList = new List<AttributeValue>()
            {
                new AttributeValue() { S = userId }
            }
        });

        var queryRequest = new QueryRequest
        {
            TableName = UserItemsTableName,
            ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL,
            KeyConditions = conditions
        };

        var cb = callback;
        var errorCb = onError;

        client.QueryAsync(queryRequest, (result) => {
            if (result.Exception == null)
            {
                foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                {
                    var itemRecord = new UserItemsBook()
                    {
                        userId = item["userId"].S,
                        bonusLives = int.Parse(item["bonusLives"].N),
                    };

                    if (cb != null)
                    {
                        cb(itemRecord);
                    }

                    // Returning inside the loop ignores any further items and skips the default
                    // below.
                    return;
                }

                if (cb != null)
                {
                    cb(new UserItemsBook()
                    {
                        userId = userId,
                        bonusLives = 0,
                    });
                }
            }
            else
            {
                if (errorCb != null)
                {
                    errorCb(result.Exception.ToString());
                }
            }
        });
    }

    /// <summary>
    /// Writes the user's bonusLives through the context; the status is true only when no exception
    /// came back.
    /// </summary>
    public void SetUserItems(string userId, int bonusLives, Action<bool> statusCallback)
    {
        UserItemsBook item = new UserItemsBook
        {
            userId = userId,
            bonusLives = bonusLives
        };

        var callback = statusCallback;
        Context.SaveAsync(item, (result) => {
            if (result.Exception == null)
            {
                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        });
    }

    /// <summary>
    /// Delivers the first matching promo record, or null when none is found or when building it
    /// throws; optional attributes fall back to null or 0, e.g. an item with only promoId and
    /// bonusLives "5" gives bonusLives 5, endDate null and 0 everywhere else.
    /// </summary>
    public void GetPromoCodeItems(string promoId, Action<PromoCodesBook> callback, Action<string> onError)
    {
        Dictionary<string, Condition> conditions = new Dictionary<string, Condition>();

        conditions.Add("promoId", new Condition
        {
            ComparisonOperator = ComparisonOperator.EQ,
            AttributeValueList = new List<AttributeValue>()
            {
                new AttributeValue() { S = promoId }
            }
        });

        var queryRequest = new QueryRequest
        {
            TableName = PromoCodesTableName,
            ReturnConsumedCapacity = ReturnConsumedCapacity.TOTAL,
            KeyConditions = conditions
        };

        var cb = callback;
        var errorCb = onError;

        client.QueryAsync(queryRequest, (result) => {
            if (result.Exception == null)
            {
                // A missing promoId or a non-integer numeric attribute throws here; the exception
                // is logged and control falls through to cb(null), so the caller sees such a
                // record as not found.
                try
                {
                    foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
                    {
                        var itemRecord = new PromoCodesBook()
                        {
                            promoId = item["promoId"].S,
                            endDate = item.ContainsKey("endDate") ? item["endDate"].S : null,
                            autodelete = item.ContainsKey("autodelete") ? int.Parse(item["autodelete"].N) : 0,
                            disableAD = item.ContainsKey("disableAD") ? int.Parse(item["disableAD"].N) : 0,
                            bonusLives = item.ContainsKey("bonusLives") ? int.Parse(item["bonusLives"].N) : 0,
                            unlockLevelsTo = item.ContainsKey("unlockLevelsTo") ? int.Parse(item["unlockLevelsTo"].N) : 0,
                            money = item.ContainsKey("money") ? int.Parse(item["money"].N) : 0,
                            bonus1 = item.ContainsKey("bonus1") ? int.Parse(item["bonus1"].N) : 0,
                            bonus2 = item.ContainsKey("bonus2") ? int.Parse(item["bonus2"].N) : 0,
                            bonus3 = item.ContainsKey("bonus3") ? int.Parse(item["bonus3"].N) : 0,
                            booster3 = item.ContainsKey("booster3") ? int.Parse(item["booster3"].N) : 0,
                            booster4 = item.ContainsKey("booster4") ? int.Parse(item["booster4"].N) : 0,
                            booster7 = item.ContainsKey("booster7") ? int.Parse(item["booster7"].N) : 0,
                        };

                        if (cb != null)
                        {
                            cb(itemRecord);
                        }

                        return;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                if (cb != null)
                {
                    cb(null);
                }
            }
            else
            {
                if (errorCb != null)
                {
                    errorCb(result.Exception.ToString());
                }
            }
        });
    }

    /// <summary>
    /// Deletes by hash key promoId alone; the callback gets true when no exception was returned.
    /// </summary>
    public void DeletePromoCode(string promoId, Action<bool> callback)
    {
        Context.DeleteAsync<PromoCodesBook>(promoId, (res) =>
        {
            if (callback != null)
            {
                callback(res.Exception == null);
            }
        });
    }
}
