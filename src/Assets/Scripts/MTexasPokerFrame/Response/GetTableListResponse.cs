/*
 * Parses a table-list message. getTable reads GAME_TYPE first: 0 yields nothing, 20 diverts to
 * parseSlotServers, and any other value turns GAME_TABLES into a Hashtable of GameTableData keyed
 * by table ID. parseSlotServers stores SlotServer entries in GameContext. The table Hashtable is
 * cached in GameContext under getGameType and marks either Texas or Omaha table data as retrieved.
 * convertToGameTable is static and needs no response instance.
 */
namespace MTexasPokerFrame
{
    using LitJson;
    using System;
	using System.Collections;
	using UnityEngine;
    using System.Collections.Generic;
    public class GetTableListResponse : BaseResponse
    {
        /// <summary>
        /// Set to the raw GAME_TYPE value as a side effect of getTable, and keeps its default of 0
        /// until getTable runs.
        /// </summary>
        public int gameType;
        public GetTableListResponse()
        {
        }
        public GameType getGameType()
        {
            // Any exception, not just a JsonException, turns into GameType_Invalid.
            try
            {
                return CGameType.fromInt(getBodyIntValue("GAME_TYPE"));             
            }
            catch (System.Exception e)
            {
            }
            return GameType.GameType_Invalid;
        }
        /// <summary>
        /// 解析桌子列表
        /// </summary>
        /// <returns></returns>
        public Hashtable getTable()
        {
            try
            {
                gameType = getBodyIntValue("GAME_TYPE");
                // A GAME_TYPE of 0 returns null without touching the cache or the retrieved flags.
                if (gameType == 0)
                {
                    return null;
                }

                // For GAME_TYPE 20 the slot servers are stored as a side effect, and the caller
                // still receives null, not a table.
                if (gameType == 20)
                {
                    //处理老虎机服务器信息
                    parseSlotServers();
                    return null;
                }
            }
            catch (System.Exception e)
            {
                // A failure while reading GAME_TYPE is logged and also returns null.
                UnityEngine.Debug.Log(e.ToString());
                return null;
            }

            Hashtable table = new Hashtable();
            // Becomes 1 when any parsed table is Omaha, and picks which of the two retrieved flags
            // is set after the loop.
            int isAddOmahaTable = 0;//增加奥马哈桌子的数量

            //对应游戏
            try
            {
				
                JsonData tables = getBodyDataValue("GAME_TABLES");
                // An empty or missing list returns an empty Hashtable and skips both the cache
                // update and the flags.
                if (tables == null || tables.Count == 0)
                {
                    return table;
                }
                
                int loop_count = tables.Count;
                for (int i = 0; i < loop_count; i++)
                {
                    JsonData item = tables[i];
                    GameTableData tableInfo = convertToGameTable(item);
                    if (tableInfo.Type == GameType.GameType_Omaha)
                    {
                        isAddOmahaTable = 1;
                    }
                    // Keys are the long table IDs. A repeated TABLE_ID makes Hashtable.Add throw
                    // ArgumentException, which the JsonException handler below does not catch.
                    table.Add(tableInfo.ID, tableInfo);
                }
            }
            catch (JsonException e)
            {
                // A JsonException partway through the list is only logged, so the tables read
                // before it are still cached and returned.
                UnityEngine.Debug.Log(e.ToString());
            }

            // getGameType reads GAME_TYPE again and maps it through CGameType.fromInt to pick the
            // cache slot.
            GameContext.Instance.addGameTableCache(table, getGameType());
            //Update as table data retrieved for [TEXAS]
            if (isAddOmahaTable == 0)
            {
                // A list mixing Texas and Omaha tables sets only the Omaha flag, since one Omaha
                // table switches the branch.
                GameContext.Instance.TexasTablesDataRetrieved = true;
            }
            //Update as table data retrieved for [OMAHA]
            else if (isAddOmahaTable == 1)
            {
                GameContext.Instance.OmahaTablesDataRetrieved = true;
            }
            return table;
        }
        /// <summary>
        /// Maps one raw table object to GameTableData. Enum-like fields go through the fromInt
        /// converters, and LOCALE_NAME is kept as raw JsonData.
        /// </summary>
        public static GameTableData convertToGameTable(JsonData rawTable)
        {
            return new GameTableData()
            {
                Allin = JsonUtil.getIntValue(rawTable, "IS_ALLIN_AREA"),
                Ante = JsonUtil.getLongValue(rawTable, "ANTE"),
                Name = JsonUtil.getStringValue(rawTable, "TABLE_NAME"),
                Port = JsonUtil.getIntValue(rawTable, "PORT"),
                Ip =JsonUtil.getStringValue(rawTable, "IP"),
                ID = JsonUtil.getLongValue(rawTable, "TABLE_ID"),
                Creator = JsonUtil.getStringValue(rawTable, "CREATOR"),
                Capacity = CGameCapacity.fromInt(JsonUtil.getIntValue(rawTable, "GAME_CAPACITY")),
                Type = CGameType.fromInt(JsonUtil.getIntValue(rawTable, "GAME_TYPE")),
                MaxMoney = JsonUtil.getLongValue(rawTable, "MAX_MONEY"),
                MinMoney = JsonUtil.getLongValue(rawTable, "MIN_MONEY"),
                BetLow = JsonUtil.getLongValue(rawTable, "GAME_TABLE_BET_LOW"),
                BetHigh = JsonUtil.getLongValue(rawTable, "GAME_TABLE_BET_HIGH"),
                BetStr = JsonUtil.getStringValue(rawTable, "TABLE_BET_RANGE"),
                Level = CGameLevel.fromInt(JsonUtil.getIntValue(rawTable, "GAME_LEVEL")),
                LimitType = CGameLimitType.fromInt(JsonUtil.getIntValue(rawTable, "GAME_LIMIT_TYPE")),
                PlayerCount = JsonUtil.getIntValue(rawTable, "PLAYER_COUNT"),
                MaleCount = JsonUtil.getIntValue(rawTable, "MALE_PLAYER_COUNT"),
                Password = JsonUtil.getStringValue(rawTable, "PASSWORD"),
                LocaleNames = JsonUtil.getDataValue(rawTable, "LOCALE_NAME"),
                Campaign = JsonUtil.getIntValue(rawTable, "CAMPAIGN"),
            };
        }

