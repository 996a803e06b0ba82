/*
 * Shows one guide panel at a time from Steps. It starts at the first panel when IS_CG is true and
 * jumps to the last panel otherwise. It leaves for the lobby or the club table scene with an
 * asynchronous load behind a loading overlay. setStep only changes which panel is active, while
 * nextStep keeps its own Index counter and calls setStep with it.
 */
using UnityEngine;
using System.Collections;
public class Scene_Guide : MonoBehaviour
{
    public GameObject[] Steps;  //步骤容器
    private int Index;          //步骤进度
    private AsyncOperation async;
    //用于判断第二次打开新手引导，默认为第一次
    public static bool IS_CG = true;
    /// <summary>
    /// Static, so a value set through setCG before this scene loads is what Start reads.
    /// </summary>
    public static void setCG(bool bCG)
    {
        IS_CG = bCG;
    }
    private void Start()
    {
        if (Steps == null)
        {
            return;
        }
        Index=0;
        if (IS_CG)
        {
            setStep(0);
        }
        else
        {
            setStep(Steps.Length-1);
        }
        
    }
    public void lastStep()
    {
        if (Steps == null)
        {
            return;
        }
        setStep(Steps.Length-1);
    }
    /// <summary>
    /// 步骤切换
    /// </summary>
    /// <param name="index"></param>
    public void setStep(int index)
    {
        if (Steps == null)
        {
            return;
        }
        // An index at or above Steps.Length changes nothing, and a negative index matches no
        // panel, so every panel is hidden.
        if (index < Steps.Length)
        {
            for (int i = 0; i < Steps.Length; i++)
            {
                Steps[i].SetActive(i == index);
            }
        }
    }
    /// <summary>
    /// 下一步
    /// </summary>
    public void nextStep()
    {
        if (Steps == null)
        {
            return;
        }
        // Stops at the last panel: with 4 steps, Index climbs to 1, 2 and 3 and then stays at 3.
        if (Index+1 < Steps.Length)
        {
            Index++;
            setStep(Index);
        }
        
    }
    /// <summary>
    /// 跳转游戏教学(进入大厅)
    /// </summary>
    public void gotoLobby()
    {
        CommonLoading.ShowCommonLoading(transform).setCloseTime(30f);
        StartCoroutine(SwitchSceneLobby());
    }
    /// <summary>
    /// 跳转游戏教学（进入亲友圈牌桌）
    /// </summary>
    public void gotoTable()
    {
        CommonLoading.ShowCommonLoading(transform).setCloseTime(30f);
        CommonGuide.StartGuideHelp = true;
        StartCoroutine(SwitchSceneTable());
    }
    /// <summary>
    /// 异步加载场景->亲友圈牌桌
    /// </summary>
    /// <returns></returns>
    public IEnumerator SwitchSceneTable()
    {
        async = Application.LoadLevelAsync(LanraVio.ScriptVariable.Scene_Table);
        yield return async;
    }
    /// <summary>
    /// 异步加载场景->大厅
    /// </summary>
    /// <returns></returns>
    IEnumerator SwitchSceneLobby()
    {
        async = Application.LoadLevelAsync(LanraVio.ScriptVariable.Scene_Lobby);
        yield return async;
    }
}
