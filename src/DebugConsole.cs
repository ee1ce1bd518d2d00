/*
 * Debug screen drawn with immediate-mode GUI. Its buttons read the error log or dump database
 * tables into a shared text buffer, clear caches and saved data, grant money, boosters and level
 * progress, switch language, cycle the color generation policy and toggle a log console. Each
 * button works on _logText or on game state directly, and the text area at the bottom shows
 * _logText. At start the buffer holds the tail of the errors log file.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugConsole : MonoBehaviour
{
    /// <summary>
    /// Text shown in the bottom text area; buttons replace it or append to it.
    /// </summary>
    private string _logText = "";
    /// <summary>
    /// Label of the database-clear button, which changes after the first press.
    /// </summary>
    private string _dbButText = "Clear DB L";
    private float _scrollValue;
    /// <summary>
    /// False until the first database-clear press; it picks the ReinitDB argument and whether
    /// PlayerPrefs are wiped too.
    /// </summary>
    private bool _lowDbCleared;
    /// <summary>
    /// Stars given to each level below the target by Unlock To, edited through a text field.
    /// </summary>
    private int _starsCount = 3;
    /// <summary>
    /// Target level for Unlock To; at 0 the button only clears progress, because the loop never
    /// runs.
    /// </summary>
    private int _levelToUnlock;

    private void Start()
    {
        ReadLogFromFile();
    }

    private void Update()
    {
    }

    /// <summary>
    /// Shows at most the last 10240 bytes of the errors log; for example, a 30000-byte file is read
    /// from offset 19760 to its end. A missing file leaves the buffer as it is.
    /// </summary>
    void ReadLogFromFile()
    {
        if (!File.Exists(DebugUtils.ErrorsLogFilePath))
        {
            return;
        }

        var fs = new FileStream(DebugUtils.ErrorsLogFilePath, FileMode.Open);

        var sendingLogLength = (int)new FileInfo(DebugUtils.ErrorsLogFilePath).Length;
        var sliceLength = Mathf.Min(sendingLogLength, 10240);
        var readedBytes = new byte[sliceLength];

        if (sendingLogLength > sliceLength)
        {
            // A negative offset from the end places the read at the start of the final slice; a
            // slice that starts inside a multi-byte character decodes that fragment as replacement
            // characters.
            fs.Seek(-sliceLength, SeekOrigin.End);
        }

        // Read may return fewer bytes than requested, so only count bytes are decoded.
        var count = fs.Read(readedBytes, 0, sliceLength);
        _logText = Encoding.UTF8.GetString(readedBytes, 0, count);
        fs.Close();
    }

    /// <summary>
    /// Replaces the buffer with a dump of the listed tables from Buttons.sqdb, one section per
    /// table.
    /// </summary>
    private void ReadDBData()
    {
        _logText = "";

        // The controller instance is read before the database is opened; the value itself is not
        // used.
        var tmp = GameDbController.Instance;

        var dbAccess = new DbAccess();
        dbAccess.OpenDB("Buttons.sqdb");

        AddTableToLog(dbAccess, "Player");
        AddTableToLog(dbAccess, "Inventory");
        AddTableToLog(dbAccess, "AppFlags");
        AddTableToLog(dbAccess, "StringQueue");
        AddTableToLog(dbAccess, "Money");
        AddTableToLog(dbAccess, "Inaps");
        AddTableToLog(dbAccess, "Levels");
        AddTableToLog(dbAccess, "FriendsInfo");
        AddTableToLog(dbAccess, "FriendsProgress");

        dbAccess.CloseSqlConnections();

        _logText += "\n\n\n\n\n\n\n\n\n\n\n";
    }

    /// <summary>
    /// Appends a header line, then the column names from the reader schema, then each row with its
    /// values separated by tabs.
    /// </summary>
    private void AddTableToLog(DbAccess db, string table)
    {
        _logText += "Start table trace: " + table + "\n";
        var reader = db.ReadFullTable(table);

        foreach (DataRow row in reader.GetSchemaTable().Rows)
        {
            _logText += row["ColumnName"] + " ";
        }
        _logText += "\n";

        while (reader.Read())
        {
            for (var i = 0; i < reader.FieldCount; i++)
            {
                _logText += reader.GetValue(i) + "\t";
            }
            _logText += "\n";
        }

        reader.Close();
        _logText += "\n";
    }

    /// <summary>
    /// Label for the policy button: the master policy's name, or Factory Settings when none is set.
    /// </summary>
    private string GetCurrentPolicyName()
    {
        if (ColorGenerationPolicyFactory.MasterPolicy != null)
        {
            return ColorGenerationPolicyFactory.MasterPolicy.Name;
        }
        return "Factory Settings";
    }

    /// <summary>
    /// Runs for every GUI event. Buttons sit on a virtual grid 768 units wide, so on a
    /// 1536-pixel-wide screen each rect is drawn at twice its size.
    /// </summary>
    private void OnGUI()
    {
        // Determine and set scale matrix so we have sense size on any screen resolution
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(Screen.width / 768f,
            Screen.width / 768f, 1.0f));

        // Create back button
        if (GUI.Button(new Rect(10, 10, 100, 70), "Back"))
        {
            SceneManager.LoadScene("GUI");
        }

        if (GUI.Button(new Rect(110, 10, 100, 70), "DB log"))
        {
            ReadDBData();
        }

        if (GUI.Button(new Rect(210, 10, 100, 70), "Errors"))
        {
            ReadLogFromFile();
        }

        if (GUI.Button(new Rect(310, 10, 100, 70), "Clear cashe"))
        {
            // The bundle is unloaded first; Caching.ClearCache returns false while cached content
            // is in use.
            LevelsUpdateService.UnloadBundle();

            if (Caching.ClearCache() == true)
            {
                Debug.Log("Successfully cleaned the cache.");
            }
            else
            {
                Debug.Log("Cache is being used.");
            }
        }

        if (GUI.Button(new Rect(410, 10, 100, 70), _dbButText))
        {
            // The first press passes true. Later presses pass false and also delete all
            // PlayerPrefs, and the label then reads Clear DB R.
            GameDbController.Instance.ReinitDB(!_lowDbCleared);
            if (_lowDbCleared)
            {
                PlayerPrefs.DeleteAll();
            }
            _lowDbCleared = true;
            _dbButText = "Clear DB R";
        }

        if (GUI.Button(new Rect(510, 10, 100, 70), "All Levels"))
        {
            // Marks every level from 1 to LastLevel with 3 stars, the true flag, and a random
            // second argument from 100 to 49999 (the int upper bound of Random.Range is
            // exclusive).
            for (var i = 1; i <= GameMapMetaManager.Instance.LastLevel; i++)
            {
                var stars = UnityEngine.Random.Range(100, 50000);
                GameDbController.Instance.UpdateLevelInfo(new LevelInfo(i, stars, 3, true), false);
            }
        }
        if (GUI.Button(new Rect(610, 10, 100, 70), "Add Money"))
        {
            GameDbController.Instance.UpdateMoney(10000);
        }

        if (GUI.Button(new Rect(10, 100, 100, 70), "Boosters"))
        {
            MoneyService.BuyItem("booster4", 3);
            MoneyService.BuyItem("booster7", 2);
            MoneyService.BuyItem("booster3", 1);
            MoneyService.BuyItem("bonus1", 2);
            MoneyService.BuyItem("bonus2", 4);
        }
        if (GUI.Button(new Rect(110, 100, 100, 70), "Lang"))
        {
            // Switches between Russian and English, then publishes LanguageChangeEvent on the bus.
            Translator.Language = Translator.IsRussian ? SystemLanguage.English : SystemLanguage.Russian;
            EventsBus.Publish(new LanguageChangeEvent());
        }

        if (GUI.Button(new Rect(210, 100, 100, 70), "Social"))
        {
            // The id and token shown are read before the remote logout.
            _logText = "Social user id = " + SocialNetwork.Get.UserId + "\n";
            _logText += "Social token = " + SocialNetwork.Get.AccessToken + "\n";
            RemoteService.LogOut();
        }

        if (GUI.Button(new Rect(310, 100, 100, 70), "Console"))
        {
            // Destroys an existing object named LogGameObject; when none is found it calls
            // LogConsole.Initialize.
            GameObject logGameObject = GameObject.Find("LogGameObject");
            if (logGameObject == null)
            {
                LogConsole.Initialize();
            }
            else
            {
                Destroy(logGameObject);
            }
        }

        if (GUI.Button(new Rect(410, 100, 120, 70), GetCurrentPolicyName()))
        {
            // Each press maps the current name to the next policy: none gives VeryHard, VeryHard
            // gives the default policy, Hard gives the neutral one, Neutral gives Easy, and Easy
            // clears back to none. Any other name leaves the policy unchanged.
            if (ColorGenerationPolicyFactory.MasterPolicy == null)
            {
                ColorGenerationPolicyFactory.MasterPolicy = new VeryHardColorGenerationPolicy();
                // Leaves OnGUI, so the buttons, text fields and log area below are skipped for
                // this GUI event.
                return;
            }
            else
            {
                switch (ColorGenerationPolicyFactory.MasterPolicy.Name)
                {
                    case "VeryHard":
                        ColorGenerationPolicyFactory.MasterPolicy = new DefaultColorGenerationPolicy();
                        break;
                    case "Hard":
                        ColorGenerationPolicyFactory.MasterPolicy = new NeytralColorGenerationPolicy();
                        break;
                    case "Neutral":
                        ColorGenerationPolicyFactory.MasterPolicy = new EasyColorGenerationPolicy();
                        break;
                    case "Easy":
                        ColorGenerationPolicyFactory.MasterPolicy = null;
                        break;
                }
            }
        }

        if (GUI.Button(new Rect(530, 100, 120, 70), "Unlock To"))
        {
            // Clears progress, then stores levels below the target as completed with _starsCount
            // stars and a random score, and the target with zero score and stars; for example, 5
            // and 2 give four two-star levels and a fresh entry for level 5.
            GameDbController.Instance.ClearProgress();
            for (int i = 1; i <= _levelToUnlock; i++)
            {
                if (i < _levelToUnlock)
                {
                    var stars = UnityEngine.Random.Range(100, 50000);
                    GameDbController.Instance.UpdateLevelInfo(new LevelInfo(i, stars, _starsCount, true), false);
                }
                else if (i == _levelToUnlock)
                {
                    GameDbController.Instance.UpdateLevelInfo(new LevelInfo(i, 0, 0, false), false);
                }
            }
        }
        // The fields are parsed every frame; typing anything that is not an integer, including an
        // empty field, keeps the previous value.
        int parsedLevel, parsedStars;
        if (int.TryParse(GUI.TextField(new Rect(650, 100, 30, 70), _levelToUnlock.ToString()), out parsedLevel))
            _levelToUnlock = parsedLevel;
        if (int.TryParse(GUI.TextField(new Rect(680, 100, 30, 70), _starsCount.ToString()), out parsedStars))
            _starsCount = parsedStars;

        // Resets to unit scale so the log area is sized in real pixels: 90% of the width and 80%
        // of the height, starting 15% down.
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1.0f));
        GUI.TextArea(new Rect(Screen.width * 0.05f, Screen.height * 0.15f, Screen.width * 0.9f, Screen.height * 0.8f), _logText);
    }
}
