/*
 * Wraps the temporary-away notification and adds nothing beyond what BaseResponse provides.
 */
namespace MTexasPokerFrame
{
    public class TempAwayResponse : BaseResponse
    {
        /*
         * {"REQ_PROTOCOL":5064,"R":0,"EVENT":"tempAway","BODY":33700}
         */
        public TempAwayResponse()
            : base()
        {
        }
    }
}
