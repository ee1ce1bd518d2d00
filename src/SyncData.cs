/*
 * Parses a decoded synchronization reply into plain fields: version, inventory counts, per-key
 * level progress, server time, flags, game state, unlocked bonus levels and optional mail. Missing
 * keys leave defaults. The parameterless constructor gives an empty instance with its collections
 * already allocated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SyncData
{
    public readonly Dictionary<string, int> InventoryItems = new Dictionary<string, int>();
    public readonly Dictionary<string, List<LevelInfo>> UsersProgress = new Dictionary<string, List<LevelInfo>>();
    public readonly List<int> UnockedBonusLevels = new List<int>();
    public GameData Game;
    public Mail Mail;
    public int MobileAwardGold;
    public int UpdateRequired;
    public int Version;
    public int ServerTime;

    public SyncData()
    {
    }

    private int TryParseInt(Hashtable table, string key, int defaultVal)
    {
        // Only a missing key gives the default. A present but non-integer value makes int.Parse
        // throw, which aborts the whole constructor.
        if (table.ContainsKey(key))
            return int.Parse(table[key].ToString());
        return defaultVal;
    }

    public SyncData(object jsonObj)
    {
        var decoded = JsonUtils.ForceGetHashtable(jsonObj);
        Version = TryParseInt(decoded, "version", 0);
        if (decoded.ContainsKey("inventory"))
        {
            var itemsHastable = JsonUtils.ForceGetHashtable(decoded["inventory"]);
            foreach (var key in itemsHastable.Keys)
            {
                InventoryItems.Add(key.ToString(), int.Parse(itemsHastable[key].ToString()));    
            }
        }
        if (decoded.ContainsKey("levels"))
        {
            // "levels" maps each outer key to a table of level keys, each holding a [sector,
            // stage] array.
            var levels = JsonUtils.ForceGetHashtable(decoded["levels"]);
            foreach (var key in levels.Keys)
            {
                var info = new List<LevelInfo>();
                var usersLevels = JsonUtils.ForceGetHashtable(levels[key]);
                foreach (var userLvlKey in usersLevels.Keys)
                {
                    var userLvlInfo = usersLevels[userLvlKey] as ArrayList;
                    // An entry needs at least two non-null elements. A non-numeric element leaves
                    // 0, which the check below drops. For example, ["3","5"] under key "12" gives
                    // LevelInfo(12, 3, 5, …), while ["0","5"] is skipped.
                    if (userLvlInfo != null && userLvlInfo.Count >= 2 && userLvlInfo[0] != null && userLvlInfo[1] != null)
                    {
                        int sector = 0;
                        int stage = 0;
                        int.TryParse(userLvlInfo[0].ToString(), out sector);
                        int.TryParse(userLvlInfo[1].ToString(), out stage);
                        if (sector > 0 && stage > 0)
                        {    
                            info.Add(new LevelInfo(int.Parse(userLvlKey.ToString()), sector, stage, true, false, 0));
                        }
                        
                    }
                }
                // An outer key is stored even when all its entries were skipped, with an empty
                // list.
                UsersProgress.Add(key.ToString(), info);
            }
        }
        if (decoded.ContainsKey("server"))
        {
            var serverInfo = JsonUtils.ForceGetHashtable(decoded["server"]);
            ServerTime = TryParseInt(serverInfo, "time", 0);
        }

        // A default of -1 here and for money, lives, level and sector tells "absent" apart from
        // zero. timer_life and dailyBonus default to 0 instead.
        MobileAwardGold = TryParseInt(decoded, "mobile_award", -1);
        UpdateRequired = TryParseInt(decoded, "update_required", 0);
        if (decoded.ContainsKey("game"))
        {    
            var game = JsonUtils.ForceGetHashtable(decoded["game"]);
            this.Game = new GameData();
            Game.Money = TryParseInt(game, "money", -1);
            Game.Lifes = TryParseInt(game, "life", -1); 
            Game.LifesExtra = TryParseInt(game, "lifeExtra", -1);
            Game.TimeToRecoverAllLifes = TryParseInt(game, "timer_life", 0);
            Game.DailyBonus = TryParseInt(game, "dailyBonus", 0);
            Game.Level = TryParseInt(game, "level", -1);
            Game.Sector = TryParseInt(game, "sector", -1);
            if (game.ContainsKey("bonusLevels"))
            {
                // "bonusLevels" must decode to an ArrayList, and each element must parse as an
                // int.
                foreach (var l in (game["bonusLevels"] as ArrayList))
                {
                    UnockedBonusLevels.Add(int.Parse(l.ToString()));
                }
            }
        }

        if (decoded.Contains("post"))
        {
            // Mail receives the whole decoded table, not only "post". When "post" is absent, Mail
            // stays null.
            Mail = new Mail(decoded);
        }
    }

    public class GameData
    {
        public int Lifes;
        public int LifesExtra;
        public int TimeToRecoverAllLifes;
        public int Money;
        public int Level;
        public int Sector;
        public int DailyBonus;
    }
}
