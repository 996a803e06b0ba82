/*
 * Keeps one TCP connection to a game server. It connects with a timeout and starts a background
 * reader thread for each socket, and that thread hands every received text line to
 * ResponseDelegate. When a reader ends or a send fails, Reconnect drops the socket and retries on
 * another background thread, reporting each status change as an InnerConnectionStatusResponse in
 * ResponseDelegate's queue. sendLock guards the swap of client and stream against Send and
 * Disconnect. The closed flag is only ever set, never cleared, so after Disconnect every connect
 * and retry path refuses to install a socket.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
namespace MTexasPokerFrame
{
	/// <summary>
	/// 与游戏服务器的Socket连接: 一行一个JSON消息, 以\r\n结束
	/// 读线程把收到的每一行交给ResponseDelegate, 连接状态的变化以InnerConnectionStatusResponse放入队列
	/// </summary>
	public class Connection
	{
		private const int CONNECT_TIMEOUT = 5000;
		/// <summary>
		/// Reconnect makes up to RECONNECT_TIMES attempts, sleeping RECONNECT_WAIT ms before each.
		/// Each attempt may also wait up to CONNECT_TIMEOUT, so giving up takes between about 20 s
		/// and 10 × (2 s + 5 s) = 70 s.
		/// </summary>
		private const int RECONNECT_TIMES = 10;
		private const int RECONNECT_WAIT = 2000;

		private readonly ConnectionInfo info;
		private readonly object sendLock = new object();
		private TcpClient client;
		private Stream stream;
		/// <summary>
		/// The flags are volatile because the reader and reconnect threads read them without taking
		/// sendLock.
		/// </summary>
		private volatile bool closed;
		private volatile ConnectionInfoStatus.CONNECTION_STATUS status = ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_DISCONNECTED;

		public Connection(string host, short port)
		{
			info = new ConnectionInfo(host, port);
		}

		/// <summary>
		/// 同步连接(有超时), 成功后启动读线程
		/// </summary>
		public bool Connect()
		{
			// Connect sets the status field directly and queues no status response, unlike a
			// successful reconnect.
			if (!Open())
			{
				return false;
			}
			status = ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_CONNECTED;
			return true;
		}

		private bool Open()
		{
			TcpClient c = new TcpClient();
			try
			{
				// Wait returns false on timeout, and the socket is then closed to abandon the
				// pending attempt. Connect errors arrive wrapped in an AggregateException, which
				// is why the log uses GetBaseException.
				if (!c.ConnectAsync(info.HostName, info.HostPort).Wait(CONNECT_TIMEOUT))
				{
					c.Close();
					return false;
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("Connection " + info.HostName + ":" + info.HostPort + " " + e.GetBaseException().Message);
				c.Close();
				return false;
			}
			lock (sendLock)
			{
				// This check under the lock stops a connect that finishes after Disconnect from
				// installing its socket. Open then returns false, so Connect after Disconnect
				// always fails.
				if (closed)
				{
					c.Close();
					return false;
				}
				client = c;
				stream = c.GetStream();
			}
			// Each successful Open starts its own reader and passes it the TcpClient it was opened
			// for, which later lets that reader know whether it is still current.
			Thread reader = new Thread(Read);
			reader.IsBackground = true;
			reader.Start(c);
			return true;
		}

		private void Read(object state)
		{
			TcpClient c = (TcpClient)state;
			try
			{
				StreamReader reader = new StreamReader(c.GetStream(), new UTF8Encoding(false));
				string line;
				// ReadLine strips the line terminator and returns null when the server closes the
				// socket. An exception, such as the socket being closed locally, also ends the
				// loop silently.
				while ((line = reader.ReadLine()) != null)
				{
					ResponseDelegate.Instance.ResponseQueue_Add(line);
				}
			}
			catch (Exception)
			{
			}
			// Only the reader of the socket that is still current triggers a reconnect. A reader
			// whose client was replaced, or closed by Disconnect, just exits.
			if (!closed && client == c)
			{
				Reconnect();
			}
		}

		/// <summary>
		/// 连接断开后重新连接, 期间状态为RECONNECTING
		/// </summary>
		private void Reconnect()
		{
			lock (sendLock)
			{
				// Both a finished reader and a failed Send can call this. The status is set to
				// RECONNECTING inside the lock, so the second caller sees it and returns, and only
				// one retry thread runs.
				if (closed || status == ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_RECONNECTING)
				{
					return;
				}
				if (client != null)
				{
					client.Close();
				}
				client = null;
				stream = null;
				status = ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_RECONNECTING;
			}
			SetStatus(ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_RECONNECTING);
			new Thread(() => {
				// A successful Open installs a new socket, starts its reader and reports
				// CONNECTED. After all attempts fail, DISCONNECTED is reported unless Disconnect
				// already ran.
				for (int i = 0; i < RECONNECT_TIMES && !closed; i++)
				{
					Thread.Sleep(RECONNECT_WAIT);
					if (!closed && Open())
					{
						SetStatus(ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_CONNECTED);
						return;
					}
				}
				if (!closed)
				{
					SetStatus(ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_DISCONNECTED);
				}
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// This runs on background threads. Consumers learn of the change only through the queued
		/// response, not through a callback.
		/// </summary>
		private void SetStatus(ConnectionInfoStatus.CONNECTION_STATUS newStatus)
		{
			status = newStatus;
			InnerConnectionStatusResponse response = new InnerConnectionStatusResponse(info);
			response.SetStatus(newStatus);
			ResponseDelegate.Instance.ResponseQ.Enqueue(response);
		}

		public void Send(string data)
		{
			Send(data, false);
		}

		/// <summary>
		/// 发送数据; onlyIfConnected为true时, 连接断开则不发送也不重连
		/// </summary>
		public void Send(string data, bool onlyIfConnected)
		{
			// Data is written unchanged, so the caller supplies the \r\n that ends each message.
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			lock (sendLock)
			{
				// stream is null before connecting, after Disconnect and during a reconnect. In
				// all these cases, and when a write throws, the data is dropped.
				if (stream != null)
				{
					try
					{
						stream.Write(bytes, 0, bytes.Length);
						stream.Flush();
						return;
					}
					catch (Exception)
					{
					}
				}
			}
			// After a dropped send this asks for a reconnect. Reconnect itself returns at once if
			// the connection is closed or already reconnecting.
			if (!onlyIfConnected)
			{
				Reconnect();
			}
		}

		/// <summary>
		/// 断开连接, 可以多次调用
		/// </summary>
		public void Disconnect()
		{
			// Closing under the lock makes a concurrent Send or Open see closed=true. Closing the
			// socket ends the reader, which then skips reconnecting because closed is set. No
			// status response is queued here.
			lock (sendLock)
			{
				closed = true;
				if (client != null)
				{
					client.Close();
				}
				client = null;
				stream = null;
			}
			status = ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_DISCONNECTED;
		}

		public ConnectionInfoStatus GetConnectionInfoStatus()
		{
			// Returns a new snapshot each call; later status changes do not update it.
			ConnectionInfoStatus s = new ConnectionInfoStatus();
			s.HostName = info.HostName;
			s.HostPort = info.HostPort;
			s.ConnectionStatus = status;
			return s;
		}
	}
}
