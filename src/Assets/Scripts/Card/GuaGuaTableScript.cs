/*
 * The table's scratch card button keeps its own static slot, so RefreshAward on this class
 * refreshes it apart from the lobby one.
 */
using UnityEngine;

/// <summary>
/// 牌桌上的刮刮卡按钮：与大厅的按钮相同，单独刷新
/// </summary>
public class GuaGuaTableScript : GuaGuaScript
{
    private static GuaGuaTableScript tableInstance = null;

    /// <summary>
    /// Replaces the base Awake, so a table button never fills the lobby slot.
    /// </summary>
    void Awake()
    {
        tableInstance = this;
    }

    void OnDestroy()
    {
        if (tableInstance == this)
        {
            tableInstance = null;
        }
    }

    public static new void RefreshAward()
    {
        if (tableInstance != null)
        {
            tableInstance.RequestCount();
        }
    }
}
