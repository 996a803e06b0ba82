/*
 * Reads the CONTEST_DETAIL object of a contest-detail message: rank, counts, average chips,
 * current and next blinds, and rebuy support. Each getter fetches the object again through
 * getDetail and reads one field from it.
 */
using LitJson;
namespace MTexasPokerFrame
{
	/// <summary>
	/// 大赛详细信息响应消息
	/// </summary>
	public class GetContestDetailInfoResponse : BaseResponse
	{
		public GetContestDetailInfoResponse ()
		{
		}
		/// <summary>
		/// Logs a JsonException and returns null instead of throwing, so every getter receives
		/// either the detail object or null.
		/// </summary>
		private JsonData getDetail ()
		{
			try
			{
				return getBodyDataValue ("CONTEST_DETAIL");
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.Log (e.ToString ());
				return null;
			}
		}

		/**
     * 判断赛事是否支持加买
     * @return
     */
		public bool isRebuy ()
		{
			JsonData detail = getDetail ();
			int type = getIntValue (detail, "type");
			// Only contest types 2 and 3 consult the rebuy flag. Every other type returns false
			// without reading it.
			if (type == 2 || type == 3)
			{
				return getBoolValue (detail, "rebuy");
			}

			return false;
		}

		/**
     * 获取详情
     * @return
     */
		public string getDetailString ()
		{
			JsonData detail = getDetail ();
			int type = getIntValue (detail, "type");
			switch (type)
			{
				case 1:
				{
					break;
				}

			}

			return string.Empty;
		}

		/**
     * 获取玩家在赛事中的排名
     * @return
     */
		public int getMyRank ()
		{
			// myRank, regCount, aliveCount and avgChip are plain integer fields of the same detail
			// object, and no range is checked on any of them.
			JsonData detail = getDetail ();
			return getIntValue (detail, "myRank");
		}

		/**
     * 获取赛事报名人数
     * @return
     */
		public int getRegCount ()
		{
			JsonData detail = getDetail ();
			return getIntValue (detail, "regCount");
		}

		/**
     * 获取赛事在赛人数
     * @return
     */
		public int getAliveCount ()
		{
			JsonData detail = getDetail ();
			return getIntValue (detail, "aliveCount");
		}

		/**
     * 获取赛事平均筹码数
     * @return
     */
		public int getAvgChip ()
		{
			JsonData detail = getDetail ();
			return getIntValue (detail, "avgChip");
		}

		/**
     * 获取赛事当前小盲数
     * @return
     */
		public int getSmallBlind ()
		{
			JsonData detail = getDetail ();
			return getIntValue (detail, "smallBlind");
		}

		/**
     * 获取赛事当前大盲数
     * @return
     */
		public int getBigBlind ()
		{
			JsonData detail = getDetail ();
			return getIntValue (detail, "bigBlind");
		}

		/**
     * 获取赛事下一级小盲数
     * @return
     */
		public int getNextSmallBlind ()
		{
			JsonData detail = getDetail ();
			return getIntValue (detail, "nextSmallBlind");
		}

		/**
     * 获取赛事下一级大盲数
     * @return
     */
		public int getNextBigBlind ()
		{
			JsonData detail = getDetail ();
			return getIntValue (detail, "nextBigBlind");
		}
	}
}
