/*
 * Property bag holding an int result, a balance, win and currentWin amounts, and a stop flag. It
 * has no logic, so the code that fills it decides what the values mean.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace MTexasPokerFrame
{
	public class SlotRedBlackResult
	{
		public SlotRedBlackResult ()
		{
		}
		
		public int result{
			get;
			set;
		}
		public long balance{
			get;
			set;
		}
		
		public long win{
			get;
			set;
		}
		
		public long currentWin{
			get;
			set;
		}
		
		public bool stop{
			get;
			set;
		}
	}
}
