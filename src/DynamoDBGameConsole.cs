/*
 * Provides an on-screen debug panel that writes or removes one user's level progress records, for
 * a contiguous range of levels, through GameDynamoDBProvider.Instance. OnGUI redraws the input
 * fields on every GUI event and keeps the typed text in the private string fields. The two buttons
 * parse that text and start a chain of asynchronous provider calls. Each chain sends one request
 * at a time, and the next request starts only from the previous one's success callback, so a
 * failure stops the chain at that level. The provider singleton must already exist when a button
 * is pressed.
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

public class DynamoDBGameConsole : MonoBehaviour
{
    /// <summary>
    /// The inputs are kept as strings because GUI.TextField edits strings, and they are parsed only
    /// when a button is clicked; the defaults fill levels 1 to 100 with score 50000 and 3 stars.
    /// </summary>
    private string _fbId = "";
    private string _levelFrom = "1";
    private string _levelTo = "100";
    private string _score = "50000";
    private string _stars = "3";

    /// <summary>
    /// Immediate-mode GUI: each TextField call returns the edited text, and it must be stored back
    /// into its field or the keystroke is lost on the next redraw; the last argument caps the
    /// length, e.g. 3 characters for levels and 1 for stars.
    /// </summary>
    private void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 100, 50), "Enter FB userId:");
        _fbId = GUI.TextField(new Rect(200, 10, 200, 50), _fbId, 100);

        GUI.Label(new Rect(10, 70, 100, 50), "Level from:");
        _levelFrom = GUI.TextField(new Rect(110, 70, 100, 50), _levelFrom, 3);

        GUI.Label(new Rect(220, 70, 100, 50), "to:");
        _levelTo = GUI.TextField(new Rect(280, 70, 100, 50), _levelTo, 3);

        GUI.Label(new Rect(10, 130, 100, 50), "Score:");
        _score = GUI.TextField(new Rect(110, 130, 100, 50), _score, 10);

        GUI.Label(new Rect(220, 130, 100, 50), "Stars:");
        _stars = GUI.TextField(new Rect(280, 130, 100, 50), _stars, 1);
        
        if (GUI.Button(new Rect(10, 200, 200, 50),
            "Unlock levels"))
        {
            UnlockLevelsForUser();
        }

        if (GUI.Button(new Rect(220, 200, 200, 50),
            "Remove levels"))
        {
            DeleteLevelsForUser();
        }
    }

    private void UnlockLevelsForUser()
    {
        if (string.IsNullOrEmpty(_fbId))
        {
            Debug.Log("FB id is empty");
            return;
        }

        // int.Parse throws on empty or non-numeric text, which aborts the click before any request
        // is sent.
        var levelFrom = int.Parse(_levelFrom);
        var levelTo = int.Parse(_levelTo);

        var score = int.Parse(_score);
        var stars = int.Parse(_stars);
        var levels = new List<LevelInfo>();
        // The range is inclusive, so 3 to 5 yields level ids 3, 4 and 5, all with the same score
        // and stars; if from exceeds to, the list stays empty.
        for (int index = levelFrom; index <= levelTo; index++)
        {
            levels.Add(new LevelInfo(index, score, stars, false, false, 0));
        }

        // Sending starts with the first element, and later elements follow from the success
        // callbacks.
        SendNotSyncedUserLevelsProgressInternal(_fbId, levels, 0);
    }

    private void DeleteLevelsForUser()
    {
        if (string.IsNullOrEmpty(_fbId))
        {
            Debug.Log("FB id is empty");
            return;
        }

        var levelFrom = int.Parse(_levelFrom);
        var levelTo = int.Parse(_levelTo);
        DeleteLevelsForUserInternal(_fbId, levelFrom, levelTo);
    }

    /// <summary>
    /// Deletes one level per call and recurses from the success callback, so a range of 1 to 3
    /// deletes 1, then 2, then 3 in sequence; if the start exceeds the end, only the start level is
    /// deleted.
    /// </summary>
    private void DeleteLevelsForUserInternal(string userId, int currentLevelId, int endLevelId)
    {
        GameDynamoDBProvider.Instance.DeleteFriendProgress(userId, currentLevelId, (bool status) =>
        {
            if (status)
            {
                Debug.Log("Levels " + currentLevelId + " progress deleted!");
                if (currentLevelId < endLevelId)
                {
                    DeleteLevelsForUserInternal(userId, currentLevelId + 1, endLevelId);
                }
                else
                {
                    Debug.Log("Levels progress deleting done!");
                }
            }
            else
            {
                // No further levels are attempted after a failure, so the levels above this one
                // keep their records.
                Debug.LogError("Level " + currentLevelId + " progress is not deleted!");
            }
        });
    }

    /// <summary>
    /// Pushes levels[currentIndex], and only on success passes the level id to SetLevelToSynced and
    /// advances to the next index, so at most one save is in flight at a time.
    /// </summary>
    private void SendNotSyncedUserLevelsProgressInternal(string userId, List<LevelInfo> levels, int currentIndex)
    {
        var currentLevelInfo = levels[currentIndex];

        GameDynamoDBProvider.Instance.PushLevelProgress(userId, currentLevelInfo.LevelId, currentLevelInfo.Score, currentLevelInfo.StarsCount, (bool status) =>
        {
            if (status)
            {
                GameDbController.Instance.SetLevelToSynced(currentLevelInfo.LevelId);
                Debug.Log("Level " + currentLevelInfo.LevelId + " progress is sended successed!");
                // With 3 levels, indexes 0, 1 and 2 are sent, and the chain ends when 2 + 1 is no
                // longer below 3.
                if (currentIndex + 1 < levels.Count)
                {
                    SendNotSyncedUserLevelsProgressInternal(userId, levels, currentIndex + 1);
                }
                else
                {
                    Debug.Log("Levels progress sending done!");
                }
            }
            else
            {
                Debug.LogError("Level " + currentLevelInfo.LevelId + " progress is not sended!");
            }
        });
    }

    /// <summary>
    /// Builds one log line per attribute that shows only the non-null S, N, SS and NS parts, so an
    /// attribute of any other type prints just its name.
    /// </summary>
    private void PrintItem(Dictionary<string, AttributeValue> attributeList)
    {
        string result = "";
        foreach (var kvp in attributeList)
        {
            string attributeName = kvp.Key;
            AttributeValue value = kvp.Value;

            result += "\n" + attributeName + " " +
                (value.S == null ? "" : "S=[" + value.S + "]") +
                (value.N == null ? "" : "N=[" + value.N + "]") +
                (value.SS == null ? "" : "SS=[" + string.Join(",", value.SS.ToArray()) + "]") +
                (value.NS == null ? "" : "NS=[" + string.Join(",", value.NS.ToArray()) + "]");
        }
        Debug.Log(result);
    }
}
