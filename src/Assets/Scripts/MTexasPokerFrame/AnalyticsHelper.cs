/*
 * Sends game events (app start, leaving the lobby, the account after login, shop purchases, item
 * use and charge orders) to the analytics plugin through one shared instance. Each public method
 * builds a string-keyed dictionary of values, or passes null, and hands it with a fixed event name
 * to track. track is the single place that calls Plugins.Analytics.Track. The instance is created
 * lazily on first access to Instance with double-checked locking on syncRoot, and the private
 * constructor keeps callers from making their own.
 */
using System;
using System.Collections.Generic;

namespace MTexasPokerFrame
{
    /// <summary>
    /// 统计：把游戏中的事件交给统计服务
    /// </summary>
    public class AnalyticsHelper
    {
        /// <summary>
        /// volatile makes a thread that reads instance outside the lock see a fully constructed
        /// object.
        /// </summary>
        private static volatile AnalyticsHelper instance;
        private static object syncRoot = new object();
        private AnalyticsHelper()
        {
        }

        public static AnalyticsHelper Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both passed the first check from each
                // creating an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new AnalyticsHelper();
                    }
                }
                return instance;
            }
        }

        private void track(string eventName, Dictionary<string, object> values)
        {
            // Every event goes through here, and values is null for events that carry no data.
            Plugins.Analytics.Track(eventName, values);
        }

        // 应用启动
        public void onStart()
        {
            track("start", null);
        }

        // 离开大厅
        public void onExit()
        {
            track("exit", null);
        }

        // 登录成功后设置统计账号
        public void setAccount(Player player)
        {
            // A null player sends no account event at all, rather than an event with empty values.
            if (player == null)
            {
                return;
            }
            // Dictionary.Add throws on a duplicate key, so each key must be added only once per
            // event.
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("playerId", player.getID());
            values.Add("name", player.getName());
            values.Add("nick", player.getNick());
            values.Add("level", player.getLevel());
            track("account", values);
        }

        // 商城购买道具
        public void onPurchase(long goodsId, string name, long count, long price)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("goodsId", goodsId);
            values.Add("name", name);
            values.Add("count", count);
            values.Add("price", price);
            track("purchase", values);
        }

        // 使用（兑换）道具
        public void onUse(long propertyId, string name, long count)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("propertyId", propertyId);
            values.Add("name", name);
            values.Add("count", count);
            track("use", values);
        }

        // 充值下单
        public void onChargeRequest(string orderId, MtPayItem payItem)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add("orderId", orderId);
            // With a null payItem the chargeRequest event is still sent, carrying only orderId.
            if (payItem != null)
            {
                values.Add("productId", payItem.ProductId);
                values.Add("price", payItem.Price);
                values.Add("points", payItem.Points);
                values.Add("type", payItem.Type);
            }
            track("chargeRequest", values);
        }
    }
}
