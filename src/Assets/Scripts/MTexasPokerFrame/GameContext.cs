/*
 * Holds one process-wide store of lobby data that the rest of the client reads and refreshes.
 * Contests and game tables are kept per game type in synchronized Hashtables keyed by id, and only
 * GameType_TexasHD and GameType_Omaha have storage. It also keeps arena lists per level, server
 * lists, the player's own contests, slot servers and pay items. Bulk loads go through the add and
 * set methods, and later server data goes through the update methods, which only patch objects
 * already cached. The *DataRetrieved flags record which datasets were fetched, and onPause reads
 * them to decide what to request again after reconnecting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MTexasPokerFrame
{
    public class GameContext
    {
        /// <summary>
        /// Double-checked locking. The outer null test skips the lock once the instance exists. The
        /// inner test stops two threads that both saw null from each creating an object. volatile
        /// keeps other threads from seeing the reference before the construction is visible.
        /// </summary>
        private static volatile GameContext instance;
        private static object syncRoot = new object();
        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private GameContext()
        {
        }

        public static GameContext Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new GameContext();
                    }
                }
                return instance;
            }
        }

        ~GameContext()
        {
            instance = null;
        }


        public Player Player { set; get; }

        /// <summary>
        /// Only the generic SystemLanguage.Chinese value matches. Unity reports ChineseSimplified
        /// and ChineseTraditional as separate enum values, and those return false here.
        /// </summary>
        public bool IsChineseLanguage()
        {
			return SystemLanguage.Chinese == GetSystemLanguage ();
        }

        public SystemLanguage GetSystemLanguage()
        {
			return Application.systemLanguage;
        }

        /// <summary>
        /// 德州-比赛 cache [key: cid; value: contest]
        /// </summary>
        Hashtable contestCacheTexas = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// The setter copies the entries into the existing table instead of replacing it, so a
        /// reference taken earlier from the getter keeps seeing current data. Clear runs first, so
        /// a null value leaves the cache empty before the foreach throws.
        /// </summary>
        public Hashtable ContestCacheTexas
        {
            get   {    return contestCacheTexas;    }
            set
            {
                contestCacheTexas.Clear();
                foreach (DictionaryEntry i in value)
                {
                    contestCacheTexas.Add(i.Key, i.Value);
                }
            } 
        }

        /// <summary>
        /// 奥哈-比赛 cache [key: cid; value: contest]
        /// </summary>
        Hashtable contestCacheOmaha = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Uses the same copy-into-place setter as ContestCacheTexas, for the Omaha contest cache.
        /// </summary>
        public Hashtable ContestCacheOmaha
        {
            get   {    return contestCacheOmaha;    }
            set
            {
                contestCacheOmaha.Clear();
                foreach (DictionaryEntry i in value)
                {
                    contestCacheOmaha.Add(i.Key, i.Value);
                }
            } 
        }

        /// <summary>
        /// Merges without overwriting: keys already cached keep their old value. For example, a
        /// cache of {1: A} merged with {1: B, 2: C} gives {1: A, 2: C}. Changed fields of existing
        /// contests come in through updateContestCache instead. Game types other than TexasHD and
        /// Omaha are ignored.
        /// </summary>
        public void addContestCache(Hashtable table, GameType type)
        {
            Hashtable cache = null;

            if (type == GameType.GameType_TexasHD)
            {
                cache = contestCacheTexas;
            }
            else if (type == GameType.GameType_Omaha)
            {
                cache = contestCacheOmaha;
            }
            else
            {
                return;
            }

            foreach (DictionaryEntry i in table)
            {
                if (!cache.ContainsKey(i.Key))
                {
                    cache.Add(i.Key, i.Value);
                }
            }
        }

        /// <summary>
        /// Returns a new, unsynchronized Hashtable holding the entries from both caches whose
        /// isSNG() equals the argument, with Texas entries added first. Every cached value must be
        /// a Contest, or the cast throws.
        /// </summary>
        public Hashtable getContestBySNG(bool isSNG)
        {
            Hashtable contests = new Hashtable();

            Contest c;
            foreach (DictionaryEntry i in contestCacheTexas)
            {
                c = (Contest)i.Value;
                if (c.isSNG() == isSNG)
                {
                    contests.Add(i.Key, i.Value);
                }
            }
            foreach (DictionaryEntry i in contestCacheOmaha)
            {
                c = (Contest)i.Value;
                if (c.isSNG() == isSNG)
                {
                    contests.Add(i.Key, i.Value);
                }
            }

            return contests;
        }


        /// <summary>
        /// Hashtable compares keys as boxed objects, so a contest stored under an Int32 key is not
        /// found by an Int64 argument with the same number. Texas is searched before Omaha, and
        /// null means neither cache has the id.
        /// </summary>
        public Contest getContestById(Int64 contestId)
        {
            if (contestCacheTexas.Contains(contestId))
            {
                return (Contest)contestCacheTexas[contestId];
            }
            if (contestCacheOmaha.Contains(contestId))
            {
                return (Contest)contestCacheOmaha[contestId];
            }
            return null;
        }

        /// <summary>
        /// Patches only contests that are already cached, copying the register count, status,
        /// late-registration status and its remaining time onto the cached object. Ids found in
        /// neither cache are skipped, not added. A null or empty list does nothing.
        /// </summary>
        public void updateContestCache(ArrayList list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            Contest cache;
            foreach (Contest o in list)
            {
                if (contestCacheTexas.Contains(o.getID()))
                {
                    cache = (Contest)contestCacheTexas[o.getID()];
                }
                else if (contestCacheOmaha.Contains(o.getID()))
                {
                    cache = (Contest)contestCacheOmaha[o.getID()];
                }
                else { cache = null; }

                if (cache != null)
                {
                    cache.setRegCount(o.getRegisterCount());
                    cache.setStatus(o.getStatus());
                    cache.setLateRegStatus(o.getLateRegStatus());
                    cache.setLateRegRemainTime(o.getLateRegRemainTime());
                }
            }
        }

        /// <summary>
        /// Other game types and ids that are not present are ignored, because Hashtable.Remove does
        /// not throw for a missing key.
        /// </summary>
        public void removeContest(GameType type, Int64 id)
        {
            if (type == GameType.GameType_TexasHD)
            {
                contestCacheTexas.Remove(id);
            }
            else if (type == GameType.GameType_Omaha)
            {
                contestCacheOmaha.Remove(id);
            }
        }

        /// <summary>
        /// 德州-牌桌 cache [key: tid; value: ]
        /// </summary>
        Hashtable texas_tables = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Uses the same copy-into-place setter as the contest caches, so existing references to
        /// the Texas table cache stay current.
        /// </summary>
        public Hashtable Texas_tables
        {
            get { return texas_tables; }
            set
            {
                texas_tables.Clear();
                foreach (DictionaryEntry i in value)
                {
                    texas_tables.Add(i.Key, i.Value);
                }
            }
        }

        /// <summary>
        /// 奥哈-牌桌 cache [key: tid; value: ]
        /// </summary>
        Hashtable omaha_tables = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// Uses the same copy-into-place setter for the Omaha table cache.
        /// </summary>
        public Hashtable Omaha_tables
        {
            get { return omaha_tables; }
            set
            {
                omaha_tables.Clear();
                foreach (DictionaryEntry i in value)
                {
                    omaha_tables.Add(i.Key, i.Value);
                }
            }
        }

        /// <summary>
        /// Follows the same merge rule as addContestCache: existing table ids keep their cached
        /// object and new ids are added. An unsupported game type leaves both caches untouched.
        /// </summary>
        public void addGameTableCache(Hashtable gameTableCache, GameType type)
        {
            Hashtable cache = null;

            if (type == GameType.GameType_TexasHD)
            {
                cache = Texas_tables;
            }
            else if (type == GameType.GameType_Omaha)
            {
                cache = Omaha_tables;
            }

            if (cache == null)
            {
                return;
            }

            foreach (DictionaryEntry i in gameTableCache)
            {
                if (!cache.ContainsKey(i.Key))
                {
                    cache.Add(i.Key, i.Value);
                }
            }
        }

        /// <summary>
        /// Hands out the live cache itself, so any change the caller makes alters the cache.
        /// Returns null for game types other than TexasHD and Omaha.
        /// </summary>
        public Hashtable getGameTables(GameType type)
        {

            if (type == GameType.GameType_TexasHD)
            {
                return texas_tables;
            }
            else if (type == GameType.GameType_Omaha)
            {
                return omaha_tables;
            }
            return null;
        }

        /// <summary>
        /// Copies only PlayerCount and MaleCount onto tables already cached, looking in Texas
        /// before Omaha. Unknown ids are skipped. There is no empty check here, so list must not be
        /// null.
        /// </summary>
        public void updateGameTableInc(ArrayList list)
        {
            GameTableData cache;
            foreach (GameTableData o in list)
            {
                if (texas_tables.Contains(o.ID))
                {
                    cache = (GameTableData)texas_tables[o.ID];
                    cache.PlayerCount = o.PlayerCount;
                    cache.MaleCount = o.MaleCount;
                }
                else if (omaha_tables.Contains(o.ID))
                {
                    cache = (GameTableData)omaha_tables[o.ID];
                    cache.PlayerCount = o.PlayerCount;
                    cache.MaleCount = o.MaleCount;
                }
            }
        }

        public void removeGameTable(GameType type, Int64 id)
        {
            if (type == GameType.GameType_TexasHD)
            {
                texas_tables.Remove(id);
            }
            else if (type == GameType.GameType_Omaha)
            {
                omaha_tables.Remove(id);
            }

        }

        /// <summary>
        /// 是否已经取过德州比赛数据
        /// </summary>
        public bool TexasContestDataRetrieved { set; get; }
        /// <summary>
        /// 是否已经取过奥哈比赛数据
        /// </summary>
        public bool OmahaContestDataRetrieved { set; get; }
        /// <summary>
        /// 是否已经取过德州桌子数据
        /// </summary>
        public bool TexasTablesDataRetrieved { set; get; }
        /// <summary>
        /// 是否已经取过奥哈桌子数据
        /// </summary>
        public bool OmahaTablesDataRetrieved { set; get; }
        /// <summary>
        /// 是否已经取过德州快速场数据
        /// </summary>
        public bool TexasArenaDataRetrieved { set; get; }
        /// <summary>
        /// 是否已经取过奥哈快速场数据
        /// </summary>
        public bool OmahaArenaDataRetrieved { set; get; }

        /// <summary>
        /// Indexed by the integer value of GameLevel. setArenaList and getArenaList accept only 1
        /// to 5, so slot 0 is never written and stays null. For example, a level whose value is 3
        /// reads and writes index 3.
        /// </summary>
        List<GameArena>[] texasArenaList = new List<GameArena>[6];
        List<GameArena>[] omahaArenaList = new List<GameArena>[6];

        /// <summary>
        /// Both stay null until setServerList is called for the matching type.
        /// </summary>
        List<GameServer> texasServerList;
        List<GameServer> omahaServerList;

        public GameType currentServerType;
        public int tryServerIndex;

        /// <summary>
        /// Levels outside 1 to 5 are dropped silently. The caller's list object itself is stored,
        /// so later changes to it show through getArenaList. Passing null empties that slot.
        /// </summary>
        public void setArenaList(GameType type, GameLevel lvl, List<GameArena> list)
        {
            if ((int)lvl <= 0 || (int)lvl >= 6)
            {
                return;
            }
            if (type == GameType.GameType_TexasHD)
            {
                texasArenaList[(int)lvl] = list;
            }
            else if (type == GameType.GameType_Omaha)
            {
                omahaArenaList[(int)lvl] = list;
            }
        }

        /// <summary>
        /// Returns null for an out-of-range level, an unsupported game type, or a level that was
        /// never set.
        /// </summary>
        public List<GameArena> getArenaList(GameType type, GameLevel lvl)
        {
            if ((int)lvl <= 0 || (int)lvl >= 6)
            {
                return null;
            }
            if (type == GameType.GameType_TexasHD)
            {
                return texasArenaList[(int)lvl];
            }
            if (type == GameType.GameType_Omaha)
            {
                return omahaArenaList[(int)lvl];
            }
            return null;
        }

        /// <summary>
        /// Stores the list reference for TexasHD or Omaha; other types are ignored.
        /// </summary>
        public void setServerList(GameType type, List<GameServer> list)
        {
            if (type == GameType.GameType_TexasHD)
            {
                texasServerList = list;
            }
            else if (type == GameType.GameType_Omaha)
            {
                omahaServerList = list;
            }
        }

        public List<GameServer> getServerList(GameType type)
        {
            if (type == GameType.GameType_TexasHD)
            {
                return texasServerList;
            }
            if (type == GameType.GameType_Omaha)
            {
                return omahaServerList;
            }
            return null;
        }
        /// <summary>
        /// cid is boxed as Int64, so it matches only keys that were also stored as Int64. A key
        /// stored from an Int32 id with the same number does not match.
        /// </summary>
        public bool isMyContest(long cid)
        {
            if (mycontests.Contains(cid))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes status, host and port on contests already in mycontests and ignores the rest,
        /// so new contests must first be loaded through setMyContests. Null or empty input does
        /// nothing.
        /// </summary>
        public void updateMyContests(List<Contest> contests)
        {
            if (contests == null || contests.Count == 0)
            {
                return;
            }
            Contest cache;
            foreach (Contest o in contests)
            {
                if (mycontests.Contains(o.getID()))
                {
                    cache = (Contest)mycontests[o.getID()];
                    cache.setStatus(o.getStatus());
                    cache.setHost(o.getHost());
                    cache.setPort(o.getPort());
                }
            }
        }

        /// <summary>
        /// Replaces the whole set. A null list keeps the current contents, while an empty list
        /// clears them. Ids must be distinct, because Hashtable.Add throws on a repeated key.
        /// </summary>
        public void setMyContests(List<Contest> contests)
        {
            if (contests == null)
            {
                return;
            }
            mycontests.Clear();
            foreach (Contest o in contests)
            {
                mycontests.Add(o.getID(), o);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when there are no contests. The order of the returned
        /// list follows Hashtable enumeration, which is unspecified.
        /// </summary>
        public ArrayList getMyContests()
        {
            if (mycontests.Count == 0)
            {
                return null;
            }
            ArrayList list = new ArrayList();
            list.AddRange(mycontests.Values);
            return list;
        }

        /// <summary>
        /// Keyed by contest id. The field is public, so callers can also read or change it
        /// directly.
        /// </summary>
        public Hashtable mycontests = Hashtable.Synchronized(new Hashtable());

        public bool ShowRechargeUI { set; get; }// 展示充值按钮


        /// <summary>
        /// Reacts to the app being paused or resumed according to the current view. The lobby,
        /// table list and contest list views involve only the lobby connection. The table view also
        /// handles the table connection, and any other view does nothing. On pause, the connection
        /// references are dropped and the queued responses are discarded, so responses received
        /// before the pause are never dispatched after resuming.
        /// </summary>
        public void onPause(bool paused)
        {
            switch (MTexasPokerUI.PuppetMaster.Instance.ViewPlace)
            {
                case MTexasPokerUI.VIEW_PLACE.Lobby:
                case MTexasPokerUI.VIEW_PLACE.TableList:
                case MTexasPokerUI.VIEW_PLACE.ContestList:
                    if (paused)
                    {
                        MTexasPokerUI.LobbyPresenter.Instance.LobbyConnection = null;
                        ResponseDelegate.Instance.ResponseQ.Clear();
                    }
                    else
                    {
                        // On resume, the connection is re-established before the reconnect command
                        // and the contest-list request are sent. The contest list is requested
                        // again only if contest data had been fetched before.
                        MTexasPokerUI.LobbyPresenter.Instance.Connect();
                        MTexasPokerUI.LobbyPresenter.Instance.sendReconnectToLobbyCommand();//断线重连
                        if (TexasContestDataRetrieved || OmahaContestDataRetrieved)
                        {
                            MTexasPokerUI.LobbyPresenter.Instance.sendContestList();
                        }
                    }

                    break;
                case MTexasPokerUI.VIEW_PLACE.Table:
                    if (paused)
                    {
                        MTexasPokerUI.LobbyPresenter.Instance.LobbyConnection = null;
                        MTexasPokerUI.TablePresenter.Instance.TableConnection = null;
                        ResponseDelegate.Instance.ResponseQ.Clear();
                    }
                    else
                    {
                        MTexasPokerUI.LobbyPresenter.Instance.Connect();
                        MTexasPokerUI.LobbyPresenter.Instance.sendReconnectToLobbyCommand();
                        if (TexasContestDataRetrieved || OmahaContestDataRetrieved)
                        {
                            MTexasPokerUI.LobbyPresenter.Instance.sendContestList();
                        }

                        // After the lobby is restored, the table connection is reopened and the
                        // table status is requested.
                        MTexasPokerUI.TablePresenter.Instance.Connect();
                        MTexasPokerUI.TablePresenter.Instance.sendGameTableStatusCommand();
                    }

                    break;
            }

        }
        // 老虎机服务器集合
        private List<SlotServer> slotServers = null;
        /// <summary>
        /// Stores the caller's list reference; getSlotServers returns null until this has been
        /// called.
        /// </summary>
        public void setSlotServers(List<SlotServer> list)
        {
            slotServers = list;
        }
        public List<SlotServer> getSlotServers()
        {
            return slotServers;
        }

        /// <summary>
        /// MT支付项目
        /// </summary>
        public List<MtPayItem> MtPayList { set; get; }
        /// <summary>
        /// 按类型取 MT支付项目
        /// </summary>
        ///<param name="type">MT支付项目类型</param>
        public List<MtPayItem> MtPayListByType(Int32 type)
        {
            // Returns null when MtPayList was never set. Otherwise returns a new list, possibly
            // empty, holding the items whose ItemType equals type, in their original order.
            if (MtPayList == null) { return null; }
            var list = new List<MtPayItem>();
            foreach (MtPayItem i in MtPayList)
            {
                if (i.ItemType == type) { list.Add(i); }
            }
            return list;
        }
    }
}
