/*
 * Turns a join-arena reply into the GameTableData of the table to join, built inside
 * GenerateResponse.
 */
using System;
namespace MTexasPokerFrame
{
	public class JoinArenaResponse : BaseResponse
	{
		public GameTableData table;
		public JoinArenaResponse ()
		{
		}

		public override void GenerateResponse ()
		{
			// A failed command leaves table null, so readers must check it before use.
			if (this.IsCommandSuccess())
				{
				this.table=new GameTableData();
					this.table.Ip=getBodyStringValue("IP");
					this.table.Port=getBodyIntValue("PORT");
					this.table.ID=getBodyIntValue("TABLE_ID");
					this.table.Name=getBodyStringValue("TABLE_NAME");
					this.table.Type=CGameType.fromInt(getBodyIntValue("GAME_TYPE"));
					this.table.Capacity=CGameCapacity.fromInt(getBodyIntValue("GAME_CAPACITY"));
					this.table.LimitType=CGameLimitType.fromInt(getBodyIntValue("GAME_LIMIT_TYPE"));
					this.table.LocaleNames=getBodyDataValue("LOCALE_NAME");
					// The IS_ALLIN bool is stored as 1 or 0 to fit the int Allin field.
					this.table.Allin=getBodyBoolValue("IS_ALLIN")?1:0;
				}
			else
				this.table=null;
		}
	}
}
