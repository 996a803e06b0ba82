// Part of the stand-in for the game's servers: the recharge price list (XML), pay orders, and the pay page, which never confirms; only a test marks an order paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIn
{
    public sealed class PayItem { public int RateId; public string ProductId; public decimal Price; public long Points; public string Gift = "0"; public string PriceName; public int Type = 1; }
    public sealed class PayOrder { public string Id; public Player Player; public PayItem Item; public bool Paid; public DateTime Created = DateTime.Now; }

    public static class PayApi
    {
        public static void Register(StandInServer server)
        {
            GameState st = server.State;
            if (st.PayItems.Count == 0)
            {
                int[] yuan = { 6, 30, 68, 128 };
                for (int i = 0; i < yuan.Length; i++)
                    st.PayItems.Add(new PayItem { RateId = i + 1, ProductId = "1_1_" + yuan[i], Price = yuan[i], Points = yuan[i] * 10000L, PriceName = yuan[i] + "元" });
                string[] cards = { "初级周卡", "初级月卡", "中级周卡", "中级月卡" };
                int[] cardYuan = { 12, 40, 30, 98 };
                for (int i = 0; i < cards.Length; i++)
                    st.PayItems.Add(new PayItem { RateId = 10 + i, ProductId = "2_1_" + cardYuan[i], Price = cardYuan[i], Points = cardYuan[i] * 10000L, PriceName = cards[i], Type = 2 });
            }

            server.Http.Route("/api/ExchangeRateList.aspx", r =>
            {
                if (st.PayItems.Count == 0) return new HttpResponse { Status = 503, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("pay list unavailable") };
                var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ExchangeRateList>");
                foreach (PayItem i in st.PayItems)
                    sb.Append("<Item><RateId>").Append(i.RateId).Append("</RateId><ProductId>").Append(SecurityElement.Escape(i.ProductId))
                      .Append("</ProductId><Price>").Append(i.Price).Append("</Price><Points>").Append(i.Points).Append("</Points><AddTime>2014-01-01 00:00:00</AddTime><Gift>")
                      .Append(SecurityElement.Escape(i.Gift)).Append("</Gift><PriceName>").Append(SecurityElement.Escape(i.PriceName)).Append("</PriceName><Type>").Append(i.Type).Append("</Type></Item>");
                sb.Append("</ExchangeRateList>");
                return HttpResponse.Text(sb.ToString(), "text/xml; charset=utf-8");
            });

            Func<HttpRequest, HttpResponse> products = r => HttpResponse.Json(new JsonObject { ["products"] = J.Arr(st.PayItems, i => i.ProductId) });
            server.Http.Route("/flash/js/products_3.js", products);
            server.Http.Route("/flash/js/products.js", products);

            server.Http.Route("/app/pay.do", LobbyStartApi.Auth(st, (r, p) =>
            {
                PayItem item = st.PayItems.FirstOrDefault(i => i.ProductId == r["productid"]);
                if (item == null) return new JsonObject { ["success"] = false, ["msg"] = "商品不存在" };
                decimal money;
                if (!decimal.TryParse(r["ordermoney"], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out money) || money != item.Price || r.Long("producttype") != item.Type)
                    return new JsonObject { ["success"] = false, ["msg"] = "订单金额与商品价格不符" };
                var o = new PayOrder { Id = GameState.Token().Substring(0, 16), Player = p, Item = item };
                st.Orders[o.Id] = o;
                return new JsonObject
                {
                    ["success"] = true, ["orderId"] = o.Id, ["apporderId"] = "app-" + o.Id, ["msg"] = "",
                    ["payURL"] = "http://api.example/pay/page.do?orderId=" + o.Id,
                };
            }));

            server.Http.Route("/pay/page.do", r =>
            {
                PayOrder o;
                st.Orders.TryGetValue(r["orderId"], out o);
                string text = o == null ? "订单不存在" : SecurityElement.Escape(o.Item.PriceName) + " → " + o.Item.Points + "游戏币：" + (o.Paid ? "已支付" : "等待支付");
                string close = "http://api.example/pay/page.do?orderId=" + Uri.EscapeDataString(r["orderId"]) + "&amp;closepanel=1";
                return HttpResponse.Text("<html><body><p>" + text + "</p><a href=\"" + close + "\">关闭</a></body></html>", "text/html; charset=utf-8");
            });
        }
    }
}
