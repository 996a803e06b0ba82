// Part of the stand-in for the game's servers: scratch tickets (the awards list is served with the lobby start).
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed partial class Player
    {
        /// <summary>Tickets held, and the ticket drawn but not yet scratched (its draw id and the award it carries, 0 = none).</summary>
        public int ScratchTickets = 3;
        public int ScratchDraw, ScratchPrize;
    }

    public sealed partial class GameState
    {
        public System.Random ScratchRng = new System.Random();
        public int ScratchWinPercent = 50;
        public int NextScratchDraw = 1;
    }

    public static class ScratchApi
    {
        const string NoTicket = "您没有刮刮卡了";

        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            var http = server.Http;

            http.Route("/json/getguaguakacount.do", LobbyStartApi.Auth(st, (r, p) => new JsonObject { ["count"] = p.ScratchTickets }));

            // Draws the next ticket: an award (hjid) or none, and the draw id (awardId) the scratch is confirmed with.
            http.Route("/json/guaguaka.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                if (p.ScratchTickets <= 0) return new JsonObject { ["success"] = false, ["reason"] = NoTicket, ["hjid"] = 0, ["awardId"] = 0 };
                bool win = st.ScratchAwards.Count > 0 && st.ScratchRng.Next(100) < st.ScratchWinPercent;
                p.ScratchPrize = win ? st.ScratchAwards[st.ScratchRng.Next(st.ScratchAwards.Count)].Id : 0;
                p.ScratchDraw = st.NextScratchDraw++;
                return new JsonObject { ["success"] = true, ["hjid"] = p.ScratchPrize, ["awardId"] = p.ScratchDraw };
            }));

            // Uses the drawn ticket and grants its award (success = an award was won).
            http.Route("/json/sendguaguakaaward.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                if (p.ScratchTickets <= 0) return new JsonObject { ["success"] = false, ["reason"] = NoTicket };
                if (p.ScratchDraw == 0 || r.Long("awardId") != p.ScratchDraw) return new JsonObject { ["success"] = false, ["reason"] = "没有这张刮刮卡" };
                p.ScratchTickets--;
                p.ScratchDraw = 0;
                Award a = st.ScratchAwards.FirstOrDefault(x => x.Id == p.ScratchPrize);
                if (a == null) return new JsonObject { ["success"] = false, ["reason"] = "未中奖", ["count"] = p.ScratchTickets };
                p.Money += a.Money;
                return new JsonObject { ["success"] = true, ["name"] = a.Name, ["money"] = a.Money, ["count"] = p.ScratchTickets };
            }));
        }
    }
}
