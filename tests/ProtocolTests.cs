/*
 * Unit tests of the socket protocol layer. Commands are turned into one JSON text line,
 * ResponseFactory picks the response class by CMD_ID and fills it, the BaseResponse helpers read
 * body values with defaults, and Connection carries lines over a real loopback TCP socket. The
 * Connection test shares ResponseDelegate.Instance.ResponseQ with the rest of the program, so it
 * clears that queue first and then polls it through WaitForResponse. The assembly attribute turns
 * off parallel test runs, so no two tests in this assembly touch the shared singletons at the same
 * time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using MTexasPokerFrame;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The socket protocol core: commands, the response factory, the response helpers and Connection.
    public class ProtocolTests
    {
        [Fact]
        public void CommandDataIsOneEnvelopeLineWithItsBody()
        {
            // The envelope must end in CRLF and hold no other line break, because the receiving
            // side reads it as exactly one line.
            string data = new LoginCommand("a@b.cn", "secret").Data();
            Assert.EndsWith("\r\n", data);
            Assert.DoesNotContain("\n", data.Substring(0, data.Length - 2));
            JsonData json = JsonMapper.ToObject(data);
            Assert.Equal(1, (int)json["CMD_ID"]);
            Assert.Equal(1, (int)json["CMD_STATUS"]);
            Assert.Equal("a@b.cn", (string)json["BODY"]["USERNAME"]);
            // FROM is built by the login command itself and holds two elements, although only a
            // user name and a password are passed in.
            Assert.Equal(2, json["BODY"]["FROM"].Count);
            // Building the same command a second time gives the same text, so nothing in Data
            // varies from call to call.
            Assert.Equal(data, new LoginCommand("a@b.cn", "secret").Data());
        }

        [Fact]
        public void CommandBodyKeysAreOverwritten()
        {
            // The GAME_TYPE in the body follows the category passed to the constructor.
            JsonData body = JsonMapper.ToObject(new FastFindTableCommand(FastFindType.Table, GameCategory.Omaha).Data())["BODY"];
            Assert.Equal((int)GameCategory.Omaha, (int)body["GAME_TYPE"]);
            GetContestPrizeInfoCommand prize = new GetContestPrizeInfoCommand(9);
            prize.setFrom(1);
            // The second setFrom replaces the first value under the same key, so the body holds 2
            // rather than a list or the first value.
            prize.setFrom(2);
            Assert.Equal(2, (int)JsonMapper.ToObject(prize.Data())["BODY"]["FROM"]);
        }

        [Fact]
        public void FactoryMakesTheClassOfTheCommandIdAndFillsIt()
        {
            // CMD_ID 1 maps to LoginResponse, and its getters read USERNICK and PLAYER_ID from
            // BODY; CMD_TYPE and CID are not checked here.
            BaseResponse login = ResponseFactory.GetResponse("{\"CMD_ID\":1,\"CMD_TYPE\":1,\"CMD_STATUS\":1,\"BODY\":{\"USERNICK\":\"小明\",\"PLAYER_ID\":42,\"CID\":\"c1\"}}");
            LoginResponse lr = Assert.IsType<LoginResponse>(login);
            Assert.True(lr.IsCommandSuccess());
            Assert.Equal("小明", lr.getUserNick());
            Assert.Equal(42, lr.getPlayerID());

            // CMD_ID 304 fills the nested table object: PORT 9001 becomes Port, and GAME_CAPACITY
            // 6 becomes GameCapacity.Six.
            BaseResponse join = ResponseFactory.GetResponse("{\"CMD_ID\":304,\"CMD_STATUS\":1,\"BODY\":{\"IP\":\"127.0.0.1\",\"PORT\":9001,\"TABLE_ID\":5,\"GAME_CAPACITY\":6}}");
            JoinArenaResponse jr = Assert.IsType<JoinArenaResponse>(join);
            Assert.Equal(9001, jr.table.Port);
            Assert.Equal(GameCapacity.Six, jr.table.Capacity);

            // An empty BODY object still yields the class mapped to the ID.
            Assert.IsType<JoinContestPrerequisiteResponse>(ResponseFactory.GetResponse("{\"CMD_ID\":42,\"CMD_STATUS\":1,\"BODY\":{}}"));
            // CMD_STATUS 2 makes IsCommandSuccess false, while the raw status stays readable
            // through getCommandStatus.
            BaseResponse failed = ResponseFactory.GetResponse("{\"CMD_ID\":4,\"CMD_STATUS\":2,\"BODY\":{}}");
            Assert.False(failed.IsCommandSuccess());
            Assert.Equal(2, failed.getCommandStatus());
        }

        [Fact]
        public void PlayersInATableCarryTheirThumbnailUrl()
        {
            // One PLAYER_LIST entry becomes one Player; CHIP_COUNT is what getMoney returns.
            GetPlayersInTableResponse r = (GetPlayersInTableResponse)ResponseFactory.GetResponse("{\"CMD_ID\":32,\"CMD_STATUS\":1,\"BODY\":{\"TABLE_ID\":7,\"PLAYER_LIST\":[" +
                "{\"PLAYER_ID\":5,\"USERNICK\":\"n\",\"USER_THUMBNAIL\":2,\"USER_THUMBNAIL_URL\":\"http://thumbs.example/5.png\",\"USER_THUMBNAIL_CODE\":1,\"CHIP_COUNT\":3000,\"SEAT_NO\":2}]}}");
            Player p = Assert.Single(r.getPlayerList());
            Assert.Equal("http://thumbs.example/5.png", p.getThumbnailURL());
            Assert.Equal(3000, p.getMoney());
        }

        [Fact]
        public void FactoryDropsBrokenLinesAndMarksUnknownIds()
        {
            // Text that is not valid JSON gives null rather than an exception.
            Assert.Null(ResponseFactory.GetResponse("{not json"));
            // An ID with no mapped class gives InvalidResponse, which keeps the CMD_ID; here there
            // is also no BODY at all.
            BaseResponse reset = ResponseFactory.GetResponse("{\"CMD_ID\":33,\"CMD_STATUS\":1}");
            Assert.IsType<InvalidResponse>(reset);
            Assert.Equal(33, reset.GetCommandID());
            // decode trims a line made only of whitespace and CRLF down to the empty string.
            Assert.Equal(string.Empty, BaseResponse.decode(" \r\n"));
        }

        [Fact]
        public void ResponseHelpersGiveDefaultsForMissingKeysAndOddBodies()
        {
            // BODY is a number, not an object, so every typed getter falls back: 0, empty string,
            // null, false.
            BaseResponse r = ResponseFactory.GetResponse("{\"CMD_ID\":83,\"CMD_STATUS\":1,\"BODY\":33700}");
            Assert.Equal(0, r.getBodyIntValue("SEAT_NO"));
            Assert.Equal(string.Empty, r.getBodyStringValue("USERNICK"));
            Assert.Null(r.getBodyDataValue("CARDS"));
            Assert.False(r.getBodyBoolValue("IS_ALL_IN"));
            BaseResponse s = ResponseFactory.GetResponse("{\"CMD_ID\":20,\"CMD_STATUS\":1,\"BODY\":{\"N\":\"12\",\"T\":1}}");
            // The string "12" is parsed to the int 12, and the number 1 reads as true.
            Assert.Equal(12, s.getBodyIntValue("N"));
            Assert.True(s.getBodyBoolValue("T"));
            // With null data in place of the body, getLongValue returns 0 rather than throwing.
            Assert.Equal(0L, s.getLongValue(null, "N"));
            Assert.False(JsonUtil.hasKey(s.Body, "MISSING"));
            Assert.True(JsonUtil.hasKey(s.Body, "N"));
        }

        [Fact]
        public void ConnectionSendsLinesAndQueuesWhatItReceives()
        {
            // the client casts ports to short, so the listener takes one below 32768
            short port = (short)new Random().Next(20000, 30000);
            // The listener must be started before Connect, or the connection attempt is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            // Clear leftovers from earlier tests so that the first item dequeued belongs to this
            // test.
            ResponseDelegate.Instance.ResponseQ.Clear();
            Connection connection = new Connection("127.0.0.1", port);
            Assert.True(connection.Connect());
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                StreamReader reader = new StreamReader(peer.GetStream(), Encoding.UTF8);
                connection.Send(new LoginCommand("a@b.cn", "secret").Data());
                // ReadLine is enough to get the whole command, because Data ends in CRLF.
                Assert.Equal(1, (int)JsonMapper.ToObject(reader.ReadLine())["CMD_ID"]);

                // The reply starts with an empty line; the first queued item must still be the
                // LoginResponse, so the connection puts nothing in the queue for the empty line.
                byte[] reply = Encoding.UTF8.GetBytes("\r\n{\"CMD_ID\":1,\"CMD_STATUS\":1,\"BODY\":{\"USERNICK\":\"n\"}}\r\n");
                peer.GetStream().Write(reply, 0, reply.Length);
                BaseResponse got = WaitForResponse();
                Assert.Equal("n", Assert.IsType<LoginResponse>(got).getUserNick());
                Assert.Equal(ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_CONNECTED, connection.GetConnectionInfoStatus().ConnectionStatus);
            }
            // the peer went away: the connection reports that it is reconnecting
            InnerConnectionStatusResponse status = Assert.IsType<InnerConnectionStatusResponse>(WaitForResponse());
            // Leaving the using block closed the peer's socket; the queued status object says
            // RECONNECTING.
            Assert.Equal(ConnectionInfoStatus.CONNECTION_STATUS.CONNECTION_STATUS_RECONNECTING, status.connInfoStatus.ConnectionStatus);
            // The status carries the same connection info that the Connection itself reports.
            Assert.True(status.connInfoStatus.GetConnectionInfo().IsEqualTo(connection.GetConnectionInfoStatus().GetConnectionInfo()));
            connection.Disconnect();
            // A second Disconnect on a connection that is already closed must not throw.
            connection.Disconnect();
            listener.Stop();
            // With the listener stopped, Connect reports failure by returning false.
            Assert.False(new Connection("127.0.0.1", port).Connect());
        }

        /// <summary>
        /// Polls the shared queue every 10 ms for up to five seconds, then dequeues the oldest item
        /// whether or not the wait ended early.
        /// </summary>
        private static BaseResponse WaitForResponse()
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (ResponseDelegate.Instance.ResponseQ.Count == 0 && DateTime.Now < end)
            {
                Thread.Sleep(10);
            }
            return (BaseResponse)ResponseDelegate.Instance.ResponseQ.Dequeue();
        }
    }
}
