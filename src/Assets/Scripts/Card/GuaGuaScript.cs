/*
 * Shows how many scratch cards the player holds and opens the scratch card screen on click. Start
 * draws the count already held by GGLPresenter. The static RefreshAward asks the server through
 * the live instance, hands the reply to WWWHelper.ParseGetGGK_Count, then redraws.
 */
using UnityEngine;
using MTexasPokerUI;
using MTexasPokerFrame;

/// <summary>
/// 大厅的刮刮卡按钮：显示持有的刮刮卡数量，点击打开刮刮卡
/// </summary>
public class GuaGuaScript : MonoBehaviour
{
    /// <summary>
    /// Only the last button to wake is kept, so RefreshAward reaches just that one.
    /// </summary>
    private static GuaGuaScript instance = null;

    public UILabel countLabel;  //持有的刮刮卡数量

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateCount();
    }

    void OnDestroy()
    {
        // Cleared only while still this object, so destroying an older button doesn't drop a newer
        // one.
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// 向服务器请求持有的刮刮卡数量并刷新显示
    /// </summary>
    public static void RefreshAward()
    {
        if (instance != null)
        {
            instance.RequestCount();
        }
    }

    public void RequestCount()
    {
        StartCoroutine(WWWHelper.getGGK_Count(delegate(string error, string result)
        {
            if (error == null)
            {
                WWWHelper.ParseGetGGK_Count(result);
            }
            // Redrawn even when the request fails, showing the count GGLPresenter already holds.
            UpdateCount();
        }));
    }

    public void UpdateCount()
    {
        if (countLabel != null)
        {
            countLabel.text = GGLPresenter.Instance.AwardOwnedCount.ToString();
        }
    }

    /// <summary>
    /// 点击按钮打开刮刮卡
    /// </summary>
    public void OnClick()
    {
        Lobby_ScratchTickes.CreateLobby_ScratchTickes(GameObject.Find("UI Root").transform);
    }
}
