/*
 * Plain data holder for one prize: public id, image url and name fields, with no behavior.
 */
using System;

namespace MTexasPokerUI
{
    /// <summary>
    /// 刮刮卡奖池中的奖品
    /// </summary>
    public class AwardItem
    {
        public int id;
        public string url;
        public string name;
    }
}
