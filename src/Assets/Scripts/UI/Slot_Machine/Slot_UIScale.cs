/*
 * Fits a row of slot reels to the screen width and shows winning pay lines and cube effects on it.
 * After one fixed update, updateSize shrinks the root horizontally and the reel contents
 * vertically by the same ratio. While ShowResultLines(true) is on, Update lights effects for the
 * winning lines in result. Every 0.4 s it also draws the next line through lineUpdate and
 * lineState, which find the cubes at that line's rows in each pair of neighbouring reels and
 * stretch and rotate a line sprite between them. MyCheck and DeleteCheck add and remove overlay
 * copies of some cube faces.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MTexasPokerFrame;

public class Slot_UIScale : MonoBehaviour
{

    public GameObject freedObj;
    public GameObject[] prefabsObj;
    public int type = 1;
	/// <summary>
	/// This is the design width that the scale ratio is measured against; Awake sets it to 1136,
	/// overriding any Inspector value.
	/// </summary>
	public float mIntItemsW;
    private float mUpdateItemsW;
    private Transform mTrans;
    private UIPanel[] obj;
    float percentageX;
    public bool isShowLine = false;
    public bool isShowEffects = true;
    public GameObject slotCub;
    [HideInInspector]
    public List<SlotResult.LineWinInfo> result;
    public int resultCount = 0;

    private Slot_Cube[] cube1;
    private Slot_Cube[] cube2;

    /// <summary>
    /// Holds one color per pay line, indexed by LineId - 1, with channels written in 0..255;
    /// lineState divides by 255 before use.
    /// </summary>
    private UnityEngine.Color[] lineCol = new UnityEngine.Color[]{
                                                     new UnityEngine.Color(77,17,29),
                                                    new UnityEngine.Color(168,101,59),
                                                    new UnityEngine.Color(32,36,81),
                                                    new UnityEngine.Color(28,89,0),
                                                    new UnityEngine.Color(35,6,70),
                                                    new UnityEngine.Color(123,12,0),
                                                    new UnityEngine.Color(149,0,36),
                                                    new UnityEngine.Color(227,126,0),
                                                    new UnityEngine.Color(27,44,147),
                                                    new UnityEngine.Color(50,122,16),
                                                    new UnityEngine.Color(95,0,178),
                                                    new UnityEngine.Color(213,21,0),
                                                    new UnityEngine.Color(207,0,44),
                                                    new UnityEngine.Color(251,155,35),
                                                    new UnityEngine.Color(27,78,147),
                                                    new UnityEngine.Color(75,184,23),
                                                    new UnityEngine.Color(127,42,201),
                                                    new UnityEngine.Color(252,27,0),
                                                    new UnityEngine.Color(241,18,72),
                                                    new UnityEngine.Color(255,201,37),
                                                    new UnityEngine.Color(0,128,200),
                                                    new UnityEngine.Color(95,142,73),
                                                    new UnityEngine.Color(142,12,117),
                                                    new UnityEngine.Color(252,64,44),
                                                    new UnityEngine.Color(221,27,97),
                                                    new UnityEngine.Color(253,208,63),
                                                    new UnityEngine.Color(26,145,153),
                                                    new UnityEngine.Color(113,255,168),
                                                    new UnityEngine.Color(184,44,179),
                                                    new UnityEngine.Color(252,83,2),
                                                    new UnityEngine.Color(253,101,154),
                                                    new UnityEngine.Color(230,217,27),
                                                    new UnityEngine.Color(72,209,204),
                                                    new UnityEngine.Color(109,232,125),
                                                    new UnityEngine.Color(241,84,239),
                                                    new UnityEngine.Color(255,111,0),
                                                    new UnityEngine.Color(255,148,204),
                                                    new UnityEngine.Color(255,126,120),
                                                    new UnityEngine.Color(137,204,223),
                                                    new UnityEngine.Color(167,211,40),
                                                    new UnityEngine.Color(212,94,255),
                                                    new UnityEngine.Color(196,107,57),
                                                    new UnityEngine.Color(149,38,104),
                                                    new UnityEngine.Color(254,255,115),
                                                    new UnityEngine.Color(210,234,244),
                                                    new UnityEngine.Color(42,255,69),
                                                    new UnityEngine.Color(189,140,255),
                                                    new UnityEngine.Color(255,184,140),
                                                    new UnityEngine.Color(245,250,166),
                                                    new UnityEngine.Color(199,246,88)
    };
    /// <summary>
    /// Gives row y positions per pay line: the row is LineId - 1 and the column is the reel. Each
    /// value must equal a cube's local y exactly (195, 65, -65 or -195), since cubes are matched by
    /// position equality.
    /// </summary>
    private int[,] lineType = new int[,]
                {
        {195,195,195,195,195},
        {-195,-195,-195,-195,-195},
        {65,65,65,65,65},
        {-65,-65,-65,-65,-65},
        {195,65,-65,65,195},
        {-195,-65,65,-65,-195},
        {65,-65,-195,-65,65},
        {-65,65,195,65,-65},
        {195, 65, 195, 65, 195 },
        {-195, -65, -195, -65, -195 },
        {65, 195, 65, 195, 65 },
        {- 65, -195, -65, -195, -65 },
        {65, -65, 65, -65, 65 },
        {- 65, 65, -65, 65, -65 },
        {195, 65, 65, 65, 195 },
        { -195, -65, -65, -65, -195 },
        { 65, 195, 195, 195, 65 },
        { -65, -195, -195, -195, -65 },
        { 65, -65, -65, -65, 65 },
        { -65, 65, 65, 65, -65 },
        { 195, 195, 65, 195, 195 },
        { -195, -195, -65, -195, -195 },
        {65, 65, 195, 65, 65 },
        {-65, -65, -195, -65, -65 },
        { 65, 65, -65, 65, 65 },
        {-65, -65, 65, -65, -65 },
        { 195, 195, -65, 195, 195 },
        { -195, -195, 65, -195, -195 },
        { 65, 65, -195, 65, 65 },
        {- 65, -65, 195, -65, -65 },
        {195, -65, -65, -65, 195 },
        {- 195, 65, 65, 65, -195 },
        {65, -195, -195, -195, 65 },
        {-65, 195, 195, 195, -65 },
        { 65, 195, -65, 195, 65 },
        {- 65, -195, 65, -195, -65 },
        {65, -65, 195, -65, 65 },
        {- 65, 65, -195, 65, -65 },
        {195, -65, 195, -65, 195 },
        {- 195, 65, -195, 65, -195 },
        {65, -195, 65, -195, 65 },
        {- 65, 195, -65, 195, -65 },
        {195, -65, 65, -65, 195 },
        {- 195, 65, -65, 65, -195 },
        {65, -195, -65, -195, 65 },
        {- 65, 195, 65, 195, -65 },
        {195, 195, 65, -65, -195 },
        {- 195, -195, -65, 65, 195 },
        {195, 65, -65, -195, -195 },
        {- 195, -65, 65, 195, 195 },
    };



    public bool isCheck = false;
    /// <summary>
    /// Holds the positions of the longest winning line seen so far. It is the same list object as
    /// that result entry, not a copy.
    /// </summary>
    public List<int> WinPos = new List<int>();


	void Awake()
	{
		mIntItemsW = 1136f;
	}

    private IEnumerator Start()
    {
        mTrans = base.transform;
        mUpdateItemsW = UIUtils.getScreenXinScene(base.gameObject);
        obj = base.gameObject.transform.GetComponentsInChildren<UIPanel>();
        // Sizing waits until after the next fixed update, and updateSize reads the screen width
        // again at that point.
        yield return new WaitForFixedUpdate();
        updateSize();
    }
    private const float defaultShowLineResultTimer = 0.4f;
    private float curShowLineResultTimer = 0f;
    private int curShowLineResultIndex = 0;

    private bool bShowLineResult = false;
    private void Update()
    {
        // Nothing happens until ShowResultLines(true) has been called and result holds at least
        // one line.
        if (false == bShowLineResult || null == result)
        {
            return;
        }

        //返奖走这里
        if(result.Count == 0) {
			return;    
        }

        resultCount = result.Count;

        // While isShowEffects is set, effects are reapplied for every winning line on every frame.
        // hiddenEffetcs clears that flag, including at the end of updateSize.
        for (int i = 0; i < result.Count; i++)
        {
            int treamsLineId = result[i].LineId;
            if (isShowEffects)
            {
                ShowEffect(treamsLineId - 1, result[i].Positions);
            }
            //将返奖位置记录下来会大点的为准
            if (WinPos.Count < result[i].Positions.Count)
            {
                WinPos = result[i].Positions;
            }
        }

        //返回多条数据.  画线. 不然上一边.
        if (curShowLineResultTimer <= 0)
        {
            int treamsLineId = result[curShowLineResultIndex].LineId;
            // LineId is 1-based; an id of 0 or less draws nothing but still takes up a 0.4 s slot.
            if (treamsLineId > 0 && treamsLineId <= lineType.Length)
			{
				lineUpdate(treamsLineId, true);
            }
            curShowLineResultTimer = defaultShowLineResultTimer;
            curShowLineResultIndex ++;
            if (curShowLineResultIndex >= result.Count)
            {
                curShowLineResultIndex = 0;
            }
        }
        else
        {
            curShowLineResultTimer -= Time.deltaTime;
        }
    }

    private void updateSize()
    {
        mUpdateItemsW = UIUtils.getScreenXinScene(base.gameObject);
        // Takes the ratio of current to design width, capped at 1 so the layout only shrinks.
        // Example: a width of 852 gives 852 / 1136 = 0.75, and cube sprites become (int)(128 *
        // 0.75) = 96 high.
        percentageX = Mathf.Min(mUpdateItemsW / mIntItemsW, 1f);
        
        if (mUpdateItemsW != mIntItemsW)
        {
            // Only x is scaled on the root; heights are scaled below on the reel contents by the
            // same ratio, keeping their proportions.
            mTrans.localScale = new Vector3(percentageX, 1, 1);
        }

        for (int j = 0; j < prefabsObj.Length; j++)
        {
            Slot_Cube[] tempCub = prefabsObj[j].GetComponentsInChildren<Slot_Cube>();

            for (int g = 0; g < tempCub.Length; g++)
            {
                tempCub[g].GetComponent<UISprite>().height = (int)(128f * percentageX);
			}	
		}
     
        UIPanel[] TempObj = transform.GetComponentsInChildren<UIPanel>();

        // Starting at 1 skips the first panel found, which is this object's own UIPanel when it
        // has one.
        for (int i = 1; i < TempObj.Length; i++)
        {
            if (!contrastTrans(TempObj[i].transform, freedObj.transform))
            {
                // tempObj[0] is the panel's own transform, so tempObj[1] is its first descendant.
                // That descendant is scaled in y unless it is a cube, whose height was already set
                // above.
                Transform[] tempObj = TempObj[i].transform.GetComponentsInChildren<Transform>();

                if (tempObj.Length > 1)
                {
                    if (!tempObj[1].GetComponent<Slot_Cube>())
                    {
                        tempObj[1].localScale = new Vector3(1, percentageX, 1);
                }
            }	
			}	
			else
			{
				freedObj.transform.localScale = new Vector3(1, 1, 1);		
		}
        }


        hiddenEffetcs();
 
    }

    bool contrastTrans(Transform a, Transform b)
    {
        return a == b;
    }

    /// <summary>
    /// 连线
    /// </summary>
    /// <param name="type"></param>
    /// <param name="isShowLine"></param>
    /// <param name="Positions"></param>
    public void lineUpdate(int type, bool isShowLine,List<int> Positions = null)
    {
        for (int i = 0; i < prefabsObj.Length; i++)
        {
            // index is the reel to the right of reel i. With five reels, i 0..3 gives 1..4 and i 4
            // gives 4, but the last reel only has its lines hidden.
            int index = i < prefabsObj.Length - 2 ? i+1 : prefabsObj.Length-1;
                        
            cube1 = prefabsObj[i].GetComponentsInChildren<Slot_Cube>();
            cube2 = prefabsObj[index].GetComponentsInChildren<Slot_Cube>();
            // Every line on reel i is hidden first, so only the segment for the chosen line stays
            // visible; with isShowLine false, this clears all lines.
            hiddenLines(cube1);
            if (i < prefabsObj.Length - 1)
            {
                // type - 1 turns the 1-based LineId into a row of lineType and lineCol.
                lineState(cube1, cube2, lineCol, lineType, type - 1, index, isShowLine);
            }      
        }
    }

    private void ShowEffect(int type, List<int> Positions)
    {
        // Only reels below Positions.Count are checked. On each one, the cube whose local y
        // matches the line's row gets its effect shown, and a "001" face also gets the lightning
        // flag.
        for (int i = 0; i < Positions.Count; i++)
        {
            Slot_Cube[] showCube = prefabsObj[i].GetComponentsInChildren<Slot_Cube>();
            Vector3 tempV = new Vector3(0, lineType[type, i], 0);

            for (int j = 0; j < showCube.Length; j++)
            {
                if (showCube[j].transform.localPosition == tempV)
                {
                    showCube[j].slotEffetcs.SetActive(true);
                    if (showCube[j].GetComponentInChildren<UISprite>().spriteName == "001")
                    {
                        showCube[j].isShowLightning = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// These are kept between calls, so a reel with no cube at the wanted y reuses the index found
    /// by the previous call.
    /// </summary>
    private int cubePos1 = -1;
    private int cubePos2 = -1;
    private string texName1 = string.Empty;
    private string texName2 = string.Empty;
    /// <summary>
    /// texName1 is captured once, from the first matching left cube ever found, because bInit is
    /// never set back to true.
    /// </summary>
    private bool bInit = true;
    private void lineState(Slot_Cube[] cube1,Slot_Cube[] cube2 ,UnityEngine.Color[] lineColor , int[,] lineType,int type,int index,bool isShowLine)
    {
        Vector3 leftPower = new Vector3(0, lineType[type, index - 1],0);//此刻为需要移动的连线的一端坐标
        Vector3 rigthPower = new Vector3(0, lineType[type, index], 0);//此刻为需要移动的连线的另一端坐标

        //通过寻找线型图片中需要改变的端点的坐标
        //这样才能在新的线道里找到对应端点在新线道中的坐标
        //方便移动，端点轴不变，另一端轴才变
        for (int i = 0; i < cube1.Length; i++)
        {
            // cube2 is indexed within cube1's bounds, so the right reel needs at least as many
            // cubes as the left.
            if (cube1[i].transform.localPosition == leftPower)
            {
                cubePos1 = i;
                if(true == bInit)
                {
					texName1 = cube1[i].GetComponentInChildren<UISprite>().spriteName;
					bInit = false;    
                }
			}
			if (cube2[i].transform.localPosition == rigthPower)
			{
				cubePos2 = i;
			}
		}
       

		//获取连线的两端坐标（世界坐标系的）
		Vector2 point1 = cube1[cubePos1].transform.localPosition + prefabsObj[index - 1].transform.localPosition;
		// Each endpoint is a cube's local position plus its reel's local position, converted to
		// Vector2 so z is dropped; their distance sets the line length.
		Vector2 point2 = cube2[cubePos2].transform.localPosition + prefabsObj[index - 0].transform.localPosition;

        cube1[cubePos1].slotLines.gameObject.SetActive(isShowLine);

		//调整连线的角度 即连线的旋转角度
		cube1[cubePos1].slotLines.transform.LookAt(cube2[cubePos2].transform.position, Vector3.up);//将slot_line的注心朝向目标连线点
		// After LookAt, only the z and w parts of the rotation are kept, leaving a turn within the
		// UI plane.
		cube1[cubePos1].slotLines.transform.localRotation = new Quaternion(
				0,
				0,
				cube1[cubePos1].slotLines.transform.localRotation.z,
				cube1[cubePos1].slotLines.transform.localRotation.w
				);

		//调整连线的长度 即slot_line的width
		int width = (int)Vector2.Distance(point1, point2);
		// Example: endpoints 200 apart give a line width of 203 and, below, an outline width of
		// 202 with height 10.
		cube1[cubePos1].slotLines.width = width + 3;
		//设置连线轮廓长度
		UISprite[] temp1 = cube1[cubePos1].slotLines.gameObject.GetComponentsInChildren<UISprite>();
		// When slotLines is itself a UISprite, temp1[0] is that sprite and temp1[1] the first
		// sprite below it, which is sized as the outline.
		if (temp1.Length > 1)
		{
			temp1[1].width = width + 2;
			temp1[1].height = 10;
		}

        
				// Example: the color (77, 17, 29) becomes about (0.30, 0.07, 0.11).
				cube1[cubePos1].slotLines.color = new UnityEngine.Color(lineColor[type].r / 255, lineColor[type].g / 255, lineColor[type].b / 255);
			}




    private void hiddenLines(Slot_Cube[] cube1)
    {
        for (int i = 0; i < cube1.Length; i++)
        {
            cube1[i].slotLines.gameObject.SetActive(false);
        }
    }

    private int number = 0;
    public void hiddenEffetcs()
    {
        // Clearing isShowEffects stops Update from relighting effects until the flag is set again.
        // Effect objects are also rescaled in y to the current ratio.
        isShowEffects = false;
        for (int i = 0; i < prefabsObj.Length; i++)
        {
            Slot_Cube[] showCube = prefabsObj[i].GetComponentsInChildren<Slot_Cube>();
            for (int j = 0; j < showCube.Length; j++)
            {

                showCube[j].isShowLightning = false;
                showCube[j].slotEffetcs.SetActive(false);
                showCube[j].slotEffetcs.transform.localScale = new Vector3(1, percentageX, 1);
            }
        }
        number = 0;
    }

     void check()
    {
            // Only reel 0 is inspected, and the loop returns at its first cube whose face is not
            // "010".
            for (int i = 0; i < prefabsObj.Length; i++)
        {
            if (i == 0)
            {          
            Slot_Cube[] showCube = prefabsObj[i].GetComponentsInChildren<Slot_Cube>();
            for (int j = 0; j < showCube.Length; j++)
            {
                {
                    if (showCube[j].GetComponentInChildren<UISprite>().spriteName != "010")
                        return;
                }
            }
            }
        }

    }



   /// <summary>
   /// For each "001" or "012" face, places a copy of slotCub under that reel at the same local
   /// position, with the same face, the same height and panel depth 6. If a "slot_show(Clone)"
   /// sprite already sits at that position, the whole method returns and no later cubes or reels
   /// are handled.
   /// </summary>
   public void MyCheck()
    {
            for (int i = 0; i < prefabsObj.Length; i++)
            {
                Slot_Cube[] showCube = prefabsObj[i].GetComponentsInChildren<Slot_Cube>();
                UISprite[] temp1 = prefabsObj[i].GetComponentsInChildren<UISprite>();
                for (int j = 0; j < showCube.Length; j++)
                {
                    if (showCube[j].GetComponentInChildren<UISprite>().spriteName == "001")
                    {

                        foreach (UISprite ss in temp1)
                        {
                            if (ss.transform.name == "slot_show(Clone)" && ss.transform.localPosition == showCube[j].transform.localPosition)
                                return;
                        }

                        // The copy is created at Vector3.one, then reparented and given the cube's
                        // local position and unit scale.
                        GameObject tempCube = Instantiate(slotCub, Vector3.one, Quaternion.identity) as GameObject;

                        tempCube.transform.parent = prefabsObj[i].transform;
                        tempCube.transform.localPosition = showCube[j].transform.localPosition;
                        tempCube.transform.localScale = new Vector3(1, 1, 1);
                        tempCube.GetComponentInChildren<UISprite>().spriteName = "001";
                        tempCube.GetComponentInChildren<UISprite>().height = showCube[j].GetComponentInChildren<UISprite>().height;
                        tempCube.GetComponentInChildren<UIPanel>().depth = 6;
                    }

                    // Bonus 
                    if (showCube[j].GetComponentInChildren<UISprite>().spriteName == "012")
                    {
                        foreach (UISprite ss in temp1)
                        {
                            if (ss.transform.name == "slot_show(Clone)" && ss.transform.localPosition == showCube[j].transform.localPosition)
                                return;
                        }

                        GameObject tempCube = Instantiate(slotCub, Vector3.one, Quaternion.identity) as GameObject;
                        tempCube.transform.parent = prefabsObj[i].transform;
                        tempCube.transform.localPosition = showCube[j].transform.localPosition;
                        tempCube.transform.localScale = new Vector3(1, 1, 1);
                        tempCube.GetComponentInChildren<UISprite>().spriteName = "012";
                        tempCube.GetComponentInChildren<UISprite>().height = showCube[j].GetComponentInChildren<UISprite>().height;
                        tempCube.GetComponentInChildren<UIPanel>().depth = 6;
                    }
                }
            }
        return;
    }

    //删除选中的清除的选中特效
    public void DeleteCheck()
    {
        // Removes every child sprite object named "slot_show(Clone)" from all reels, undoing the
        // overlays MyCheck adds when their copies carry that name.
        for (int i = 0; i < prefabsObj.Length; i++)
        {
            UISprite[] temp = prefabsObj[i].GetComponentsInChildren<UISprite>();
            foreach (UISprite ss in temp)
            {
                if (ss.transform.name == "slot_show(Clone)")
                {
                    GameObject.Destroy(ss.gameObject);
                }
            }
        }
    }


    public void ShowResultLines(bool bShow)
    {
        if (bShow)
        {
            bShowLineResult = true;
            curShowLineResultIndex = 0;
        }
        else
        {
            lineUpdate(1, false);
            bShowLineResult = false;
        }
    }
}
