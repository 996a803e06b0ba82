/*
 * Animates one vertical slot-machine reel of five recycled cube sprites and stops it on a given
 * result. FixedUpdate runs a timed state machine: Wait, Begin, Accelerate, then Uniform or
 * straight to Discontinue, then EndJump. Its speed comes from GetCurSpeed, and DoReel moves the
 * cubes. DoReel wraps the bottom cube to the top, and FakeCube gives it a random face or, once
 * HeadResult is set, a face from result. When the first result cube reaches the bottom slot, the
 * reel snaps into place, makes a short jump, and reports to the Slot_Machine on the UI camera.
 */
using UnityEngine;
using LanraVio;
using MTexasPokerFrame;


public class Slot_Panel : MonoBehaviour {

    // count of cubes in one panel
    public const int cubesCount = 5;

    // current cube sprite
    private GameObject[] curCubes = new GameObject[cubesCount];

    // loaded cube prefab
    [HideInInspector]
    public GameObject slot_cube_prefab = null;

    // slot machine panel setting
    public GameObject slot_cube_show_prefab;

    // max count of cube in atlas
    public int cubeTypes = 13;

    // height for cube
    public float oneCubeHeight = 128f;

    // view height for panel
    public float panelViewHeight = 520f;

    // height offset of the cubes while step EndJump
    public float deltaHeightJump = 0.5f;

    // cube sprite index from head to tail
    private int head;
    /// <summary>
    /// head is the index of the lowest cube and tail of the highest; both advance together modulo
    /// cubesCount as cubes are recycled.
    /// </summary>
    private int tail;

    // cube atlas
    public string cubeAtlasName = ScriptVariable.Atlas_Slot_Machine;
    private UIAtlas cubeAtlas;

    // result of this panel
    public System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>(4);

    // width scale for each cube
    private float scaleW;


    // cur speed for reel logic use
    public float curSpeed = 20f;


    // cur time for step logic use
    public float curTime = 0f;
    // cur step for reel logic use
    public ReelStep curStep = ReelStep.None;
    public enum ReelStep
    {
        None = 0x00000000,
        Wait = 0x00000001,
        Begin = 0x00000002,
        Accelerate = 0x00000004,
        Uniform = 0x00000008,
        Discontinue = 0x00000010,
        EndJump = 0x00000020,
        End = 0x00000080,
    }

    // if true, this panel will check to accelerate to discontinue
    public bool Accelerate_To_Discontinue = false;

    // time in step Discontinue until the result is shown
    public float Discontinue_Time_To_Jump;

    // if true, the next cubes show the result
    public bool HeadResult = false;

    // time to wait to step Begin , useful while cur step is None
    public float WaitStep_Time_Duration = 0.5f;

    // time to step Wait, Begin
    public float BeginStep_Speed_First = -80f;
    /// <summary>
    /// Begin starts at BeginStep_Speed_First and reaches zero after this many seconds. A negative
    /// speed moves the cubes upward, because DoReel subtracts speed times delta time from y.
    /// </summary>
    public float BeginStep_Time_ZeroSpeed = 0.3f;

    // time to step Accelerate
    public float Accelerate_Speed_Max = 1000f;
    public float Accelerate_Time_MaxSpeed = 1.5f;

    // control speed while step Accelerate to other step
    // default Discontinue step
    public float Accelerate_Speed_Min_Discontinue = 500f;

    // time to step Uniform
    public float Uniform_Speed_Max = 1000f;
    public float Uniform_Time_Duration = 1.5f;

    // cube index of the first result cube
    public int HeadResultIndex = -1;

    // time to step EndJump
    public float EndJump_Time_Jump = 0.05f;
    public float EndJump_Time_Duration = 0.1f;


    public bool isFirePlay = false;

    /// <summary>
    /// Gives the slot position for a cube index counted from the bottom of the view. With the
    /// default 520 view and 128 cube heights, index 0 is at y -196 and index 4 at 316, above the
    /// top edge at 260.
    /// </summary>
    private Vector3 GetDefaultPosition(int index)
    {
        return new Vector3(0, -panelViewHeight / 2 + oneCubeHeight / 2 + oneCubeHeight * index);
    }

    void Start () {

        scaleW = GameObject.Find("UI Root/Content").transform.localScale.x;
        slot_cube_prefab = Resources.Load("prefabs/slot_cube1") as GameObject;
        cubeAtlas = UIUtils.GetAtlasByName(cubeAtlasName);
        // The five cubes start in their slots with random faces, matching head 0 at the bottom and
        // tail 4 at the top.
        for (int i = 0; i < curCubes.Length; i++)
        {
            curCubes[i] = NGUITools.AddChild(this.gameObject,slot_cube_prefab);
            curCubes[i].transform.localPosition = GetDefaultPosition(i);
            FakeCube(i);
        }
        head = 0;
        tail = cubesCount - 1;

        // Accelerate never exceeds Accelerate_Speed_Max, so this clamp keeps the early switch to
        // Discontinue reachable.
        if (Accelerate_Speed_Min_Discontinue > Accelerate_Speed_Max)
        {
            Accelerate_Speed_Min_Discontinue = Accelerate_Speed_Max;
        }

        // Only entries already in result are reset to 1. FakeCube later reads indices 0 to 3, so
        // those must be present before any result cube is drawn.
        for (int i = 0; i < result.Count; i++)
        {
            result[i] = 1;
        }
	}

