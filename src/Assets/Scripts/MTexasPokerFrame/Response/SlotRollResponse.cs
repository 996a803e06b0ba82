/*
 * Parses the SLOT_HISTORY list of a slot spin reply into SlotResult objects. parseHistory reads
 * the per-spin fields, then fills five reel columns through parseCol and the winning lines through
 * parseLine. Both helpers swallow their own errors and return what they built so far.
 */
using System;
using System.Collections.Generic;
using LitJson;
namespace MTexasPokerFrame
{
	public class SlotRollResponse : BaseResponse
	{
		public SlotRollResponse ()
		{
	
		}
		
		public List<SlotResult> parseHistory ()
		{
            // Any exception not caught by the helpers drops every parsed spin and returns null.
            try
            {
                JsonData history = this.getBodyDataValue("SLOT_HISTORY");
			// Missing or empty history returns null, not an empty list.
			if (history == null || history.Count == 0)
			{
				return null;
			}
			
			List<SlotResult> resultList = new List<SlotResult> ();
			int loop_count = history.Count;
			for (int i = 0; i < loop_count; i++)
			{
				SlotResult slotResult = new SlotResult ();
				JsonData item = history [i];
				slotResult.ID = JsonUtil.getLongValue (item, "ID");
				slotResult.Balance = JsonUtil.getLongValue (item, "BALANCE");
				slotResult.WinAmount = JsonUtil.getLongValue (item, "WIN_AMOUNT");
				slotResult.Type = JsonUtil.getIntValue (item, "TYPE");// 1表示普通  2表示免费
				slotResult.Cols = new List<List<int>> ();
				
				 
				// j runs from 1 to 5, reading COL_1 through COL_5. Cols therefore always gets five
				// lists, with empty ones for absent columns.
				for (int j = 1; j < 6; j++)
				{
					JsonData subItem = JsonUtil.getDataValue (item, string.Format ("COL_{0}", j));
					List<int> arr = this.parseCol (subItem);
					slotResult.Cols.Add (arr);
				}
				 
				List<SlotResult.LineWinInfo> lines = new List<SlotResult.LineWinInfo> ();
				JsonData linesJson = JsonUtil.getDataValue (item, "LINE_WIN_INFO");
				// A missing or non-array LINE_WIN_INFO gives an empty Lines list.
				if (linesJson != null && linesJson.IsArray)
				{
					for (int j = 0; j < linesJson.Count; j++)
					{
						SlotResult.LineWinInfo lineWin = this.parseLine (linesJson [j]);
						lines.Add (lineWin);
					}
				}
				slotResult.Lines = lines;
				resultList.Add (slotResult);
			}
			return resultList;
            }
            catch(Exception e) { return null; }
		}
		
		private List<int> parseCol (JsonData data)
		{
			List<int> segment = new List<int> ();
            try
            {
            if (data != null && data.IsArray)
			{
				for (int i = 0; i < data.Count; i++)
				{
					// The explicit JsonData-to-int cast throws for non-int elements, and the catch
					// then returns the elements read before it.
					segment.Add ((int)data [i]);
				}
			}
            }catch(Exception e){ }
			return segment;
		}
		
		/**
		 * 奖励线路信息
ratio	该图片线路的赔率
picId	图片ID
lineId	线路ID
winAmount	该图片线路的奖励金额
position	[0-14],5*3 的列*10+行
		 */
		private SlotResult.LineWinInfo parseLine (JsonData data)
		{
			SlotResult.LineWinInfo lineWinInfo = new SlotResult.LineWinInfo ();
            try
            {
                // Fields are filled in order. An exception keeps those already set, and leaves
                // Positions unset if it occurs before the list is assigned.
                lineWinInfo.Ratio = JsonUtil.getIntValue(data, "ratio");
                lineWinInfo.PicId = JsonUtil.getIntValue(data, "picId");
                lineWinInfo.LineId = JsonUtil.getIntValue(data, "lineId");
                lineWinInfo.WinAmount = JsonUtil.getLongValue(data, "winAmount");

                List<int> positions = new List<int>();
                JsonData positionsData = JsonUtil.getDataValue(data, "position");
                if (positionsData != null && positionsData.IsArray)
                {
                    for (int i = 0; i < positionsData.Count; i++)
                    {
                        positions.Add((int)positionsData[i]);
                    }
                }

                lineWinInfo.Positions = positions;
            }
            catch(Exception e){ }
			return lineWinInfo;
		}
	}
}
