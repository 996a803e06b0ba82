/*
 * Property bag for one slot result: a balance, columns as nested int lists, a total win amount, an
 * id, a type and a list of per-line wins. Each LineWinInfo holds a line's positions, ratio,
 * picture id, line id and win amount. The constructors assign nothing, so Cols, Lines and
 * Positions stay null until set and readers must handle that.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace MTexasPokerFrame
{
	
	public class SlotResult{
		
		public SlotResult ()
		{
		}
		
		public long Balance{
			get;
			set;
		}
		
		public List<List<int>> Cols{
			get;
			set;
		}
		
		public long WinAmount{
			get;
			set;	
		}
		
		public long ID{
			get;
			set;
		}
		public List<LineWinInfo> Lines{
			get;
			set;
		}
		
		public int Type{
			get;
			set;
		}
		
		public class LineWinInfo{
			public LineWinInfo ()
			{
			}
			
			public List<int> Positions{
				get;
				set;
			}
			
			public int Ratio{
				get;
				set;
			}
			
			public int PicId{
				get;
				set;
			}
			
			public int LineId{
				get;
				set;
			}
			
			public long WinAmount{
				get;
				set;	
			}
		}
	}
}
