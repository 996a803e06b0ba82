/*
 * Data holder for one event in a list: its id, url and title plus an EventDetailItem with further
 * details. It has properties only and no logic.
 */
using System;

namespace MTexasPokerUI
{
    /// <summary>
    /// 活动列表中的一项活动
    /// </summary>
    public class EventItem
    {
        public int eid { get; set; }
        public string url { get; set; }
        public string title { get; set; }
        public EventDetailItem EventDetail { get; set; }
    }
}
