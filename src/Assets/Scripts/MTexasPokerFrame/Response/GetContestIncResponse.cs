/*
 * Handles an incremental contest-list message. It reports whether the list is the SNG kind, and
 * turns each entry into a Contest that is pushed into the GameContext contest cache.
 */
using LitJson;
using System.Collections;

namespace MTexasPokerFrame
{
	public class GetContestIncResponse : BaseResponse
	{
		public GetContestIncResponse ()
		{
		}

		/**
     * 是否是SNG
     *
     * @return
     */
		public bool isSNG ()
		{
			// True only when CONTEST_LIST_TYPE equals 1.
			return getBodyIntValue ("CONTEST_LIST_TYPE") == 1;
		}

		/**
     * 获取大赛列表
     * callback CONTEST_LIST
     *
     * @return
     */
		public JsonData getList ()
		{
			// Null is returned when reading CONTEST_LIST throws a JsonException.
			JsonData list = null;
			try
			{
				list = getBodyDataValue ("CONTEST_LIST");
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.Log (e.ToString ());
			}
			return list;
		}

		/**
     * Title:获取大赛列表
     * Description:获取大赛列表的增量,处理收到的大赛增量列表,根据List对大赛信息进行缓存，并返回大赛对象的集合
     * @return
     * @throws JsonException
     */
		public ArrayList getContestInc ()
		{
			try
			{
				ArrayList contests = new ArrayList ();
				JsonData body = getBodyDataValue ("CONTEST_LIST"); 
                for (int i = 0, n = body.Count; i < n; i++)
				{
					JsonData contestData = body [i];
					Contest c = new Contest ();
					c.setId (getLongValue (contestData, "CONTEST_ID"));
                    c.setRegCount(getIntValue (contestData, "CONTEST_REGISTER_COUNT"));
					int val = getIntValue (contestData, "CONTEST_STATUS");
					// A status int with no ContestStatus member falls back to
					// ContestStatus.Invalid through Util.EnumParse.
					c.setStatus ((ContestStatus)Util.EnumParse (typeof(ContestStatus), val, ContestStatus.Invalid));
					c.setLateRegStatus (getIntValue (contestData, "LATE_REG_STATUS"));
					c.setLateRegRemainTime (getIntValue (contestData, "CONTEST_LATE_REG_REMAIN_TIME"));
					contests.Add (c);
				}
				// The cache is updated only after every entry has parsed. A JsonException partway
				// through the list skips the update and returns null.
				GameContext.Instance.updateContestCache (contests);
				return contests;
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.Log (e.ToString ());
			}
			return null;
		}
	}
}
