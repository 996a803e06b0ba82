/*
 * Carries a connection status built on the client. Host name and port are copied from a
 * ConnectionInfo, and the status is set afterwards through SetStatus. It reports a fixed command
 * ID and always succeeds, without reading any body.
 */
namespace MTexasPokerFrame
{
	/// <summary>
	/// 连接服务器状态响应消息
	/// </summary>
	public class InnerConnectionStatusResponse : BaseResponse
	{
		public ConnectionInfoStatus connInfoStatus;
		
		
		public InnerConnectionStatusResponse(ConnectionInfo info)
		{
			connInfoStatus = new ConnectionInfoStatus();
			connInfoStatus.HostName=info.HostName;
			connInfoStatus.HostPort=info.HostPort;
		}

		public void SetStatus(ConnectionInfoStatus.CONNECTION_STATUS status)
		{
			connInfoStatus.ConnectionStatus=status;
		}

		
		#region implemented abstract members of BaseResponse
		
		public override int GetCommandID ()
		{
			return 99909;
		}
		
		public override bool IsCommandSuccess ()
		{
			return true;
		}
	
		#endregion

	}
}
