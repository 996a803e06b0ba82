/*
 * ConnectionInfo is an immutable host and port pair. ConnectionInfoStatus is a mutable snapshot
 * that adds a connection status, and its GetConnectionInfo rebuilds a ConnectionInfo that can be
 * matched with IsEqualTo.
 */
namespace MTexasPokerFrame
{
	/// <summary>
	/// 连接的服务器地址
	/// </summary>
	public class ConnectionInfo
	{
		public ConnectionInfo(string hostName, short hostPort)
		{
			HostName = hostName;
			HostPort = hostPort;
		}

		public string HostName { get; private set; }

		public short HostPort { get; private set; }

		public bool IsEqualTo(ConnectionInfo other)
		{
			// Host names are compared with string ==, which is ordinal and case-sensitive. A null
			// argument gives false.
			return other != null && other.HostName == HostName && other.HostPort == HostPort;
		}
	}

	/// <summary>
	/// 连接的服务器地址和连接状态
	/// </summary>
	public class ConnectionInfoStatus
	{
		/// <summary>
		/// CONNECTED is the first member and therefore value 0. A new ConnectionInfoStatus reports
		/// CONNECTED until ConnectionStatus is assigned.
		/// </summary>
		public enum CONNECTION_STATUS
		{
			CONNECTION_STATUS_CONNECTED,
			CONNECTION_STATUS_RECONNECTING,
			CONNECTION_STATUS_DISCONNECTED
		}

		public string HostName { get; set; }

		public short HostPort { get; set; }

		public CONNECTION_STATUS ConnectionStatus { get; set; }

		public ConnectionInfo GetConnectionInfo()
		{
			return new ConnectionInfo(HostName, HostPort);
		}
	}
}
