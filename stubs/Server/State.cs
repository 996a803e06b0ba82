// Part of the stand-in for the game's servers: what the servers remember (accounts, players, catalogs), kept in memory.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace StandIn
{
    public sealed class Account
    {
        public string Name;
        public string Password;
        public bool IsGuest;
        public Player Player;
    }

    public sealed partial class Player
    {
        public int Id;
        public string Name;
        public string Nick;
        public long Money;
        public long Experience;
        public int Gender = 1;
        public int AvatarId = 1;
        public string Cid;
        public int LoginCount;
        public string FullName = "", Email = "", Mobile = "", Address = "";
        public long Diamonds;
        public readonly List<int> Cartoons = new List<int> { 1 };
        public readonly Dictionary<int, long> Properties = new Dictionary<int, long>();
        public readonly Dictionary<int, long> Stones = new Dictionary<int, long>();
        public readonly List<Mail> Mails = new List<Mail>();
        public readonly HashSet<int> Friends = new HashSet<int>();
        public Session Lobby;
        public Session Table;
        public DateTime TableSeen = DateTime.UtcNow;

        public int Level { get { return 1 + (int)Math.Sqrt(Experience / 100.0); } }
        public int ExperiencePercent
        {
            get
            {
                long lo = 100L * (Level - 1) * (Level - 1), hi = 100L * Level * Level;
                return (int)((Experience - lo) * 100 / (hi - lo));
            }
        }
    }

    public sealed class Mail
    {
        public int Id;
        public int SenderId;
        public int Type;
        public int Status;
        public string Title = "", Content = "";
        public DateTime Sent = DateTime.Now;
    }

    public sealed class Cartoon { public int Id; public string Name; public long Price; }
    public sealed class Goods { public int Id; public int GoodsType; public string Name; public string Description; public int GemstoneType; public long Price; public int PropertyTypeId; public int PropertyType; }
    public sealed class PropertyKind { public int Id; public string Name; public int Type; public long Price; public bool CanSend; }
    public sealed class StoneKind { public int Id; public string Name; }
    public sealed class Award { public int Id; public string Name; public long Money; }

    /// <summary>All state of the stand-in servers. Lock <see cref="Sync"/> when touching it from outside.</summary>
    public sealed partial class GameState
    {
        public readonly object Sync = new object();
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();
        public readonly Dictionary<string, Player> ByCid = new Dictionary<string, Player>();
        public long StartMoney = 20000;
        public int NextPlayerId = 10001;
        public int NextMailId = 1;
        public string ImageBase = "http://thumbs.example/images/";

        public readonly List<Cartoon> Cartoons = new List<Cartoon>();
        public readonly List<Goods> Mall = new List<Goods>();
        public readonly List<PropertyKind> PropertyKinds = new List<PropertyKind>();
        public readonly List<StoneKind> StoneKinds = new List<StoneKind>();
        public readonly List<Award> ScratchAwards = new List<Award>();
        public readonly List<string> Resources = new List<string>();
        public readonly List<Arena> Arenas = new List<Arena>();
        public readonly List<PayItem> PayItems = new List<PayItem>();
        public readonly Dictionary<string, PayOrder> Orders = new Dictionary<string, PayOrder>();

        public GameState()
        {
            string[] cn = { "小丑", "国王", "王后", "骑士", "牛仔", "船长", "魔术师", "侦探" };
            for (int i = 0; i < cn.Length; i++) Cartoons.Add(new Cartoon { Id = i + 1, Name = cn[i], Price = i == 0 ? 0 : 5000L * i });
            PropertyKinds.Add(new PropertyKind { Id = 11, Name = "喇叭", Type = 11, Price = 500, CanSend = true });
            PropertyKinds.Add(new PropertyKind { Id = 12, Name = "经验卡", Type = 12, Price = 2000, CanSend = true });
            PropertyKinds.Add(new PropertyKind { Id = 200, Name = "参赛卡", Type = 200, Price = 10000, CanSend = false });
            StoneKinds.Add(new StoneKind { Id = 1, Name = "红宝石" });
            StoneKinds.Add(new StoneKind { Id = 2, Name = "蓝宝石" });
            foreach (var k in PropertyKinds)
                Mall.Add(new Goods { Id = k.Id, GoodsType = 0, Name = k.Name, Description = k.Name, GemstoneType = 0, Price = k.Price, PropertyTypeId = k.Id, PropertyType = k.Type });
            // at least five: the ticket fills eight cells with no award more than twice
            long[] award = { 500, 1000, 2000, 5000, 20000, 100000 };
            for (int i = 0; i < award.Length; i++) ScratchAwards.Add(new Award { Id = i + 1, Name = award[i] + "金币", Money = award[i] });
            Resources.Add(ImageBase + "resources/lobby_banner.png");
            Resources.Add(ImageBase + "resources/loading_bg.png");
            Arena.AddDefaults(this);
        }

        public static string Token()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }

        public Account FindAccount(string name)
        {
            Account a;
            return name != null && Accounts.TryGetValue(name.Trim(), out a) ? a : null;
        }

        public Account CreateAccount(string name, string password, bool guest)
        {
            var p = new Player { Id = NextPlayerId++, Name = name, Money = StartMoney };
            int at = name.IndexOf('@');
            p.Nick = guest ? "游客" + p.Id : (at > 0 ? name.Substring(0, at) : name);
            var a = new Account { Name = name, Password = password, IsGuest = guest, Player = p };
            Accounts[name] = a;
            Players[p.Id] = p;
            MailApi.Welcome(this, p);
            return a;
        }

        public Player ByCidOrNull(string cid)
        {
            Player p;
            return cid != null && ByCid.TryGetValue(cid, out p) ? p : null;
        }

        public Player PlayerById(long id)
        {
            Player p;
            return Players.TryGetValue((int)id, out p) ? p : null;
        }

        public Account AccountOf(Player p)
        {
            foreach (var a in Accounts.Values) if (a.Player == p) return a;
            return null;
        }

        public string NewCid(Player p)
        {
            if (p.Cid != null) ByCid.Remove(p.Cid);
            p.Cid = Token();
            ByCid[p.Cid] = p;
            return p.Cid;
        }

        /// <summary>For tests: confirms a pay order, credits its points and tells the player's lobby (65, player changed).</summary>
        public bool MarkPaid(string orderId)
        {
            lock (Sync)
            {
                PayOrder o;
                if (!Orders.TryGetValue(orderId ?? "", out o) || o.Paid) return false;
                o.Paid = true;
                o.Player.Money += o.Item.Points;
                if (o.Player.Lobby != null && !o.Player.Lobby.Closed) o.Player.Lobby.Send(65, 1, new System.Text.Json.Nodes.JsonObject { ["PLAYER_ID"] = o.Player.Id });
                return true;
            }
        }

        public string CartoonUrl(int id, string kind) { return ImageBase + "cartoon/" + id + "_" + kind + ".png"; }
    }
}
