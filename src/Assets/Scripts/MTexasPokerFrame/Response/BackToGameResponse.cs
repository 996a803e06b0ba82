/*
 * Marks a return-to-game reply and adds no fields of its own to BaseResponse.
 */
namespace MTexasPokerFrame
{
    public class BackToGameResponse : BaseResponse
    {
        public BackToGameResponse() :
            base()
        {
        }
    }
}
