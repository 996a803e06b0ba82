/*
 * Turns the CONTEST_PRIZE object of a contest reply into display text. Each public method fetches
 * that object again through getPrize. It then either reads the totals totalCGem and totalPot or
 * walks the awardList and rankedPrizeList arrays, whose entries hold rankStart and rankEnd plus an
 * award object, a bonus or customGems. appWinString writes the shared rank prefix, and
 * getAwardByIndex splits the newline-joined text of getAwardList. JSON errors are logged, and
 * whatever text was built so far is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

namespace MTexasPokerFrame
{
    public class GetContestPrizeInfoResponse : BaseResponse
    {
        public GetContestPrizeInfoResponse() : base()
        {
        }

        public long getContestID()
        {
            return getBodyLongValue("CONTEST_ID");
        }

        /// <summary>
        /// 获取比赛奖励信息，用于比赛大厅
        /// </summary>
        public string getTotalString()
        {
            // Builds the gem part, then the coin part with a separator of "; ", and adds the pool
            // prefix only when either total is positive. With totalCGem 3 and totalPot 1000 the
            // text is 当前奖池:3参赛星; 1000游戏币, and with both at 0 it is empty.
            StringBuilder buffer = new StringBuilder();

            if (getLongValue(getPrize(), "totalCGem") > 0)
            {
                buffer.Append(string.Format("{0}参赛星", getLongValue(getPrize(), "totalCGem")));
            }

            if (getLongValue(getPrize(), "totalPot") > 0)
            {
                if (buffer.Length > 0)
                {
                    buffer.Append("; ");
                }
                    
                buffer.Append(string.Format("{0}游戏币", getLongValue(getPrize(), "totalPot")));
            }

            if (buffer.Length > 0)
            {
                buffer.Insert(0, "当前奖池:");
            }

            return buffer.ToString();
        }

        /// <summary>
        /// 获取比赛奖励信息，用于牌桌
        /// </summary>
        public string getPrizeString()
        {
            // Gives the same text as getTotalString without the pool prefix, so both totals at 0
            // give an empty string.
            StringBuilder buffer = new StringBuilder();

            if (getLongValue(getPrize(), "totalCGem") > 0)
            {
                buffer.Append(string.Format("{0}参赛星", getLongValue(getPrize(), "totalCGem")));
            }

            if (getLongValue(getPrize(), "totalPot") > 0)
            {
                if (buffer.Length > 0)
                {
                    buffer.Append("; ");
                }
                    
                buffer.Append(string.Format("{0}游戏币", getLongValue(getPrize(), "totalPot")));
            }

            return buffer.ToString();
        }

        public bool isGemPrize()
        {
            // True when totalCGem is above zero, whatever totalPot holds.
            return (getLongValue(getPrize(), "totalCGem") > 0L) ? true : false;
        }

        public string getAwardByIndex(int n)
        {
            // n is 1-based over the lines of getAwardList: with two lines A and B, n 2 gives B and
            // n 3 gives null. Without a newline, only n 1 returns the whole text, and an empty
            // list gives null.
            string awardList = getAwardList();
            if (string.IsNullOrEmpty(awardList))
            {
                return null;
            }
            if (awardList.Contains("\n"))
            {
                string[] awards = awardList.Split('\n');
                if (n > awards.Length)
                {
                    return null;
                }
                return awards[n - 1];
            }
            if (n == 1)
            {
                return awardList;
            }
            return null;
        }

        public string getAwardList()
        {
            // Writes one line per awardList entry: a rank prefix, then the award name when an
            // award key exists. Entries (1,1,X) and (2,5,Y) give 第1名：X and 第2名到第5名：Y.
            StringBuilder buffer = new StringBuilder();
            try
            {
                JsonData jd = getPrize()["awardList"];
                int start;
                int end;
                for (int i = 0; i < jd.Count; i++)
                {
                    JsonData item = jd[i];
                    start = getIntValue(item, "rankStart");
                    end = getIntValue(item, "rankEnd");
                    appWinString(buffer, start, end);

                    if (JsonUtil.hasKey(item, "award"))
                    {
                        JsonData jo = item["award"];
                        string name = null;
                        if (name == null)
                        {
                            name = getStringValue(jo, "name");
                        }
                        buffer.Append(name);
                    }
                    // No separator follows the last entry, so splitting in getAwardByIndex yields
                    // exactly one piece per entry.
                    if (i < jd.Count - 1)
                    {
                        buffer.Append("\n");
                    }
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return buffer.ToString();
        }
        public string getFirstAward()
        {
            // Returns the award name of the first awardList entry. The result is an empty string
            // when the list is null or empty or the first entry has no award key.
            StringBuilder buffer = new StringBuilder();
            try
            {
                JsonData jd = getPrize()["awardList"];

                if (jd == null || jd.Count == 0)
                {
                    return buffer.ToString();
                }
                JsonData item = jd[0];
                if (JsonUtil.hasKey(item, "award"))
                {
                    JsonData jo = getDataValue(item, "award");
                    string name = getStringValue(jo, "name");
                    buffer.Append(name);
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return buffer.ToString();
        }

		public string getFirstAwardImgUrl()
		{
			// Works like getFirstAward but reads the award's url, and a null or empty awardList
			// returns null instead of an empty string.
			StringBuilder buffer = new StringBuilder();
			try
			{
				JsonData jd = getPrize()["awardList"];
				if ( jd == null || jd.Count == 0 ){
					return null; 
				}
				JsonData item = jd[0];
				if (JsonUtil.hasKey(item, "award"))
				{
					JsonData jo = getDataValue(item, "award");
					string name = getStringValue(jo, "url");
					buffer.Append(name);
				}
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.Log(e.ToString());
			}
			return buffer.ToString();
		}


        public string[] getRankedPrizeList()
        {
            // Adds one line per rankedPrizeList entry with a positive bonus or customGems and
            // skips the other entries; the shared buffer is cleared for each entry. An entry
            // ranked 2 to 3 with bonus 500 and customGems 10 gives 第2名到第3名：500游戏币,10参赛星, and the
            // comma appears only when both amounts do.
            List<string> prizeList = new List<string>();
            try
            {
                JsonData jd = getPrize()["rankedPrizeList"];
                StringBuilder buffer = new StringBuilder();
                int start;
                int end;
                for (int i = 0; i < jd.Count; i++)
                {
                    JsonData item = jd[i];
                    if (getIntValue(item, "bonus") > 0 || getIntValue(item, "customGems") > 0)
                    {
                        bool needComma = false;
                        buffer.Remove(0, buffer.Length);
                        start = getIntValue(item, "rankStart");
                        end = getIntValue(item, "rankEnd");
                        appWinString(buffer, start, end);
                        if (getIntValue(item, "bonus") > 0)
                        {
                            needComma = true;
                            buffer.Append(string.Format("{0}游戏币", getLongValue(item, "bonus")));
                        }
                        if (getIntValue(item, "customGems") > 0)
                        {
                            if (needComma)
                            {
                                buffer.Append(",");
                            }
                            buffer.Append(string.Format("{0}参赛星", getLongValue(item, "customGems")));
                        }
                        if (buffer.Length != 0)
                        {
                            prizeList.Add(buffer.ToString());
                        }
                    }
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return prizeList.ToArray();
        }

        public string getCurrentRankedPrize(int rank, bool isReturnLastPrize)
        {
            // Ranks below 1 are treated as rank 1.
            if (rank < 1)
            {
                rank = 1;
            }
            StringBuilder buffer = new StringBuilder();
            try {
                // Scans the awardList entries first and the rankedPrizeList entries after them, so
                // an award entry wins over a ranked prize covering the same rank.
                ArrayList list = new ArrayList();
                JsonData awards = getPrize()["awardList"];
                JsonData rankedPrizes = getPrize()["rankedPrizeList"];
                for (int i = 0; i < awards.Count; i++)
                {
                    list.Add(awards[i]);
                }
                for (int i = 0; i < rankedPrizes.Count; i++)
                {
                    list.Add(rankedPrizes[i]);
                }
                int start;
                int end;
                JsonData json;
                for (int i = 0; i < list.Count; i++)
                {
                    json = (JsonData) list[i];
                    start = getIntValue(json, "rankStart");
                    end = getIntValue(json, "rankEnd");
                    // With isReturnLastPrize, a rank at or past the last entry's rankEnd moves to
                    // that entry's rankStart so the last entry matches; for a last entry 4 to 10
                    // and rank 15, rank becomes 4.
                    if (isReturnLastPrize && i == list.Count -1 && rank >= end)
                    {
                        rank = start;
                    }
                    // Both branches test the inclusive range from start to end, which reduces to
                    // an exact match when start equals end.
                    if ((start != end) ? (rank >= start && rank <= end) : rank == start)
                    {
                        try { 
                            // In a matching entry the award name wins, then customGems, then
                            // bonus. If none applies, the scan goes on to later entries, and a
                            // JsonException while reading the award falls through to the other two
                            // checks.
                            if (JsonUtil.hasKey(json, "award"))
                            {
                                buffer.Append(getStringValue(json["award"], "name"));
                                break;
                            }
                        }
                        catch (JsonException e)
                        {
                            UnityEngine.Debug.Log(e.ToString());
                        }
                        if (getLongValue(json, "customGems") > 0)
                        {
                            buffer.Append(string.Format("{0}参赛星", getLongValue(json, "customGems")));
                            break;
                        }
                        if (getLongValue(json, "bonus") > 0)
                        {
                            buffer.Append(string.Format("{0}游戏币", getLongValue(json, "bonus")));
                            break;
                        }
                    }
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            if (buffer.Length == 0 && !isReturnLastPrize)
            {
                buffer.Append(string.Empty);
            }
            // With no matching entry, the result is an empty string.
            return buffer.ToString();
        }

        /// <summary>
        /// Writes the rank prefix: a range such as 第2名到第5名： when start and end differ, otherwise a
        /// single rank such as 第1名：.
        /// </summary>
        private void appWinString(StringBuilder buffer, int start, int end)
        {
            if (start != end)
            {
                buffer.Append(string.Format("第{0}名到第{1}名：", start, end));
            }
            else
            {
                buffer.Append(string.Format("第{0}名：", start));
            }
        }

        /// <summary>
        /// Fetches CONTEST_PRIZE from the body on every call; a JsonException is logged and null is
        /// returned.
        /// </summary>
        private JsonData getPrize()
        {
            try {
                return getBodyDataValue("CONTEST_PRIZE");
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return null;
        }
    }
}
