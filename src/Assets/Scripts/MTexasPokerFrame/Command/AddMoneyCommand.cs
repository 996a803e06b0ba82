/*
 * Builds command 329 with status and type 1, carrying the given table ID and the current player's
 * ID.
 */
namespace MTexasPokerFrame
{
    /// <summary>
    /// 添加筹码
    /// </summary>
    public class AddMoneyCommand : BaseCommand
    {
        public AddMoneyCommand(long tableId)
        {
            CmdID = 329;
            CmdStatus = 1;
            CmdType = 1;

            addCommandBody("TABLE_ID", tableId);
            addPlayerID();
        }
    }
}
