// Stand-in for the App Store billing service behind iAPToiOS: it never confirms a payment by itself (a test may mark one paid).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Plugins
{
	public static class AppStore
	{
		class Product { public string title, pricelocal, description; }

		static readonly Dictionary<string, Product> catalogue = new Dictionary<string, Product>();
		static readonly Dictionary<string, int> paid = new Dictionary<string, int>();
		static readonly object gate = new object();

		// Raised with the product list, a JSON array of {"identifier","title","pricelocal","description"}.
		public static event Action<string> ProductsReceived;
		// Raised with the purchase result, JSON {"success":bool,"Identifier":id,"cid":cid}.
		public static event Action<string> PurchaseFinished;

		// Lets a test give a product its store details (else a product shows its id as its title).
		public static void AddProduct(string id, string title, string priceLocal, string description)
		{
			lock (gate) catalogue[id] = new Product { title = title, pricelocal = priceLocal, description = description };
		}

		// Lets a test pay for one purchase of the product; nothing else marks a purchase paid.
		public static void MarkPaid(string productId)
		{
			lock (gate) { paid.TryGetValue(productId, out int n); paid[productId] = n + 1; }
		}

		// Takes {"products":[ids]} or [ids] and answers the products it was asked for (also through ProductsReceived).
		public static string RequestProducts(string json)
		{
			JsonNode node;
			try { node = JsonNode.Parse(json ?? "[]"); } catch (JsonException) { node = null; }
			JsonArray ids = node as JsonArray ?? node?["products"] as JsonArray ?? new JsonArray();
			JsonArray result = new JsonArray();
			foreach (JsonNode idNode in ids)
			{
				string id = idNode is JsonValue v && v.TryGetValue(out string s) ? s : null;
				if (string.IsNullOrEmpty(id)) continue;
				Product p;
				lock (gate) catalogue.TryGetValue(id, out p);
				result.Add(new JsonObject
				{
					["identifier"] = id,
					["title"] = p != null ? p.title : id,
					["pricelocal"] = p != null ? p.pricelocal : "",
					["description"] = p != null ? p.description : "",
				});
			}
			string answer = result.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
			UnityEngine.Debug.Log("AppStore: products " + answer);
			if (ProductsReceived != null) ProductsReceived(answer);
			return answer;
		}

		// Buys a product for the user cid: unpaid unless a test marked a payment for it.
		public static string Buy(string productId, string cid)
		{
			bool success;
			lock (gate)
			{
				paid.TryGetValue(productId ?? "", out int n);
				success = n > 0;
				if (success) paid[productId] = n - 1;
			}
			string answer = new JsonObject { ["success"] = success, ["Identifier"] = productId, ["cid"] = cid }.ToJsonString();
			UnityEngine.Debug.Log("AppStore: buy " + answer);
			if (PurchaseFinished != null) PurchaseFinished(answer);
			return answer;
		}

		// The version of the running program (the entry assembly's).
		public static string GetApplicationVersion()
		{
			Version v = (Assembly.GetEntryAssembly() ?? typeof(AppStore).Assembly).GetName().Version;
			return v != null ? v.ToString() : "1.0.0.0";
		}
	}
}
