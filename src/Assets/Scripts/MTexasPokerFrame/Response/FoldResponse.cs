/*
 * Reads a fold: the player id as a long, the IS_FREE_HOSTING flag as a boolean, and a zero wait
 * timeout.
 */
using UnityEngine;

namespace MTexasPokerFrame
{
    public class FoldResponse : BaseResponse
    {
        public FoldResponse() : base()
        {
        }

        public long getPlayerId()
        {
            return getBodyLongValue("PLAYER_ID");
        }

        public override int getWaitTimeout()
        {
            return 0;
        }

        public bool isFreeHosting()
        {
            return getBodyBoolValue("IS_FREE_HOSTING");
        }
    }
}
