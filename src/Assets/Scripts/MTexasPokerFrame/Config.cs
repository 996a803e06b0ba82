/*
 * Holds client-wide settings: the wait time for each player action, and a device type name taken
 * from Unity's Application.platform.
 */
using System;
using UnityEngine;

namespace MTexasPokerFrame
{
    public class Config
    {
        /// <summary>
        /// 玩家每次操作的等待时间（秒），进入牌桌时按牌桌的速度类型设置
        /// </summary>
        public static int PLAYER_WAIT_TIME = 15;

        /// <summary>
        /// 设备系统类型，登录时上报
        /// </summary>
        public static string DevicesName
        {
            get
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    return "android";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return "ios";
                }
                // Any platform other than Android or the iPhone player, including the editor,
                // reports "pc".
                return "pc";
            }
        }
    }
}
