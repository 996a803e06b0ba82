/*
 * Base for response listeners; every method is an empty virtual, so subclasses override only what
 * they use.
 */
namespace MTexasPokerFrame
{
public class ResponseHandler
{
    public virtual void HandleResponse(BaseResponse response)
    {
    }

    public virtual void HandleException(BaseResponse response, string classname)
    {
    }

    public virtual void HandleReconnect(int i)
    {
    }

    public virtual void HandleDisconnected()
    {
    }
}
}
