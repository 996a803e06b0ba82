/*
 * Turns a broadcast message into display text. parseMessage branches on the TYPE value and reads
 * the nested MSG object. Unhandled types and any exception give null. getMessageId returns that
 * same TYPE value, and getMessageBody returns the raw MSG object.
 */
using System;
using System.Text;
using LitJson;
namespace MTexasPokerFrame
{
	/// <summary>
	/// 公告响应类
	/// </summary>
	class MessageResponse : BaseResponse
	{
		public MessageResponse()
		{
		}
		/**
		 * 获取消息ID
		 *
		 * @return
		 */
		public int getMessageId()
		{
			return getBodyIntValue("TYPE");
		}
		/**
		 * gets the message body.
		 *
		 * @return the message body
		 */
		public JsonData getMessageBody()
		{
			return getBodyDataValue("MSG");
		}
		public string parseMessage()
		{
			string msgStr = null;
			try
			{
				int type = this.getBodyIntValue("TYPE");
				JsonData msgJson = this.getBodyDataValue("MSG");
				string msg = null;
				//处理Activity消息的返回消息
				if (type == 4)
				{
					msg = JsonUtil.getStringValue(msgJson, "msg");
					// Type 4 yields text only when MSG carries a msg string.
					if (msg != null)
					{
						msgStr = string.Format("恭喜您获得了{0}，奖品会在活动结束后统一发放！", msg);
					}
				}
				//处理Jackpot活动消息的返回消息
				//JackPot中奖返回{"MSG_ID":7,"COUNT":1,"COUNT1":1,"MSG":{"msg":"恭喜玩家排行榜第1名用户获得1.雪佛兰Traverse1SUV轿跑汽车,,排行榜第1名玩家再次获得雪佛兰Traverse1SUV轿跑汽车,!"}}
				else if (type == 7)
				{
					msg = JsonUtil.getStringValue(msgJson, "msg");
					int checkType = JsonUtil.getIntValue(msgJson, "type");
					if (msg != null)
					{
						// The text is passed through unchanged only for inner types 0, 1 and 2.
						if (checkType == 0 || checkType == 1 || checkType == 2)
						{
							msgStr = msg;
						}
					}
				}
				//德州/奥马哈赛事提醒消息
				else if (type == 8)
				{
					int checkType = JsonUtil.getIntValue(msgJson, "type");
					// Only inner types 1 and 2 produce a reminder. Type 1 labels the game Texas
					// hold'em and type 2 labels it Omaha.
					if (checkType != 1 && checkType != 2)
					{
						return msgStr;
					}
					//没有玩家情况下打开"大赛提醒"
					Contest mConsolationContest =GameContext.Instance.getContestById(JsonUtil.getLongValue(msgJson, "CONTEST_ID"));
					if (mConsolationContest != null)
					{
						long mPlayerCoins = GameContext.Instance.Player.getMoney();
						// The reminder is suppressed only when the contest is cached, its register
						// fee is 0 and the player holds more than 100000 coins. For example,
						// 150000 coins skips it, while exactly 100000 still shows it.
						if (mPlayerCoins > 100000L && mConsolationContest.getRegisterFeeValue() == 0)
						{
							return msgStr;
						}
					}
					msgStr = string.Format("{0}[{1}]即将在{2}分钟后开始，请广大玩家踊跃参与！", JsonUtil.getStringValue(msgJson, "name"), (checkType == 1 ? "德州扑克" : "奥马哈"), JsonUtil.getStringValue(msgJson, "remain"));
				}
				//比赛结果
				else if (type == 10)
				{
					StringBuilder sb = new StringBuilder ();
					JsonData prizeJson = JsonUtil.getDataValue (msgJson, "prize");
					if (prizeJson != null)
					{
						// An award name is appended whenever award exists. Bonus, customGems and
						// points are appended only when above zero.
						JsonData awardJson = JsonUtil.getDataValue (prizeJson, "award");
						if (awardJson != null)
						{
							sb.Append (JsonUtil.getStringValue (awardJson, "name"));
							sb.Append (";");
						}
						long bonus = JsonUtil.getLongValue(prizeJson, "bonus");
						if (bonus > 0)
						{
							sb.Append (string.Format ("{0}游戏币;", bonus));
						}
						long customGems = JsonUtil.getLongValue(prizeJson, "customGems");
						if (customGems > 0)
						{
							int gemType = JsonUtil.getIntValue (prizeJson, "customGemType");
							// A customGemType of 7 switches the gem label, and any other type uses
							// the star label.
							sb.Append (string.Format ("{0}{1};", customGems, gemType == 7 ? "票根" : "参赛星"));
						}
						long points= JsonUtil.getLongValue(prizeJson, "points");
						if (points > 0)
						{
							sb.Append (string.Format ("{0}排行榜积分;", points));
						}
					}
					// With no prize part, the sentence ends after the rank instead of listing
					// prizes.
					if (sb.Length > 0)
					{
						msgStr = string.Format ("恭喜玩家{0}在{1}中获得了第{2}名，奖品：{3}", JsonUtil.getStringValue (msgJson, "player"), JsonUtil.getStringValue (msgJson, "name"), JsonUtil.getStringValue (msgJson, "rank"), sb.ToString ());
					}
					else
					{
						msgStr = string.Format ("恭喜玩家{0}在{1}中获得了第{2}名！", JsonUtil.getStringValue (msgJson, "player"), JsonUtil.getStringValue (msgJson, "name"), JsonUtil.getStringValue (msgJson, "rank"));
					}
				}
				else if(type==26){
					int resetPrize=JsonUtil.getIntValue(msgJson,"prize");
					int resetCount=JsonUtil.getIntValue(msgJson,"count");
					// Type 26 returns prize and count joined by a bar, so prize 500 and count 3
					// give "500|3".
					msgStr=resetPrize.ToString()+"|"+resetCount.ToString();
					
				}
				else if(type==36){
					int resetPrize=JsonUtil.getIntValue(msgJson,"prize");
					// Type 36 returns just the prize number.
					msgStr=resetPrize.ToString();
				}
				else if(type==37){
					int resetPrize=JsonUtil.getIntValue(msgJson,"prize");
					int resetCount=JsonUtil.getIntValue(msgJson,"count");
					// Type 37 produces text only for a non-zero prize. A zero prize leaves null.
					if(resetPrize!=0)
						msgStr=String.Format("恭喜完成{0}手获得了第{1}金币",resetCount,resetPrize);
				}
			}
			catch (System.Exception ex)
			{
			}
			// Exceptions are swallowed above and each branch sets the text last, so any failure
			// returns null.
			return msgStr;
		}
	}
}
