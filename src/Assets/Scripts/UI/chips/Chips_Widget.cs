/*
 * Draws a chip amount as a stack of chip sprites. CalculateChips splits an amount greedily into
 * denominations, DrawChips adds one sprite per chip under a GameObject two units apart, and
 * SetChips clears and redraws. SetChipsDelay defers a redraw, which Update counts down, and
 * ChipsJump makes each chip jump higher the further up the stack it sits.
 */
using UnityEngine;
using System.Collections;

public class Chips_Widget : MonoBehaviour {

	public enum Add_Chip_Animation_Type{
		None,
		MoveTo,
		Jump,
		Count
	};
	public const int gc_arrayChipCount = 15;
	/// <summary>
	/// Parallel to gc_arrayChipAmount: index i gives the sprite for the amount at the same index,
	/// largest amount first.
	/// </summary>
	public static string[] gc_arrayChipNames = new string[]
	{
		"blue", "Coffee",	"Green", 	"Orange", "Purple",
		"blue", "Coffee",	"Green", 	"Orange", "Purple",
		"blue", "Coffee",	"Green", 	"Orange", "Purple"
	};
	
	public static long[] gc_arrayChipAmount = new long[] 
	{
		500000000,	100000000, 25000000, 5000000, 1000000,
		500000, 	100000, 	25000, 	 5000,  1000,
		500, 		100, 		25, 	 5, 	1
	};

	/// <summary>
	/// Vertical gap between stacked chips; GetIndexOfChip divides by it to recover a chip's
	/// position in the stack.
	/// </summary>
	private const float chipOverlapHeight = 2.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing to do unless SetChipsDelay has scheduled a redraw.
		if(!bDelaySetChips)
			return;
		
		if(bDelaySetChips)
		{
			delaySetChipsTime -= Time.deltaTime;
			if(delaySetChipsTime <=0)
			{
				bDelaySetChips = false;
				SetChips(delaySetChipsAmount);
				delaySetChipsAmount = 0;
				delaySetChipsTime = 0;
			}
		}
	}
	
	public static Hashtable CalculateChips(long nowChips)
	{
		Hashtable chipMap = new Hashtable();
		if(nowChips <=0)
			return chipMap;
		
		for(int i=0; i<gc_arrayChipCount; ++i)
		{
			int count = 0;
			if(nowChips <=0)
				break;
			
			if(nowChips < gc_arrayChipAmount[i])
				continue;
			
			// Greedy split with at most four chips per denomination: 1250 gives {9:1, 11:2, 12:2},
			// that is one 1000, two 100 and two 25. Only index 0 can go above four, so 3000000000
			// gives 6 there, drawn as 4.
			count = (int)(nowChips/gc_arrayChipAmount[i]);
			nowChips = nowChips %gc_arrayChipAmount[i];
			
			if(count>4)
				count=4;

			chipMap.Add(i , count);
		}
		
		return chipMap;
	}
	
	public static Vector3 GetDefaultChipPosition(int chipIndex)
	{
		return new Vector3 (0, chipOverlapHeight * chipIndex, 0);
	}


	public static void DrawChips(Hashtable chipMap, GameObject go, bool bDrawFromChildCount)
	{
		if((chipMap == null) || (go == null))
			return;
		
		uint totalCount = 0;
		foreach(DictionaryEntry kvp in chipMap)
		{
			totalCount += System.Convert.ToUInt32(kvp.Value);
		}
		
		if(totalCount==0)
			return;
		
		// Starting from the current child count places new chips above any chips already present.
		int chipIndex = (bDrawFromChildCount)?go.transform.childCount:0;
		// Runs from the smallest denomination to the largest, so small chips sit at the bottom and
		// large ones on top. A map from CalculateChips has no key gc_arrayChipCount, so the first
		// pass is skipped.
		for(int i=gc_arrayChipCount; i>=0; --i)
		{
			if(!chipMap.Contains(i))
				continue;
			int count = System.Convert.ToInt32(chipMap[i]);
			for(int j=0; j<count; ++j)
			{
				Vector3 pos = GetDefaultChipPosition(chipIndex);
				UISprite currenChip = NGUITools.AddSprite(go,  UIUtils.GetTableAtlas(),  gc_arrayChipNames[i]);
				currenChip.MakePixelPerfect();
				EasyRemoveSelf.EnsureEasyAction(currenChip.gameObject);
				EasyJump.EnsureEasyAction(currenChip.gameObject);
				currenChip.transform.localPosition = pos;
				++chipIndex;
			}
		}
	}
	
	public void ClearChips()
	{
		UIUtils.removeAllChild (this.transform.gameObject);
	}
	
	public void SetChips(long amount)
	{
		ClearChips ();
		DrawChips (CalculateChips (amount), gameObject, true);
	}
	
	public void SetChipsDelay(long amount, float delayTime)
	{
		if(delayTime <=0)
		{
			SetChips(amount);
			return;
		}
		// A later call made before the timer runs out replaces the pending amount and time.
		delaySetChipsAmount = amount;
		delaySetChipsTime = delayTime;
		bDelaySetChips = true;
	}
	
	public bool bDelaySetChips = false;
	public long delaySetChipsAmount = 0;
	public float delaySetChipsTime = 0;

	public int GetIndexOfChip(Transform chipTranform)
	{
		return (int)(chipTranform.localPosition.y/chipOverlapHeight);
	}

	public void ChipsJump()
	{
		for(int i=0; i< this.gameObject.transform.childCount; ++i)
		{
			EasyJump ejump = EasyJump.EnsureEasyAction(this.gameObject.transform.GetChild(i).gameObject);
			// For example, a chip at y = 6 has index 3 and jumps with 160.
			ejump.Jump(100 +GetIndexOfChip(this.gameObject.transform.GetChild(i))*20, 800);
		}
	}
}