        /// <summary>
        /// Builds one SlotServer per GAME_TABLES entry and hands the whole list to
        /// GameContext.setSlotServers.
        /// </summary>
        private void parseSlotServers()
        {
            try
            {
                JsonData tables = getBodyDataValue("GAME_TABLES");
                // With no entries, setSlotServers is not called, so whatever GameContext held
                // before stays in place.
                if (tables == null || tables.Count == 0)
                {
                    return;
                }
                List<SlotServer> servers = new List<SlotServer>();

                int loop_count = tables.Count;
                for (int i = 0; i < loop_count; i++)
                {
                    JsonData item = tables[i];
                    SlotServer server = new SlotServer();
                    server.GameLevel = JsonUtil.getIntValue(item, "GAME_LEVEL");
                    server.TableName = JsonUtil.getStringValue(item, "TABLE_NAME");
                    server.ArenaID = JsonUtil.getLongValue(item, "GAME_ARENA_ID");
                    server.GameType = JsonUtil.getIntValue(item, "GAME_TYPE");
                    // Capacity here comes from CONTEST_CAPACITY, not GAME_CAPACITY as in
                    // convertToGameTable.
                    server.Capacity = JsonUtil.getIntValue(item, "CONTEST_CAPACITY");
                    server.PlayerCount = JsonUtil.getIntValue(item, "PLAYER_COUNT");
                    server.MinMoney = JsonUtil.getLongValue (item, "MIN_MONEY");
                    server.MaxMoney = JsonUtil.getLongValue (item, "MAX_MONEY");
                    server.IP = JsonUtil.getStringValue (item, "IP");
                    server.Port = JsonUtil.getIntValue(item, "PORT");
                    server.Domain = JsonUtil.getIntValue(item, "SERVER_DOMAIN");
                    server.MinBet = JsonUtil.getLongValue(item, "MIN_BET");
                    server.MaxBet = JsonUtil.getLongValue(item, "MAX_BET");
                    server.ContestID = JsonUtil.getLongValue(item, "CONTEST_ID");
                    server.WatchingCount=JsonUtil.getIntValue(item,"WATCHING_COUNT");
                    server.MalePlayerCount=JsonUtil.getIntValue(item,"MALE_PLAYER_COUNT");
                    servers.Add(server);
                }
                // The list is stored only after the loop. A JsonException on any entry is logged
                // and nothing is stored.
                GameContext.Instance.setSlotServers(servers);
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
        }

    }
}
