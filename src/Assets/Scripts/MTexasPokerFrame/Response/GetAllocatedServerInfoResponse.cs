/*
 * Exposes the host, port and error code returned after a server is allocated, each read directly
 * from the body.
 */
using LitJson;
namespace MTexasPokerFrame
{
	public class GetAllocatedServerInfoResponse : BaseResponse
	{
		public GetAllocatedServerInfoResponse ()
		{
		}

		public int getPort ()
		{
			return getBodyIntValue ("PORT");
		}

		public int getErrorCode ()
		{
			return getBodyIntValue ("ERROR_CODE");
		}

		public string getHost ()
		{
			return getBodyStringValue ("HOST");
		}
		
	}
}
