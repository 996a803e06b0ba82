/*
 * Runs an in-between transition scene. SwtichToScene stores the target in static fields and loads
 * the switch scene. That scene's Start shows the target's display name, waits waitTime seconds,
 * and then loads the target asynchronously. The fields are static so they survive the scene load
 * in between.
 */
using UnityEngine;
using System.Collections;

public class Scene_Switch : MonoBehaviour {

	// Use this for initialization
	void Start () {
        curTime = waitTime;
        bStarted = true;
		// Needs a UILabel on UI Root/switchName in the switch scene; if it is missing, Start
		// throws here.
		UnityEngine.GameObject.Find ("UI Root/switchName").GetComponent<UILabel> ().text = "前往" + GetSceneDisplayName();
        StartCoroutine(SwitchSceneAfter()); 
	}
    /// <summary>
    /// Set by SwtichToScene before the switch scene loads. When it is null or empty, SwitchScene
    /// falls back to the loading scene.
    /// </summary>
    public static string switchTo = null;
    public static float waitTime = 1.0f;
    public static float curTime;
    public static bool bStarted = true;

    AsyncOperation async = null;


    /// <summary>
    /// Any scene not listed here, including a null target, shows the lobby label.
    /// </summary>
    public static string GetSceneDisplayName()
    {
        if (switchTo == LanraVio.ScriptVariable.Scene_Lobby)
        {
            return "游戏大厅";
        }
        else if (switchTo == LanraVio.ScriptVariable.Scene_Login)
        {
            return "登录界面";
        }
        else if (switchTo == LanraVio.ScriptVariable.Scene_TableList)
        {
            return "牌桌列表";
        }
        else if (switchTo == LanraVio.ScriptVariable.Scene_ContestList)
        {
            return "竞技场列表";
        }
        else if (switchTo == LanraVio.ScriptVariable.Scene_Table)
        {
            return "游戏牌桌";
        }
        else if (switchTo == LanraVio.ScriptVariable.Scene_SlotMachine)
        {
            return "摇摇乐";
        } 
        else
        {
            return "游戏大厅";
        }
    }

    public static void SwtichToScene(string scName)
    {
        curTime = Scene_Switch.waitTime;
        switchTo = scName;
        bStarted = true;
        Application.LoadLevel(LanraVio.ScriptVariable.Scene_Switch);
    }

    // Update is called once per frame
    void Update()
    {
    }
    public IEnumerator SwitchSceneAfter()
    {
        yield return new WaitForSeconds(waitTime);
        StartCoroutine(SwitchScene());

    }
    /// <summary>
    /// An empty target loads Scene_Loading, so the transition never ends on the switch scene
    /// itself.
    /// </summary>
    public IEnumerator SwitchScene()
	{
		if(string.IsNullOrEmpty(switchTo))
		{
			switchTo = LanraVio.ScriptVariable.Scene_Loading;
		}
		async = Application.LoadLevelAsync(switchTo);
		yield return async;
	}
}
