using System;
using UnityEngine;
using System.Collections;
using LitJson;

namespace MTexasPokerFrame
{
    public class GetContestResponse : BaseResponse
    {

        public GetContestResponse() : base()
        {
        }

        public bool isSNG()
        {
            // Only a CONTEST_LIST_TYPE of exactly 1 is treated as SNG; every other value is not.
            return getBodyIntValue("CONTEST_LIST_TYPE") == 1;
        }

        public Hashtable getContestList()
        {
            // On a JsonException the contests parsed so far are still returned, but the cache and
            // the retrieved flags are left untouched.
            Hashtable hash = new Hashtable();
            try
            {
                JsonData root = getBodyDataValue("CONTEST_LIST");
                GameType gameType = GameType.GameType_Invalid;
                for (int i = 0; i < root.Count; i++)
                {
                    Contest contest = convertToContest(root[i]);
                    // Keys are contest IDs. A repeated ID makes Hashtable.Add throw
                    // ArgumentException, which the JsonException handler below does not catch.
                    hash.Add(contest.getID(), contest);
                }
                // GAME_TYPE is read only after every contest has been converted, and the cache is
                // filled before the retrieved flag is set.
                gameType = (GameType)getBodyIntValue("GAME_TYPE");
                GameContext.Instance.addContestCache(hash, gameType);
                // Only TexasHD and Omaha have a retrieved flag; other game types are cached
                // without one.
                if (gameType == GameType.GameType_TexasHD)
                {
                    GameContext.Instance.TexasContestDataRetrieved = true;
                }
                else if (gameType == GameType.GameType_Omaha)
                {
                    GameContext.Instance.OmahaContestDataRetrieved = true;
                }
			}
			catch (JsonException e)
			{
                UnityEngine.Debug.Log(e.ToString());
			}
			return hash;
		}

