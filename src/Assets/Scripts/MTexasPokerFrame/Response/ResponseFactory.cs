/*
 * Turns one received JSON line into a typed response. GetResponse parses the line, reads CMD_ID,
 * and creates the class mapped to it by reflection, or an InvalidResponse for an unmapped id. It
 * then loads the envelope and BODY and runs GenerateResponse. Any exception along the way,
 * including one thrown by a subclass's GenerateResponse, is logged with the raw line and turned
 * into null, so callers must handle null.
 */
using System;
using System.Collections.Generic;
using LitJson;
namespace MTexasPokerFrame
{
	/// <summary>
	/// 根据CMD_ID生成对应的响应消息
	/// 每个CMD_ID只对应一个类, 因为每个Presenter都会收到所有的响应并强制转换
	/// </summary>
	public static class ResponseFactory
	{
		/// <summary>
		/// Every mapped type needs a public parameterless constructor and must derive from
		/// BaseResponse. Keys must be unique: a CommandID constant equal to a numeric key already
		/// listed would make this initializer throw the first time the class is used.
		/// </summary>
		private static readonly Dictionary<int, Type> responseTypes = new Dictionary<int, Type> {
			{1, typeof(LoginResponse)}, {2, typeof(GetTableListResponse)}, {4, typeof(JoinGameTableResponse)},
			{5, typeof(JoinGameTablePrerequisiteResponse)}, {7, typeof(PlayerActionResponse)}, {8, typeof(AssignDealerResponse)},
			{9, typeof(SmallBlindResponse)}, {10, typeof(BigBlindResponse)}, {11, typeof(DispatchCardResponse)},
			{12, typeof(BetResponse)}, {13, typeof(CallResponse)}, {14, typeof(CheckResponse)}, {15, typeof(FoldResponse)},
			{16, typeof(RaiseResponse)}, {18, typeof(ShowFinalResponse)}, {19, typeof(SetWinnerResponse)},
			{20, typeof(GetGameTableStatusResponse)}, {21, typeof(CalculatePotResponse)}, {22, typeof(GetContestResponse)},
			{(int)CommandID.CMD_ID_JOIN_CONTEST, typeof(JoinContestResponse)},
			{(int)CommandID.CMD_ID_WITHDRAW_CONTEST, typeof(WithdrawContestResponse)},
			{26, typeof(WinMoneyResponse)}, {29, typeof(ChatResponse)}, {30, typeof(QuitGameTableResponse)},
			{32, typeof(GetPlayersInTableResponse)}, {34, typeof(PlayerAnteInfoResponse)}, {35, typeof(RenewMoneyResponse)},
			{36, typeof(RefreshMoneyResponse)}, {37, typeof(ContestResultResponse)}, {38, typeof(GetMyContestResponse)},
			{(int)CommandID.CMD_ID_GET_CONTEST_DETAIL_INFO, typeof(JoinContestPrerequisiteResponse)},
			{43, typeof(RefreshPlayerInfoResponse)}, {45, typeof(MandatoryBlindResponse)}, {47, typeof(GetTableListIncResponse)},
			{48, typeof(GetContestIncResponse)}, {49, typeof(BreakingTimeResponse)}, {50, typeof(AddBlindResponse)},
			{52, typeof(StandUpResponse)}, {55, typeof(GetContestPlayerRankResponse)}, {57, typeof(GetContestDetailInfoResponse)},
			{(int)CommandID.CMD_ID_GET_CONTEST_PRIZE_INFO, typeof(GetContestPrizeInfoResponse)},
			{65, typeof(NotifyPlayerChangedResponse)}, {(int)CommandID.CMD_ID_CONTEST_START, typeof(ContestStartResponse)},
			{69, typeof(MessageResponse)}, {74, typeof(GameOrContestChangedResponse)}, {75, typeof(CardTypeResponse)},
			{80, typeof(GetAllocatedServerInfoResponse)}, {82, typeof(BackToGameResponse)}, {83, typeof(TempAwayResponse)},
			{85, typeof(OpenBoxResponse)}, {90, typeof(FastFindTableResponse)}, {93, typeof(ContestRebuyResponse)},
			{94, typeof(NotifyRebuyResponse)}, {303, typeof(GetArenaListResponse)}, {304, typeof(JoinArenaResponse)},
			{305, typeof(GetServerListResponse)}, {329, typeof(AddMoneyResponse)}, {20001, typeof(JoinSlotServerResponse)},
			{20011, typeof(SlotRollResponse)}, {20012, typeof(SlotRedBlackResponse)},
		};

		/// <summary>
		/// 把一行JSON变成响应消息; 无法解析时返回null
		/// 没有对应类的CMD_ID(例如RESET)生成InvalidResponse, 它不会被任何Presenter强制转换
		/// </summary>
		public static BaseResponse GetResponse(string json)
		{
			try
			{
				JsonData data = JsonMapper.ToObject(json);
				int id = JsonUtil.getIntValue(data, "CMD_ID");
				Type type;
				// For example, CMD_ID 90 creates a FastFindTableResponse, while CMD_ID 3, which
				// has no entry, creates an InvalidResponse.
				BaseResponse response = responseTypes.TryGetValue(id, out type) ? (BaseResponse)Activator.CreateInstance(type) : new InvalidResponse();
				response.Load(id, JsonUtil.getIntValue(data, "CMD_TYPE"), JsonUtil.getIntValue(data, "CMD_STATUS"), JsonUtil.getDataValue(data, "BODY"));
				// Eager parsers such as FastFindTableResponse fill their fields here, before the
				// caller sees the response.
				response.GenerateResponse();
				return response;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("ResponseFactory: " + e.Message + " <- " + json);
				return null;
			}
		}
	}
}