    void FixedUpdate()
    {
        bool mModify = false;
        switch (curStep)
        {
            case ReelStep.None:
                break;
            case ReelStep.Wait:
                // In Wait the time is added even on the frame that switches to Begin, so Begin
                // starts with one frame already counted.
                if (curTime >= WaitStep_Time_Duration)
                {
                    curStep = ReelStep.Begin;
                    curTime = 0f;
                }
                curTime += Time.deltaTime;
                break;
            case ReelStep.Begin:
                if (curTime >= BeginStep_Time_ZeroSpeed)
                {
                    curStep = ReelStep.Accelerate;
                    curTime = 0f;
                }
                else
                {
                    curSpeed = GetCurSpeed();
                    mModify = true;
                    curTime += Time.deltaTime;
                }
                break;
            case ReelStep.Accelerate:
                // When Accelerate ends by time, it goes to Discontinue if the flag is still set
                // and to Uniform otherwise. Either way into Discontinue clears the flag, so it
                // acts once per spin.
                if (curTime >= Accelerate_Time_MaxSpeed)
                {
                    if (Accelerate_To_Discontinue)
                    {
                        Accelerate_To_Discontinue = false;
                        curStep = ReelStep.Discontinue;
                        curTime = 0f;
                    }
                    else
                    {
                        curStep = ReelStep.Uniform;
                        curTime = 0f;
                    }
                }
                else
                {
                    curSpeed = GetCurSpeed();
                    mModify = true;
                    curTime += Time.deltaTime;

                    // With the defaults the speed rises by 1000 / 1.5 ≈ 667 per second. The 500
                    // threshold is reached about 0.75 s in, and Discontinue then keeps that speed.
                    if (Accelerate_To_Discontinue && curSpeed >= Accelerate_Speed_Min_Discontinue)
                    {
                        Accelerate_To_Discontinue = false;
                        curStep = ReelStep.Discontinue;
                        curTime = 0f;
                    }
                }
                break;
            case ReelStep.Uniform:
                if (curTime >= Uniform_Time_Duration)
                {
                    curStep = ReelStep.Discontinue;
                    curTime = 0f;
                }
                else
                {
                    curSpeed = GetCurSpeed();
                    mModify = true;
                    curTime += Time.deltaTime;
                }
                break;
            case ReelStep.Discontinue:
                // After Discontinue_Time_To_Jump the reel keeps its speed, but HeadResult makes
                // the next recycled cube the first result cube. DoReel, not a timer, ends this
                // step.
                if (curTime >= Discontinue_Time_To_Jump)
                {
                    HeadResult = true;
                }

                curSpeed = GetCurSpeed();
                mModify = true;
                curTime += Time.deltaTime;
                break;
            case ReelStep.EndJump:
                if (curTime >= EndJump_Time_Duration)
                {
                    // For the final snap, the cube at HeadResultIndex goes to the bottom slot and
                    // the others follow in index order, which makes it the new head.
                    for (int i = 0; i < cubesCount; i++)
                    {
                        curCubes[(HeadResultIndex + i) % cubesCount].transform.localPosition = GetDefaultPosition(i);
                    }
                    curStep = ReelStep.None;
                    curTime = 0f;

                    this.head = HeadResultIndex;
                    this.tail = (cubesCount - 1 + HeadResultIndex) % cubesCount;
                    this.HeadResult = false;
                    this.HeadResultIndex = -1;

                    // Completion is reported after the state is reset, so the reel can be started
                    // again from None; nothing is reported if the camera has no Slot_Machine.
                    Slot_Machine temp = UICamera.mainCamera.GetComponent<Slot_Machine>();
                    if (temp != null)
                    {
                        temp.UpdateSlotDone(this);
                    }
                }
                else
                {
                    // Between EndJump_Time_Jump and EndJump_Time_Duration the cubes sit
                    // deltaHeightJump above their slots. GetCurSpeed returns 0 here and mModify
                    // stays false, so DoReel does not run.
                    if (curTime >= EndJump_Time_Jump)
                    {
                        for (int i = 0; i < cubesCount; i++)
                        {
                            Vector3 originPos = GetDefaultPosition(i);
                            curCubes[(HeadResultIndex + i) % cubesCount].transform.localPosition = new Vector3(originPos.x, originPos.y + deltaHeightJump, originPos.z);
                        }
                    }
                    curSpeed = GetCurSpeed();
                    mModify = false;
                    curTime += Time.deltaTime;
                }
                break;
        }
        if (mModify)
        {
            DoReel();
        }
    }