        /// <summary>
        /// Builds one Contest from a contest JSON object. Fields read before the try block are
        /// outside its handler, so a JsonException there reaches the caller. Inside the block, a
        /// failure skips the remaining optional fields, and the partly filled contest is still
        /// returned.
        /// </summary>
        public static Contest convertToContest(JsonData root)
        {
            Contest contest = new Contest();
            contest.setServerDomain(JsonUtil.getIntValue(root, "SERVER_DOMAIN"));
            contest.setFlags(JsonUtil.getIntValue(root, "CONTEST_FLAGS"));
            contest.setHasSubcontests(JsonUtil.getIntValue(root, "CONTEST_HAS_SUBCONTEST"));
            contest.setMinCapacity(JsonUtil.getIntValue(root, "CONTEST_MIN_CAPACITY"));
            contest.setRebuyChip(JsonUtil.getIntValue(root, "REBUY_CHIP"));
            contest.setGameCapacity(JsonUtil.getIntValue(root, "GAME_CAPACITY"));
            contest.setLimit(CGameLimitType.fromInt(JsonUtil.getIntValue(root, "GAME_LIMIT")));
            contest.setRebuyTime(JsonUtil.getIntValue(root, "REBUY_TIME"));
            contest.setType(CGameType.fromInt(JsonUtil.getIntValue(root, "GAME_TYPE")));
            contest.setAddonChip(JsonUtil.getIntValue(root, "ADDON_CHIP"));
            contest.setSng(JsonUtil.getBoolValue(root, "CONTEST_IS_SNG"));
            contest.setRegCount(JsonUtil.getIntValue(root, "CONTEST_REGISTER_COUNT"));
            contest.setCapacity(JsonUtil.getIntValue(root, "CONTEST_CAPACITY"));
            contest.setContestType(JsonUtil.getIntValue(root, "CONTEST_TYPE"));
            contest.setId(JsonUtil.getLongValue(root, "CONTEST_ID"));
            contest.setRebuyWait(JsonUtil.getIntValue(root, "REBUY_WAIT"));
            contest.setBlindIncrease(JsonUtil.getIntValue(root, "BLIND_INCREASEMENT"));
            contest.setStartTimeInMs(JsonUtil.getLongValue(root, "CONTEST_START_TIME_MSECONDS"));
            contest.setRebuyLimit(JsonUtil.getIntValue(root, "REBUY_LIMIT"));
            contest.setRebuyCount(JsonUtil.getIntValue(root, "REBUY_COUNT"));
            contest.setAllowRebuy(JsonUtil.getBoolValue(root, "ALLOW_REBUY"));
            int contestStatusCode = JsonUtil.getIntValue(root, "CONTEST_STATUS");
            // ContestStatus.Invalid is passed to EnumParse as the default value.
            ContestStatus status = (ContestStatus)Util.EnumParse(typeof(ContestStatus), contestStatusCode, ContestStatus.Invalid);
            contest.setStatus(status);
            contest.setName(JsonUtil.getStringValue(root, "CONTEST_NAME"));
            contest.setStartTime(JsonUtil.getStringValue(root, "CONTEST_START_TIME"));
            contest.setPrimaryServer(JsonUtil.getStringValue(root, "PRIMARY_SERVER"));
            contest.setNeedPassword(JsonUtil.getBoolValue(root, "CONTEST_NEED_PWD"));
            contest.setEnableStar(JsonUtil.getBoolValue(root, "ENABLE_STAR"));
            contest.setRebuyFee(JsonUtil.getIntValue(root, "REBUY_FEE"));
            contest.setLateRegStatus(JsonUtil.getIntValue(root, "LATE_REG_STATUS"));
            contest.setLateRegDuration(JsonUtil.getIntValue(root, "LATE_REG_DURATION"));
            contest.setLateRegRemainTime(JsonUtil.getIntValue(root, "CONTEST_LATE_REG_REMAIN_TIME"));
            contest.setColor(JsonUtil.getStringValue(root, "CONTEST_COLOR"));
            try
            {
                if (JsonUtil.hasKey(root, "LOCALE_IMG_NAME"))
                {
                    // The image name is looked up under the current locale. A missing or empty
                    // entry falls back to CONTEST_LOBBY_IMG, as does a contest without
                    // LOCALE_IMG_NAME.
                    string locale = Util.GetLocale();
                    var localeNames = root["LOCALE_IMG_NAME"];
                    string localeName = JsonUtil.getStringValue(localeNames, locale);
                    if (string.IsNullOrEmpty(localeName))
                    {
                        contest.setImgInContest(JsonUtil.getStringValue(root, "CONTEST_LOBBY_IMG"));
                    }
                    else
                    {
                        contest.setImgInContest(localeName);
                    }
                }
                else
                {
                    contest.setImgInContest(JsonUtil.getStringValue(root, "CONTEST_LOBBY_IMG"));
                }
                if (JsonUtil.hasKey(root, "CONTEST_REGISTER_FEE"))
                {
                    var jd = JsonUtil.getDataValue(root, "CONTEST_REGISTER_FEE");
                    // fee is read whenever the fee object is present. The currency fields are set
                    // only if their keys exist; otherwise the Contest keeps its own values.
                    contest.setRegFee(JsonUtil.getLongValue(jd, "fee"));
                    if (JsonUtil.hasKey(jd, "currencyCount"))
                    {
                        contest.setRegCurrencyCount(JsonUtil.getLongValue(jd, "currencyCount"));
                    }
                    if (JsonUtil.hasKey(jd, "currencyType"))
                    {
                        contest.setRegCurrencyType(JsonUtil.getIntValue(jd, "currencyType"));
                    }
                    if (JsonUtil.hasKey(jd, "currencyName"))
                    {
                        contest.setRegCurrencyName(JsonUtil.getStringValue(jd, "currencyName"));
                    }
                }
                if (JsonUtil.hasKey(root, "SERVER_LIST"))
                {
                    var jd = root["SERVER_LIST"];
                    ArrayList serverList = new ArrayList();
                    for (int i = 0; i < jd.Count; i++)
                    {
                        // Each element must be a JSON string for this cast to succeed.
                        serverList.Add((string)jd[i]);
                    }
                    contest.setServerList(serverList);
                    if (serverList.Count > 0)
                    {
                        string firstServer = (string)serverList[0];
                        // Only the first server sets host and port, and only when it contains a
                        // colon: "name:8080" gives host "name" and port 8080. Parts after a second
                        // colon are ignored.
                        if (firstServer.Contains(":")) //ip & port mode.
                        {
                            string[] serverAdr = firstServer.Split(':');
                            contest.setHost(serverAdr[0]);
                            contest.setPort(int.Parse(serverAdr[1]));
                        }
                    }
                }
                if (JsonUtil.hasKey(root, "LOCALE_NAME"))
                {
                    contest.setLocaleNames(root["LOCALE_NAME"]);
                }

                if (JsonUtil.hasKey(root, "NEXT_CONTEST_INFO"))
                {
                    JsonData nextContestInfo = root["NEXT_CONTEST_INFO"];
                    // The next contest is parsed by the same rules, including any
                    // NEXT_CONTEST_INFO of its own.
                    Contest nextContest = convertToContest(nextContestInfo);
                    if (nextContest != null)
                    {
                        contest.SetNextContest(nextContest);
                    }
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return contest;
        }

    }

}
