// Part of the stand-in for the game's servers: accounts over HTTP (register, log in, quick guest log-in, change password, bind a guest).
using System.Text.Json.Nodes;

namespace StandIn
{
    public static class AccountApi
    {
        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            var http = server.Http;

            http.Route("/app/register.do", r => HttpResponse.Json(Create(st, r["username"], r["password"], null)));
            http.Route("/json/register.do", r => HttpResponse.Json(Create(st, r["username"], r["password"], r["usernick"])));

            http.Route("/app/login.do", r =>
            {
                Account a = st.FindAccount(r["username"]);
                if (a == null || a.Password != r["password"]) return Fail("用户名或密码错误");
                return HttpResponse.Json(LoginReply(a));
            });

            http.Route("/app/quicklogin.do", r =>
            {
                int id = st.NextPlayerId;
                Account a = st.CreateAccount("guest" + id + "@guest.example", GameState.Token().Substring(0, 12), true);
                JsonObject o = LoginReply(a);
                o["mtusername"] = a.Name;
                o["mtpassword"] = a.Password;
                return HttpResponse.Json(o);
            });

            http.Route("/app/changepwd.do", r =>
            {
                Player p = st.ByCidOrNull(r["cid"]);
                Account a = p == null ? null : st.AccountOf(p);
                if (a == null) return Fail("请先登录");
                if (a.Password != r["password"]) return Fail("原密码错误");
                string err = CheckPassword(r["newpassword"]);
                if (err != null) return Fail(err);
                a.Password = r["newpassword"];
                return Ok("密码修改成功");
            });

            http.Route("/app/editusername.do", r =>
            {
                Player p = st.ByCidOrNull(r["cid"]);
                Account a = p == null ? null : st.AccountOf(p);
                if (a == null) return Fail("请先登录");
                if (!a.IsGuest) return Fail("该账号已绑定");
                string name = r["username"].Trim();
                string err = CheckName(st, name) ?? CheckPassword(r["password"]);
                if (err != null) return Fail(err);
                st.Accounts.Remove(a.Name);
                a.Name = name;
                a.Password = r["password"];
                a.IsGuest = false;
                p.Name = name;
                st.Accounts[name] = a;
                return Ok("账号绑定成功");
            });
        }

        static JsonObject Create(GameState st, string name, string password, string nick)
        {
            name = (name ?? "").Trim();
            string err = CheckName(st, name) ?? CheckPassword(password);
            if (err != null) return new JsonObject { ["success"] = false, ["result"] = false, ["msg"] = err };
            Account a = st.CreateAccount(name, password, false);
            if (!string.IsNullOrEmpty(nick)) a.Player.Nick = nick;
            return new JsonObject { ["success"] = true, ["result"] = true, ["msg"] = "注册成功", ["userId"] = a.Player.Id };
        }

        static string CheckName(GameState st, string name)
        {
            if (string.IsNullOrEmpty(name)) return "用户名不能为空";
            if (name.Length > 64) return "用户名太长";
            if (st.FindAccount(name) != null) return "该用户名已被注册";
            return null;
        }

        static string CheckPassword(string pwd)
        {
            if (string.IsNullOrEmpty(pwd)) return "密码不能为空";
            if (pwd.Length < 6 || pwd.Length > 30) return "密码长度应为6-30位";
            return null;
        }

        static JsonObject LoginReply(Account a)
        {
            return new JsonObject
            {
                ["success"] = true, ["username"] = a.Name, ["password"] = a.Password, ["authticket"] = GameState.Token(),
                ["isguest"] = a.IsGuest, ["msg"] = "",
            };
        }

        public static HttpResponse Fail(string msg) { return HttpResponse.Json(new JsonObject { ["success"] = false, ["result"] = false, ["msg"] = msg }); }
        public static HttpResponse Ok(string msg) { return HttpResponse.Json(new JsonObject { ["success"] = true, ["result"] = true, ["msg"] = msg }); }
    }
}
