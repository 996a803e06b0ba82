/*
 * Reads the contests the player has joined. getMyContests builds a Contest list from
 * JOINED_CONTEST and pushes it into GameContext, replacing the stored list when
 * JOINED_CONTEST_TYPE is 0 and updating it otherwise. It then returns the list, and each call
 * pushes again. getBeginingContest returns the first entry's connection details only when the type
 * is 1, and null for any other type.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace MTexasPokerFrame
{
	/**
	 * GET_MY_CONTEST response
	 */
	public class GetMyContestResponse : BaseResponse
	{
		public GetMyContestResponse()
		{
		}

		public List<Contest> getMyContests()
		{
			List<Contest> contests = new List<Contest>();
			try
			{
				JsonData jsonArray = getBodyDataValue(Command.JOINED_CONTEST);
				for (int i = 0; i < jsonArray.Count; i++)
				{
					JsonData jsonObject = jsonArray[i];
					Contest contest = new Contest();
					contest.setId(getIntValue(jsonObject, Command.CONTEST_ID));
					// The int is cast straight to ContestStatus, so it must equal the member's
					// ordinal; for example, 4 becomes Run.
					contest.setStatus((ContestStatus)getIntValue(jsonObject, Command.CONTEST_STATUS));
					contest.setRank(getIntValue(jsonObject, "RANK"));
					// HOST and PORT are set only when present, so otherwise the Contest keeps its
					// own defaults.
					if(JsonUtil.hasKey(jsonObject,Command.HOST))
						contest.setHost(getStringValue(jsonObject, Command.HOST));
					if(JsonUtil.hasKey(jsonObject,Command.PORT))
						contest.setPort(getIntValue(jsonObject, Command.PORT));
					
					contests.Add(contest);
				}
				
				if(getJoinedContestType() == 0)
				{
					GameContext.Instance.setMyContests(contests);
				}else
				{
					GameContext.Instance.updateMyContests(contests);
				}
			}
			catch(JsonException e)
			{
				Debug.Log(e.ToString());
			}
			return contests;
		}

		public Contest getBeginingContest()
		{
			if(getJoinedContestType() == 1)
			{
				Contest contest = new Contest();
				try
				{
					// Only the first joined contest is used. A JsonException still returns the
					// partly filled Contest.
					JsonData data = getBodyDataValue(Command.JOINED_CONTEST)[0];
					contest.setId(getLongValue(data, Command.CONTEST_ID));
					contest.setHost(getStringValue(data, Command.HOST));
					contest.setPort(getIntValue(data,Command.PORT));
					contest.setStatus((ContestStatus)getIntValue(data, Command.CONTEST_STATUS));
				}
				catch(JsonException e)
				{
					Debug.Log(e.ToString());
				}
				return contest;
			}
			return null;		
		}

		public int getJoinedContestType()
		{
			return getBodyIntValue(Command.JOINED_CONTEST_TYPE);
		}

		public bool isReturnContest()
		{
			return getBodyBoolValue(Command.RETURN_CONTEST);
		}
	}
}