    private void FakeCube(int index)
    {
        UISprite sprite = curCubes[index].GetComponent<UISprite>();
        sprite.atlas = cubeAtlas;
        
        
        // Gives a random face 1..cubeTypes for a non-negative random value, zero-padded to a
        // sprite name such as "007".
        if (!HeadResult)
        {
            int temp = Util.getRandomInt() % cubeTypes + 1;
            sprite.spriteName = temp.ToString().PadLeft(3, '0');
        }
        else
        {
            // The first cube recycled after HeadResult is set becomes the result head, and each
            // cube's offset from it picks its entry in result.
            if (HeadResultIndex == -1)
            {
                HeadResultIndex = index;
            }
            // Offsets run 0..4, and offset 4 reuses entry 0, so only result[0..3] are read.
            // Example: HeadResultIndex 2 and index 1 give (1 - 2 + 5) % 5 = 4, which becomes 0.
            int resultIndex = (index - HeadResultIndex + cubesCount) % cubesCount;
            if (resultIndex == 4)
                resultIndex = 0;

            Debug.Log("Panel" + this.ToString() + "index" + index.ToString() + "HeadResultIndex" + HeadResultIndex.ToString() + "resultIndex " + resultIndex.ToString());

            int result = this.result[resultIndex];
            sprite.spriteName = result.ToString().PadLeft(3, '0');
        }
    }

    public void DoReel()
    {
        bool highHead = HeadResult == true && HeadResultIndex != -1;

        // A cube is recycled only once it is fully below the view, at or under -view/2 - cube/2
        // (-324 with the defaults). It is placed one cube height above the current tail, so
        // spacing stays even.
        if (curCubes[head].transform.localPosition.y <= -panelViewHeight / 2 - oneCubeHeight / 2)
        {
            Vector3 originPos = curCubes[tail].transform.localPosition;
            originPos.y += oneCubeHeight;
            curCubes[head].transform.localPosition = originPos;
            FakeCube(head);
            head = (head + 1) % cubesCount;
            tail = (tail + 1) % cubesCount;
        }
        for (int i = 0; i < cubesCount; i++)
        {
            Vector3 temp = curCubes[i].transform.localPosition;
            // When called from FixedUpdate, Time.deltaTime is the fixed step, so at 1000 speed a
            // 0.02 s step moves each cube 20 units down.
            temp.y -= Time.deltaTime * curSpeed;
            curCubes[i].transform.localPosition = temp;
        }

        // highHead is read before the move, so the call in which FakeCube assigns HeadResultIndex
        // does not yet check for the stop.
        if (highHead)
        {
            // The stop triggers once the result head is at or below the bottom slot (-196 with the
            // defaults). Any overshoot from this move is removed by snapping every cube to its
            // slot.
            if (curCubes[HeadResultIndex].transform.localPosition.y <= -panelViewHeight / 2 + oneCubeHeight / 2)
            {
                for (int i = 0; i < cubesCount; i++)
                {
                    curCubes[(HeadResultIndex + i) % cubesCount].transform.localPosition = GetDefaultPosition(i);
                }
                curStep = ReelStep.EndJump;
                curTime = 0f;
            }
        }
    }

    /// <summary>
    /// Speed is linear in curTime: a start value plus a rate times elapsed time. Begin goes from
    /// -80 to 0 over 0.3 s (rate ≈ 267), and Accelerate goes from 0 to 1000 over 1.5 s. Uniform
    /// holds 1000, Discontinue returns the current speed, and the other steps give 0.
    /// </summary>
    public float GetCurSpeed()
    {
        float speed = 0f;
        float speed_change = 0f;
        switch (curStep)
        {
            case ReelStep.Begin:
                speed = BeginStep_Speed_First;
                speed_change = -BeginStep_Speed_First / BeginStep_Time_ZeroSpeed;
                break;
            case ReelStep.Accelerate:
                speed_change = Accelerate_Speed_Max / Accelerate_Time_MaxSpeed;
                speed = 0;
                break;
            case ReelStep.Uniform:
                speed_change = 0;
                speed = Uniform_Speed_Max;
                break;
            case ReelStep.Discontinue:
                speed_change = 0;
                speed = curSpeed;
                break;
            case ReelStep.EndJump:
                break;
            case ReelStep.End:
                break;
        }
        return speed_change * curTime + speed;
    }

    private void DeleteCheck()
    {
        // Destroys every child sprite object named "slot_show(Clone)" under this reel.
        UISprite[] temp = this.gameObject.GetComponentsInChildren<UISprite>();
        foreach (UISprite ss in temp)
        {
            if (ss.transform.name == "slot_show(Clone)")
            {
                GameObject.Destroy(ss.gameObject);
            }
        }
    }
}
