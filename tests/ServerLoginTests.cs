/*
 * Tests that reach the fixture's server by the same paths the game uses: registration over HTTP,
 * login over the lobby socket, image upload and file download. Login replies reach handlers only
 * when ResponseDelegate.HandleResponse runs, so the login polls call it on every pump. A Recorder
 * registered with the delegate keeps each response it is handed. The handler list and the lobby
 * connection are put back in a finally block.
 */
using System;
using System.Collections.Generic;
using LitJson;
using MTexasPokerFrame;
using MTexasPokerUI;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The stand-in server reached as the game reaches it: HTTP through the proxy settings (HttpManager's upload and
    // download too), the lobby socket through Connection, ResponseFactory and ResponseDelegate.
    [Collection("game")]
    public class ServerLoginTests
    {
        private readonly GameFixture game;

        public ServerLoginTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// Handler that keeps every response it is given, in order of arrival.
        /// </summary>
        private class Recorder : ResponseHandler
        {
            public readonly List<BaseResponse> Got = new List<BaseResponse>();
            public override void HandleResponse(BaseResponse response) { Got.Add(response); }
        }

        [Fact]
        public void RegisteredAccountLogsInOnTheLobbySocket()
        {
            PlayerHost player = game.NewPlayer();
            // A name made from a new GUID cannot match an account made by an earlier run or test.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.example";
            JsonData registered = null;
            // A coroutine needs a MonoBehaviour to run on; any component on a new object serves.
            MonoBehaviour runner = new GameObject("runner").AddComponent<UILabel>();
            runner.StartCoroutine(WWWHelper.RegisterMTAccount(name, "secret1", r => registered = r));
            Assert.True(player.Pump(() => registered != null, 20));
            Assert.True((bool)registered["success"]);

            Recorder recorder = new Recorder();
            ResponseDelegate.Instance.RegisterHandler(recorder);
            try
            {
                PuppetMaster.Instance.ViewPlace = VIEW_PLACE.Lobby;
                // The player is cleared, so a non-null Player afterwards can only come from this
                // login.
                GameContext.Instance.Player = null;
                LobbyPresenter.Instance.UserLogin(name, "secret1");
                Assert.True(player.Pump(() => { ResponseDelegate.Instance.HandleResponse(); return GameContext.Instance.Player != null; }, 20));
                StandIn.Player account = game.Server.State.PlayerById(GameContext.Instance.Player.getID());
                Assert.Equal(account.Nick, GameContext.Instance.Player.getNick());
                Assert.Equal(account.Money, GameContext.Instance.Player.getMoney());

                // The list is cleared, so the command-1 reply found below is the one for the wrong
                // password.
                recorder.Got.Clear();
                LobbyPresenter.Instance.UserLogin(name, "wrong-password");
                Assert.True(player.Pump(() => { ResponseDelegate.Instance.HandleResponse(); return recorder.Got.Exists(r => r.GetCommandID() == 1); }, 20));
                Assert.False(recorder.Got.Find(r => r.GetCommandID() == 1).IsCommandSuccess());
            }
            finally
            {
                ResponseDelegate.Instance.RemoveHandler(recorder);
                // Dropping the lobby connection makes the next login open a new one.
                LobbyPresenter.Instance.LobbyConnection = null;
            }
        }

        [Fact]
        public void AnUploadedImageReachesTheServerAsAFileWithItsName()
        {
            PlayerHost player = game.NewPlayer();
            GameContext.Instance.Player = null;
            (string FileName, byte[] Data) got = (null, null);
            // The route replaces the upload handler and captures the file part named image, with
            // its name and bytes.
            game.Server.Http.Route("/json/thumbnail.do", r => { r.Files.TryGetValue("image", out got); return StandIn.AccountApi.Ok(""); });
            byte[] image = { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0xFF, 0xD9 };
            HttpManagerCallback answer = null;
            HttpHelper.UploadImage(image, c => answer = c);
            Assert.True(player.Pump(() => answer != null, 10));
            Assert.Null(answer.Error);
            Assert.Equal("thumbnail.jpg", got.FileName);
            // The bytes arrive unchanged, and the client sends them under a fixed file name.
            Assert.Equal(image, got.Data);
        }

        [Fact]
        public void AFailedDownloadReachesItsHandlerWithTheError()
        {
            PlayerHost player = game.NewPlayer();
            bool called = false;
            Exception error = null;
            // The array starts non-null, so a null afterwards shows that the handler overwrote it.
            byte[] bytes = { 1 };
            // A GUID file name makes sure the file does not exist on the server.
            HttpManager.DownloadFile("http://thumbs.example/files/none-" + Guid.NewGuid().ToString("N") + ".dat", (e, b) => { error = e; bytes = b; called = true; });
            Assert.True(player.Pump(() => called, 10));
            Assert.NotNull(error);
            Assert.Null(bytes);
        }
    }
}
