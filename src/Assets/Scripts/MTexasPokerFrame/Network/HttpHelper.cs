/*
 * Wraps every game-server call the client makes. Most methods build a form-field
 * NameValueCollection, often starting from SetCommonNameValue, and pass it to HttpManager for an
 * asynchronous POST or GET. Some methods handle the HttpManagerCallback themselves: they parse the
 * JSON body with LitJson and JsonUtil, write the result into shared singletons
 * (GameContext.Instance.Player, MailPresenter, PropertyPresenter, IAPPresenter), and then announce
 * it through EventDispatcher using one of the CallBack_ names. The rest forward the raw callback
 * to a caller-supplied Action, and the caller then decodes the body with the matching Parse
 * method.
 */
using System;
using System.Collections.Specialized;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MTexasPokerFrame
{
	/// <summary>
	/// Holds only static members, so all state it touches lives in the singletons it writes to,
	/// never in the class itself.
	/// </summary>
	public class HttpHelper
	{
		#region events names
		/// <summary>
		/// These strings are passed as the event name to EventDispatcher.DispatchEvent. Each value
		/// equals its own field name, so a listener must use the same string to receive the event.
		/// </summary>
		public static string CallBack_Register = "CallBack_Register";
		public static string CallBack_GetUserInfo = "CallBack_GetUserInfo";
		public static string CallBack_GetTotalNewMails = "CallBack_GetTotalNewMails";
		public static string CallBack_GetMailList = "CallBack_GetMailList";
		public static string CallBack_GetUserPortrait = "CallBack_GetUserPortrait";
		public static string CallBack_GetMallGoods = "CallBack_GetMallGoods";
		public static string CallBack_GetMyProperties = "CallBack_GetMyProperties";
		public static string CallBack_GetIAPProducts = "CallBack_GetIAPProducts";
		public static string CallBack_BuyPropertyMallItem = "CallBack_BuyPropertyMallItem";
		public static string CallBack_UseMyPropertyItem = "CallBack_UseMyPropertyItem";
		public static string CallBack_SendPropertyItem = "CallBack_SendPropertyItem";
		public static string CallBack_UserAnalysis = "CallBack_UserAnalysis";
		/// <summary>
		/// Used by several update and delete methods to send a user-facing success or failure text
		/// as the event payload.
		/// </summary>
		public static string CallBack_AlertTip = "CallBack_AlertTip";
		#endregion
		
		#region Const
		/// <summary>
		/// Form field names sent to the server. Key_locale is const while the others are mutable
		/// statics, so reassigning one of those changes the field name for every later request.
		/// </summary>
		public const string Key_locale = "lang";
		public static string Key_spgt = "spgt";
		public static string Key_ua = "ua";
		public static string Key_username = "username";
		public static string Key_password = "password";
		public static string Key_password_new = "newpassword";
		public static string Key_usernick = "usernick";
		public static string Key_random = "random";
		public static string Key_cid = "cid";
		public static string Key_userid = "uid";
		#endregion

		#region general
		/// <summary>
		/// Each call creates a fresh collection with the platform, client and locale fields. The
		/// cid field is added only when a Player exists, so calls made before a player is set go
		/// out without it. Callers append their own fields afterwards. NameValueCollection.Add on
		/// an existing key joins the values with a comma instead of replacing the first one.
		/// </summary>
		public static void SetCommonNameValue(out NameValueCollection data)
		{
			data = new NameValueCollection();
			data.Add(Key_spgt, "999_0");
			data.Add(Key_ua, "android");
			data.Add(Key_locale, "zh_CN");
			if (GameContext.Instance.Player != null)
			{
				data.Add(Key_cid, GameContext.Instance.Player.getCid());
			}
		}
		#endregion

		#region register user & get user info
		/// <summary>
		/// Builds its own collection instead of calling SetCommonNameValue: the ua value is ios,
		/// and there is no locale or cid. The credentials are sent as plain form fields.
		/// </summary>
		public static void RegisterPlayer(string userName, string nickName, string pwd)
		{
			NameValueCollection data = new NameValueCollection();
			data.Add(Key_spgt, "999_0");
			data.Add(Key_ua, "ios");
			data.Add(Key_username, userName);
			data.Add(Key_usernick, nickName);
			data.Add(Key_password, pwd);
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/register.do", data, delegate (HttpManagerCallback callback)
			{	
				// success stays false on a transport error, so listeners get the same false for
				// "request failed" and for "server answered without success true".
				bool success = false;
				if(callback.Error != null)
				{
					Debug.Log("register error");
				}
				else
				{
					Debug.Log("response:" + callback.Response);
					string result = callback.Response;
					success = ParseResultSuccess(result);
				}
				
				// Dispatched on every path, so a register screen always gets exactly one answer
				// per call.
				EventDispatcher.Instance().DispatchEvent(CallBack_Register, success);
			});
		}

		/// <summary>
		/// Calls Player.getCid() directly, so it needs a non-null GameContext.Instance.Player. The
		/// random field is drawn from [0, 10000) because System.Random.Next excludes the upper
		/// bound.
		/// </summary>
		public static void GetUserInfo(ulong userId)
		{
			NameValueCollection data = new NameValueCollection();
			data.Add(Key_spgt,"999_0");
			data.Add(Key_ua, "ios");
			data.Add(Key_cid, GameContext.Instance.Player.getCid());
			data.Add(Key_userid, userId.ToString());
			System.Random random = new System.Random();
			int i = random.Next(0, 10000);
			data.Add(Key_random, i.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/userinfo.do", data, delegate(HttpManagerCallback callback)
			{	
				if(callback.Error != null)
				{
					Debug.Log("GetUserInfo error");
				}
				else if(GameContext.Instance.Player.getUserId() == userId)
				{		
					string result = callback.Response;
					Debug.Log("GetUserInfo success :" + result);
					// The Player is updated before the event fires, so listeners see the new
					// values. The event payload is the raw JSON string, not the parsed object.
					ParseUserInfo(result);
					EventDispatcher.Instance().DispatchEvent(CallBack_GetUserInfo, result);
				}
				else
				{
					
				}
				
			});
		}

		/// <summary>
		/// Malformed JSON returns silently and leaves the Player untouched. Otherwise the thirteen
		/// setters below overwrite the player's profile, money and level in one pass. Whatever
		/// JsonUtil returns for an absent key is written as well.
		/// </summary>
		public static void ParseUserInfo(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return;
			}

			Player p = GameContext.Instance.Player;
			if(p == null)
			{
				Debug.LogError("player is null");
				return;
			}

			p.setName(JsonUtil.getStringValue(jsonData,"userName"));
			p.setNick(JsonUtil.getStringValue(jsonData,"userNick"));
			p.setFullName(JsonUtil.getStringValue(jsonData,"fullName"));
			p.setMobileNumber(JsonUtil.getStringValue(jsonData,"mobileNumber"));
			p.setEmail(JsonUtil.getStringValue(jsonData,"email"));
			p.setAddress(JsonUtil.getStringValue(jsonData,"address"));
			// gender arrives as a JSON boolean. UpdateUserInfo sends false for the int 0 and true
			// for any other value.
			p.setGender(JsonUtil.getBoolValue(jsonData,"gender"));
			p.setThumbnailURL(JsonUtil.getStringValue(jsonData,"thumbnail"));
			p.setThumbnailCode(JsonUtil.getIntValue(jsonData,"thumbnailCode")); 
			p.setUserId(JsonUtil.getULongValue(jsonData,"userId"));
			p.setLevel(JsonUtil.getIntValue(jsonData,"level"));
			p.setExperience(JsonUtil.getLongValue(jsonData,"experience"));
			p.setMoney(JsonUtil.getLongValue(jsonData,"totalMoney"));
		}
		#endregion

		#region update user infomation
		/// <summary>
		/// Sends a partial profile edit. gender 0 goes out as "false" and every other int as
		/// "true".
		/// </summary>
		public static void UpdateUserInfo(string name, string address, int gender, string phone, string email)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("userInfo.fullName", name);
			// birthday, provinceId and cityId are sent as fixed values, so this form always sends
			// these three fields as empty or zero.
			data.Add("userInfo.birthday", "");
			data.Add("userInfo.provinceId", "0");
			data.Add("userInfo.cityId", "0");
			data.Add("userInfo.address", address);
			data.Add("userInfo.gender", gender == 0 ? "false" : "true");
			data.Add("userInfo.mobileNumber", phone);
			data.Add("userInfo.email", email);
			// type "basic" is sent with every profile edit made here.
			data.Add("type", "basic");
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/userchange.do", data, delegate(HttpManagerCallback callback)
			{	
				// Both a transport error and a body without success true take the failure branch
				// and dispatch the failure alert.
				if(callback.Error != null || !ParseResultSuccess(callback.Response))
				{
					Debug.Log("GetUserInfo error");
					EventDispatcher.Instance().DispatchEvent(CallBack_AlertTip, "更新用户信息失败");
				}
				else
				{
					Debug.Log("GetUserInfo successfully");
					EventDispatcher.Instance().DispatchEvent(CallBack_AlertTip, "更新用户信息成功");
					// The local Player is changed only after the server confirms, so a failed
					// update leaves local state as it was.
					var player = GameContext.Instance.Player;
					if(player != null)
					{
						// The stored full name gets "@999" appended to what was sent. For example,
						// "abc" is kept locally as "abc@999".
						player.setFullName(name + "@999");
						// The local gender is true only when gender is 1.
						player.setGender(gender == 1);
						player.setAddress(address);
						player.setMobileNumber(phone);
						player.setEmail(email);
					}
				}			
				
			});
		}

		/// <summary>
		/// Success is read from the "result" key through ParseResult, not from "success". Only an
		/// alert is dispatched; no local friend list is changed here.
		/// </summary>
		public static void DeleteFriend(ulong friendid)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("friendId", friendid.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/deletefriend.do", data, delegate(HttpManagerCallback callback)
			{	
				if(callback.Error != null || !ParseResult(callback.Response))
				{
					Debug.Log("DeleteFriend error");
					EventDispatcher.Instance().DispatchEvent(CallBack_AlertTip, "删除好友失败");
				}
				else
				{
					Debug.Log("GetUserInfo successfully");
					EventDispatcher.Instance().DispatchEvent(CallBack_AlertTip, "删除好友成功");
				}			
				
			});
		}
		#endregion

		#region user achievement
		/// <summary>
		/// Fetches win statistics with a GET. The common fields and uid are encoded into the query
		/// string by HttpManager.GetRequestString.
		/// </summary>
		public static void GetMyanalyse(ulong uid)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add(Key_userid, uid.ToString());
			string request = HttpManager.GetRequestString(data);
			if(request == null)
			{
				Debug.LogError("url string is null");
			}
			Debug.Log("url:https://game-server.example/json/myanalytic.do?" + request);
			HttpManager.GetFromUrlAsync("https://game-server.example/json/myanalytic.do?" + request, delegate(HttpManagerCallback callback)
			{	
				if(callback.Error != null)
				{
					Debug.Log("GetUserInfo error");
				}
				else
				{
					var result = callback.Response;
					LitJson.JsonData jsonData;
					try
					{
						jsonData = LitJson.JsonMapper.ToObject(result);
					}
					catch (Exception)
					{	
						// Unparseable bodies end the callback with no event, so listeners waiting
						// on CallBack_UserAnalysis get nothing.
						return;
					}
					
					int win = JsonUtil.getIntValue(jsonData, "win");
					int total = JsonUtil.getIntValue(jsonData, "tableCount");
					string winPro = JsonUtil.getStringValue(jsonData, "twr");
					string winMoney = JsonUtil.getStringValue(jsonData, "winMoney");

					Player p =GameContext.Instance.Player;
					// Only when the requested uid is the current player are the Player's counters
					// changed. Lost is derived as tableCount minus win: 50 tables with 18 wins
					// gives Lost 32.
					if(uid == p.getUserId())
					{
						p.Win = win;
						p.Lost = total - win;
						p.WinPro = winPro;
					}

					// The payload repeats the JSON keys and adds uid, so a listener can tell whose
					// statistics arrived when several users are queried.
					Dictionary<string, object> dict = new Dictionary<string, object>();
					dict.Add("win", win);
					dict.Add("tableCount", total);
					dict.Add("twr", winPro);
					dict.Add("winMoney", winMoney);
					dict.Add("uid", uid);
					
					EventDispatcher.Instance().DispatchEvent(CallBack_UserAnalysis, dict);
				}			
				
			});
		}

		/// <summary>
		/// Same request as the overload above, but the raw callback goes to the caller. Nothing is
		/// parsed here and the Player is not updated.
		/// </summary>
		public static void GetMyanalyse(ulong uid, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add(Key_userid, uid.ToString());
			string request = HttpManager.GetRequestString(data);
			if(request == null)
			{
				Debug.LogError("url string is null");
			}
			Debug.Log("url:https://game-server.example/json/myanalytic.do?" + request);
			HttpManager.GetFromUrlAsync("https://game-server.example/json/myanalytic.do?" + request, responseCallback);
		}
		#endregion

		#region friend
		/// <summary>
		/// Sends the current player's getID() as friendId, so it needs a non-null Player.
		/// </summary>
		public static void GetFriend(Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("friendId", GameContext.Instance.Player.getID().ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/friendinfo.do", data, responseCallback);
		}
		/// <summary>
		/// Always asks for the first page: startIndex 0, 10 entries.
		/// </summary>
		public static void QueryFriends(Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("startIndex", "0");
			data.Add("pagesize", "10");
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/queryfriends.do", data, responseCallback);
		}
		#endregion
		
		#region mail
		/// <summary>
		/// Dispatches the unread-mail count. ParseTotalNewMails yields 0 both for bad JSON and for
		/// a missing totalCount, so a listener cannot tell a failure from an empty mailbox.
		/// </summary>
		public static void GetTotalNewMails()
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/gettotal.do", data, delegate (HttpManagerCallback callback) 
			{	
				if(callback.Error != null)
				{
					Debug.Log("GetUserInfo error");
				}
				else
				{
					var result = callback.Response;
					int total = ParseTotalNewMails(result);
					
					EventDispatcher.Instance().DispatchEvent(CallBack_GetTotalNewMails,total);
				}
			});
		}
		
		/// <summary>
		/// Returns 0 when the body does not parse or has no totalCount key; otherwise returns that
		/// value.
		/// </summary>
		public static int ParseTotalNewMails(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return 0;
			}
			int mail = 0;
			if(JsonUtil.hasKey(jsonData, "totalCount"))
			{
				mail = JsonUtil.getIntValue(jsonData, "totalCount");
			}
			return mail;
		}

		/// <summary>
		/// Loads a page of 10 and appends it to MailPresenter.MailList without clearing the list
		/// first. Loading startIndex 0 twice therefore duplicates entries unless the caller clears
		/// the list. The event fires only when at least one mail was parsed; an empty page or a
		/// parse failure fires nothing.
		/// </summary>
		public static void GetMailList(int startIndex)
		{
			GetMailList(startIndex, 10, delegate(HttpManagerCallback callback) 
			{	
				if(callback.Error != null)
				{
					Debug.Log("GetMailList error");
				}
				else
				{
					var result = callback.Response;
					Debug.Log("GetMailList success:" + result);
					var mailList = ParseMailList(result);
					Debug.Log("ParseMailList success:");
					if(mailList != null && mailList.Count > 0)
					{	
						foreach(var mail in mailList)
						{
							MTexasPokerUI.MailPresenter.Instance.MailList.Add(mail);
						}
						EventDispatcher.Instance().DispatchEvent(CallBack_GetMailList, null);
					}
				}			
			});
		}
		
		/// <summary>
		/// startIndex is the offset of the first mail and pageSize the count. The raw callback goes
		/// to the caller.
		/// </summary>
		public static void GetMailList(int startIndex, int pageSize, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("pagesize" , pageSize.ToString());
			data.Add("startIndex", startIndex.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/maillist.do", data, responseCallback);
		}
		
		/// <summary>
		/// Returns null for unparseable JSON and an empty list when there is no items key. As a
		/// side effect it stores totalCount in MailPresenter.MailCount before building the list.
		/// </summary>
		public static List<Mail> ParseMailList(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception ex)
			{	
				Debug.Log(ex.ToString());
				return null;
			}

			result = result.Replace("\\'", "\\\"");  //特殊字符转换
			result = result.Replace("\r", string.Empty);   //特殊字符转换
			result = result.Replace("\n", string.Empty);   //特殊字符转换
			result = result.Replace("\\\"", "&quot;");
			result = result.Replace("\\>", ">");
			
			int tCount = JsonUtil.getIntValue(jsonData, "totalCount");
			Debug.Log("totalCount:10" + tCount.ToString());
			MTexasPokerUI.MailPresenter.Instance.MailCount = tCount;
			List<Mail> mails = new List<Mail>();
			if(JsonUtil.hasKey(jsonData, "items"))
			{	 
				LitJson.JsonData items = jsonData["items"];
				for(int i = 0; i < items.Count; i++)
				{	
					LitJson.JsonData item = items[i];	
					Mail mail= new Mail();
					mail.SenderId = JsonUtil.getULongValue(item,"senderId");
					mail.Date = JsonUtil.getStringValue(item,"sendDate");
					mail.Title = JsonUtil.getStringValue(item,"title");
					mail.Mid = JsonUtil.getIntValue(item,"messageId");
					mail.Status = JsonUtil.getIntValue(item,"status");
					mail.TypeId = JsonUtil.getIntValue(item,"type");
					// Entities are decoded in this order, and &amp; is handled after &lt; and
					// &gt;. So "&amp;lt;" becomes "&lt;" and not "<". &ensp; becomes one space,
					// while &emsp; and &nbsp; each become two.
					string content = JsonUtil.getStringValue(item,"content");
					content = content.Replace("&lt;", "<");
					content = content.Replace("&gt;", ">");
					content = content.Replace("&amp;", "&");
					content = content.Replace("&quot;", "\"");
					content = content.Replace("&ensp;", " ");
					content = content.Replace("&emsp;", "  "); 
					content = content.Replace("&nbsp;", "  ");
					mail.Content = content;
					
					mails.Add(mail);
				}
				Debug.Log("parse suc");
			}
			return mails;
		}
		
		/// <summary>
		/// The body is checked with ParseResultSuccess without looking at callback.Error. On
		/// success the unread count is refetched through GetTotalNewMails, which fires its own
		/// event. responseCallback may be null and, when given, is called whether or not the update
		/// succeeded.
		/// </summary>
		public static void UpdateMailStatus(int mailId, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("mid", mailId.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/updatemailstatus.do", data, delegate (HttpManagerCallback callback) 
			{
				bool success = ParseResultSuccess(callback.Response);
				if(success)
				{
					GetTotalNewMails();
				}
				if(responseCallback != null)
				{
					responseCallback(callback);
				}
			});
		}
		
		/// <summary>
		/// Success is judged by the "result" key. On success every entry with that Mid is dropped
		/// from MailPresenter.MailList, so the local list matches the server without a reload.
		/// responseCallback may be null.
		/// </summary>
		public static void DeleteMail(int mailId, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("mid", mailId.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/deletemail.do", data, delegate (HttpManagerCallback callback) 
			{
				bool success = ParseResult(callback.Response);
				if(success)
				{
					MTexasPokerUI.MailPresenter.Instance.MailList.RemoveAll(item => item.Mid == mailId);
				}
				if(responseCallback != null)
				{
					responseCallback(callback);
				}
			});
		}
		
		/// <summary>
		/// Same rule as ParseResult: true only when the body parses and its result key is true. A
		/// missing key or bad JSON gives false.
		/// </summary>
		public static bool ParseDeleteMail(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return false;
			}
			
			if(JsonUtil.hasKey(jsonData, "result"))
			{	
				return JsonUtil.getBoolValue(jsonData, "result");
			}
			else
				return false;
		}

		#endregion

		#region shop & stock
		/// <summary>
		/// A page of shop goods of one goodsType. After a successful transfer,
		/// PropertyPresenter.MallPropertyArray is replaced and the event fires even when parsing
		/// yielded null.
		/// </summary>
		public static void GetMallGoods(int type, int startIndex, int pageSize)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("marketGood.goodsType", type.ToString());
			data.Add("pagesize", pageSize.ToString());
			data.Add("startIndex", startIndex.ToString());
			System.Random random = new System.Random();
			int i = random.Next(0, 10000);
			data.Add(Key_random, i.ToString());
			Debug.Log("start to request GetMallGoods");
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/listmall.do", data, delegate (HttpManagerCallback callback) 
			{	
				Debug.Log("get response to request GetMallGoods");
				if(callback.Error == null)
				{	
					MallProperties goods = ParseMallGoods(callback.Response);
					Debug.Log("start to parse Goods"); 
					MTexasPokerUI.PropertyPresenter.Instance.MallPropertyArray = goods;
					EventDispatcher.Instance().DispatchEvent(CallBack_GetMallGoods, null);
				}
				else
				{
					Debug.Log("response of GetMallGoods is error");
				}				
			});
		}
		
		/// <summary>
		/// Returns null for unparseable JSON. Otherwise Properties is never null: it holds one
		/// MallProperty per entry under goods, or stays empty. totalMoney and totalCount are read
		/// whether goods exists or not.
		/// </summary>
		static public MallProperties ParseMallGoods(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return null;
			}
			MallProperties props = new MallProperties();
			props.Properties = new ArrayList();
			props.TotalMoney = JsonUtil.getLongValue(jsonData, "totalMoney");
			props.TotalCount = JsonUtil.getIntValue(jsonData, "totalCount");
			if(JsonUtil.hasKey(jsonData, "goods"))
			{	
				LitJson.JsonData goods = jsonData["goods"];
				for(int i = 0; i < goods.Count; i++)
				{	
					LitJson.JsonData good = goods[i];	
					MallProperty prop = new MallProperty();
					prop.GoodsId = JsonUtil.getLongValue(good, "goodsId");
					prop.GoodsType = JsonUtil.getIntValue(good, "goodsType");
					prop.Name = JsonUtil.getStringValue(good, "name");
					prop.Description = JsonUtil.getStringValue(good, "description");
					prop.GemStoneType = JsonUtil.getIntValue(good, "gemstoneType");
					prop.GemStonePrice = JsonUtil.getLongValue(good, "gemstonePrice");
					prop.ImageUrl = JsonUtil.getStringValue(good, "imageUrl");
					prop.PropertyTypeId = JsonUtil.getIntValue(good, "propertyTypeId");
					prop.PropertyType = JsonUtil.getIntValue(good, "propertyType");
					props.Properties.Add(prop);
				}
			}

			return props;
		}
		
		/// <summary>
		/// On a transport error nothing changes and no event fires. Otherwise MyPropertyArray is
		/// overwritten, with null if the body did not parse.
		/// </summary>
		public static void GetMyProperties(int startIndex, int pageSize)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("pagesize", pageSize.ToString());
			data.Add("startIndex", startIndex.ToString());
			System.Random random = new System.Random();
			int i = random.Next(0, 10000);
			data.Add(Key_random, i.ToString());
			Debug.Log("start to request GetMyProperties");
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/listproperty.do", data, delegate (HttpManagerCallback callback) 
			{	
				Debug.Log("response to GetMyProperties");
				if(callback.Error != null)
				{
					return;
				}
				MTexasPokerUI.PropertyPresenter.Instance.MyPropertyArray = ParseMyProperties(callback.Response);
				EventDispatcher.Instance().DispatchEvent(CallBack_GetMyProperties, null);
			});
		}
		
		/// <summary>
		/// Diamond, Stones and Properties are set only when their key is present; otherwise they
		/// keep whatever MyProperties starts with. The key strings are read exactly as written, so
		/// changing their spelling changes which JSON field is read.
		/// </summary>
		public static MyProperties ParseMyProperties(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return null;
			}
			MyProperties props = new MyProperties();
			if(JsonUtil.hasKey(jsonData, "diamond"))
			{	
				DiamondProperty diamond = new DiamondProperty();
				// The diamond's display name comes from the diamond key itself; the count and
				// image come from separate top-level keys.
				diamond.Name = JsonUtil.getStringValue(jsonData, "diamond");
				diamond.Count = JsonUtil.getLongValue(jsonData, "diamondCount");
				diamond.ImageUrl = JsonUtil.getStringValue(jsonData, "diamondImage");
				props.Diamond = diamond;
			}
			
			if(JsonUtil.hasKey(jsonData, "stones"))
			{	
				props.Stones = new ArrayList();
				LitJson.JsonData stones = jsonData["stones"];
				for(int i = 0; i < stones.Count; i++)
				{	
					LitJson.JsonData stone = stones[i];	
					StoneProperty prop = new StoneProperty();
					prop.Id = JsonUtil.getIntValue(stone, "id");
					prop.Name = JsonUtil.getStringValue(stone, "stoneName");
					prop.Count = JsonUtil.getLongValue(stone, "stoneCount");
					prop.ImageUrl = JsonUtil.getStringValue(stone, "stoneImage");
					props.Stones.Add(prop);
				}
			}
			
			if(JsonUtil.hasKey(jsonData, "propertys"))
			{	
				props.Properties = new ArrayList();
				LitJson.JsonData propertys = jsonData["propertys"];
				for(int i = 0; i < propertys.Count; i++)
				{	
					LitJson.JsonData property = propertys[i];	
					MyProperty prop = new MyProperty();
					prop.PropertyId = JsonUtil.getLongValue(property, "properyId");
					prop.PropertyName = JsonUtil.getStringValue(property, "propertyName");
					prop.PropertyCount = JsonUtil.getLongValue(property, "propertyCount");
					prop.CanSend = JsonUtil.getBoolValue(property, "canSend");
					prop.Type = JsonUtil.getIntValue(property, "type");
					prop.Price = JsonUtil.getLongValue(property, "price");
					prop.ImageUrl = JsonUtil.getStringValue(property, "properyImageUrl");
					props.Properties.Add(prop);
				}
			}

			
			return props;
		}

		/// <summary>
		/// The result event carries either a success or a failure text, chosen only by
		/// ParseResultSuccess on the body. Nothing here refreshes MyPropertyArray after a purchase.
		/// </summary>
		public static void BuyMallProperty(long goodsId, long amount)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("gid", goodsId.ToString());
			data.Add("amount", amount.ToString());
			System.Random random = new System.Random();
			int i = random.Next(0, 10000);
			data.Add(Key_random, i.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/mallbuy.do", data, delegate (HttpManagerCallback callback) 
			{	
				bool success = ParseResultSuccess(callback.Response);
				if(success)
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_BuyPropertyMallItem, "购买道具成功!");	
				}
				else
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_BuyPropertyMallItem, "购买道具失败!");		
				}
				
			});
		}
		
		/// <summary>
		/// Shared success test for most calls here. It is true only when the body parses, has a
		/// success key, and that key is true. Bad JSON and a missing key both give false.
		/// </summary>
		public static bool ParseResultSuccess(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return false;
			}
			
			if(JsonUtil.hasKey(jsonData, "success"))
			{	
				return JsonUtil.getBoolValue(jsonData, "success");
			}
			else
				return false;
		}
		
		/// <summary>
		/// Same test as ParseResultSuccess but on the "result" key, which DeleteFriend and
		/// DeleteMail rely on.
		/// </summary>
		public static bool ParseResult(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return false;
			}
			
			if(JsonUtil.hasKey(jsonData, "result"))
			{	
				return JsonUtil.getBoolValue(jsonData, "result");
			}
			else
				return false;
		}
		
		/// <summary>
		/// playerId is the recipient, sent as senduserid. The caller receives the raw callback.
		/// </summary>
		public static void SendProperty(long pid, int amount, long playerId, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("propertyid", pid.ToString());
			data.Add("senduserid", playerId.ToString());
			data.Add("amount", amount.ToString());
			
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/sendproperty.do", data, responseCallback);
		}
		
		public static void ActivateContestCard(long pid, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("propertyid", pid.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/activecontestcard.do", data, responseCallback);
		}
		
		/// <summary>
		/// msg stays null unless the body has a msg key, so callers must handle a null message on
		/// both success and failure.
		/// </summary>
		public static bool ParseActivateContestCard(string result, out string msg)
		{
			msg = null;
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return false ;
			}
			
			bool success = false;
			
			if(JsonUtil.hasKey(jsonData, "success"))
			{	
				success =  JsonUtil.getBoolValue(jsonData, "success");
			}

			if(JsonUtil.hasKey(jsonData, "msg"))
			{	
				msg =  JsonUtil.getStringValue(jsonData, "msg");
			}
			
			return success;
		}
		
		/// <summary>
		/// The amount is sent as the value field; the response goes unparsed to the caller.
		/// </summary>
		public static void SellDiamons(long amount, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			
			data.Add("value", amount.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/consumetexas.do", data, responseCallback);
		}
		
		public static void SellStones(long amount, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			
			data.Add("value", amount.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/consumestone.do", data, responseCallback);
		}
		
		/// <summary>
		/// Uses the same field names as SendProperty, with senduserid fixed to "0". The outcome is
		/// reported through CallBack_UseMyPropertyItem with a success or failure text.
		/// </summary>
		public static void ExchangeProperty(long propertyId, long amount)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("amount", amount.ToString());
			data.Add("propertyid", propertyId.ToString());
			data.Add("senduserid", "0");
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/exchangeproperty.do", data, delegate (HttpManagerCallback callback) 
			{	
				bool success = ParseResultSuccess(callback.Response);
				if(success)
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_UseMyPropertyItem, "兑换道具成功!");	
				}
				else
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_UseMyPropertyItem, "兑换道具失败!");	
				}						
			});
		}
		
		/// <summary>
		/// The outcome is reported through CallBack_UseMyPropertyItem, the same event
		/// ExchangeProperty uses. Listeners cannot tell the two apart except by the text.
		/// </summary>
		public static void ConsumeProperty(long propertyId, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("propertyid", propertyId.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/consumeproperty.do", data, delegate (HttpManagerCallback callback) 
			{	
				bool success = ParseResultSuccess(callback.Response);
				if(success)
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_UseMyPropertyItem, "消费道具成功!");	
				}
				else
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_UseMyPropertyItem, "消费道具失败!");	
				}
				
			});
		}
		#endregion

		#region upload user image
		/// <summary>
		/// Sends the image bytes together with only the common fields through
		/// HttpManager.UploadImage.
		/// </summary>
		public static void UploadImage(byte[] image, Action<HttpManagerCallback> responseCallback)
		{	
			NameValueCollection data;
			SetCommonNameValue(out data);
			
			HttpManager.UploadImage("https://game-server.example/json/thumbnail.do", image, data, responseCallback);
		}
		#endregion

		#region chest
		public static void GetDayDrawChest(Action<HttpManagerCallback> responseCallback)
		{	
			NameValueCollection data;
			SetCommonNameValue(out data);
			
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/daydrawchest.do", data, responseCallback);
		}

		/// <summary>
		/// Folds the chest result into one number. openStatus 1 returns chestValue, for example
		/// 500, and openStatus 2 returns -2. Any other status, a missing key or bad JSON returns
		/// -1.
		/// </summary>
		public static long ParseDayDrawChest(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return -1;
			}
			
			if(JsonUtil.hasKey(jsonData, "openStatus"))
			{
				int status = JsonUtil.getIntValue(jsonData, "openStatus");
				if(status == 1)
				{
					return JsonUtil.getLongValue(jsonData, "chestValue");
				}
				else if(status == 2)
				{
					return -2;
				}
			}
			return -1;
		}
		#endregion

		#region update user nick
		/// <summary>
		/// The nick is sent under the field s. On success the profile is refetched through
		/// GetUserInfo, which updates the Player and fires CallBack_GetUserInfo. That path needs a
		/// non-null Player.
		/// </summary>
		public static void UpdateNick(string nick)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("s", nick);
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/updatenick.do", data, delegate (HttpManagerCallback callback) 
			{	
				bool success = ParseResultSuccess(callback.Response);
				if(success)
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_AlertTip, "更新昵称成功!");
					Debug.Log("UpdateNick" + GameContext.Instance.Player.getUserId().ToString());
					GetUserInfo(GameContext.Instance.Player.getUserId());
				}
				else
				{
					EventDispatcher.Instance().DispatchEvent(CallBack_AlertTip, "更新昵称失败!");
				}				
			});
		}
		#endregion

		#region pokercity store
		/// <summary>
		/// Fetches a static file with a GET and expects its body to be JSON with a products array.
		/// On success IAPPresenter.ProductIds is replaced, or set to null if parsing found nothing.
		/// </summary>
		public static void GetIAPProducts()
		{
			HttpManager.GetFromUrlAsync("https://game-server.example/flash/js/products.js",  delegate (HttpManagerCallback callback) 
			{ 
				Debug.Log (callback.Response.ToString ());
				if(callback.Error == null)
				{
					Debug.Log(callback.Response);
					MTexasPokerUI.IAPPresenter.Instance.ProductIds = ParseIAPProducts(callback.Response);
					EventDispatcher.Instance().DispatchEvent(CallBack_GetIAPProducts, null);
				}
				else
				{
					Debug.Log("get IAP faild");
				}
			});
		}
		
		/// <summary>
		/// Returns null for bad JSON or a missing products key, and otherwise a list of product id
		/// strings in array order. Each element is cast with (string), and a failing cast is not
		/// caught here.
		/// </summary>
		public static ArrayList ParseIAPProducts(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{	
				return null;
			}
			
			if(JsonUtil.hasKey(jsonData, "products"))
			{	
				ArrayList ids = new ArrayList();
				LitJson.JsonData products = jsonData["products"];
				for(int i = 0; i < products.Count; i++)
				{	
					LitJson.JsonData id = products[i];	
					string prop = (string)id;
					Debug.Log("product id" + prop);
					ids.Add(prop);
				}
				return ids;
			}
			return null;
		}
		
		/// <summary>
		/// The receipt is sent as-is under receiptdata; the caller reads the verdict from the raw
		/// callback.
		/// </summary>
		public static void ValidateIAPReceipt(string receipt, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("receiptdata", receipt);
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/iospay.do", data, responseCallback);
		}
		#endregion
		
		#region notice
		/// <summary>
		/// The ids are joined with commas: {"3","7"} becomes "3,7", and an empty array sends an
		/// empty eid. clientType, channel and version are fixed values.
		/// </summary>
		public static void GetNotices(string[] ids, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);

			data.Add("clientType", "test");
			data.Add("channel", "test");
			data.Add("version", "2");
			data.Add("eid", String.Join(",", ids));
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/clientnotification.do", data, responseCallback);
		}
		
		public static void ParseNotices(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{
				return;
			}
			
			if(JsonUtil.hasKey(jsonData, "items"))
			{	
				LitJson.JsonData items = jsonData["items"];
				for(int i = 0; i < items.Count; i++)
				{	
					LitJson.JsonData item = items[i];	
					string id = JsonUtil.getStringValue(item, "id");
					string content = JsonUtil.getStringValue(item, "content");
				}
			}
		}
		#endregion

		#region create table
		/// <summary>
		/// Parameters are renamed on the wire: tableType goes as gameCapacityId, betLevel as
		/// gameBetLevelId, and itemId as propertyid.
		/// </summary>
		public static void CreateGameTable(String name, int signupType, string pwd, int gameType, int tableType, int betLevel, int minBB, int maxBB, int tableAnte, long itemId, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("propertyid", itemId.ToString());
			data.Add("signupType", signupType.ToString());
			data.Add("password", pwd);
			data.Add("name", name);
			data.Add("gameTypeId", gameType.ToString());			
			data.Add("gameCapacityId", tableType.ToString());
			data.Add("gameBetLevelId", betLevel.ToString());
			data.Add("tableAnte", tableAnte.ToString());
			data.Add("minBb", minBB.ToString());
			data.Add("maxBb", maxBB.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/createtable.do", data, responseCallback);
		}
		
		/// <summary>
		/// Treats a result code above 100 as success. For example, 101 returns true, while 100
		/// returns false and takes msg from message. Bad JSON returns false with msg null.
		/// </summary>
		public static bool ParseCreateGameTable(string result, out string msg)
		{
			msg = null;
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{
				return false;
			}
			
			int code = JsonUtil.getIntValue(jsonData, "result");
			if(code > 100)
			{
				return true;
			}
			else 
			{
				msg = JsonUtil.getStringValue(jsonData, "message");
				return false;
			}
		}

		#endregion

		#region exchange award money

		/// <summary>
		/// The prize is identified by the pair of contest id and finishing rank, under
		/// contestPrizePK field names.
		/// </summary>
		public static void ExchangePrizeMoney(long contestId, int rank, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("contestPrizePK.contestId", contestId.ToString());
			data.Add("contestPrizePK.rank", rank.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/exchangeawardmoney.do", data, responseCallback);
		}

		/// <summary>
		/// success comes from the result key. msg comes from msg, or from extInfo.type when msg is
		/// null or empty and extInfo exists.
		/// </summary>
		public static bool ParseExchangePrizeMoney(string result, out string msg)
		{
			msg = null;
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{
				return false;
			}

			msg = JsonUtil.getStringValue(jsonData, "msg");
			bool success = JsonUtil.getBoolValue(jsonData, "result");

			if(string.IsNullOrEmpty(msg) && (JsonUtil.hasKey(jsonData, "extInfo")))
			{	
				LitJson.JsonData info = jsonData["extInfo"];
				msg = JsonUtil.getStringValue(info, "type");
			}

			return success;
		}

		#endregion

		#region commit personal award info

		/// <summary>
		/// The caller's values are appended after the common and prize-key fields.
		/// NameValueCollection.Add(NameValueCollection) appends rather than replaces, so a key
		/// already present, such as contestPrizePK.rank, ends up with both values joined by a
		/// comma.
		/// </summary>
		public static void CommitAward(long contestId, int rank, NameValueCollection values, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("contestPrizePK.contestId", contestId.ToString());
			data.Add("contestPrizePK.rank", rank.ToString());

			// merge two dictionary
			data.Add(values);

			HttpManager.PostDataToUrlAsync("https://game-server.example/json/saveawarduserinfo.do", data, responseCallback);
		}

		/// <summary>
		/// Same message fallback as ParseExchangePrizeMoney, but success is read from the success
		/// key instead of result.
		/// </summary>
		public static bool ParseCommitAward(string result, out string msg)
		{
			msg = null;
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{
				return false;
			}
			
			msg = JsonUtil.getStringValue(jsonData, "msg");
			bool success = JsonUtil.getBoolValue(jsonData, "success");

			if(string.IsNullOrEmpty(msg) && (JsonUtil.hasKey(jsonData, "extInfo")))
			{	
				LitJson.JsonData info = jsonData["extInfo"];
				msg = JsonUtil.getStringValue(info, "type");
			}

			return success;
		}

		#endregion

		#region get personal award info

		/// <summary>
		/// Asks for the stored award details of one contest and rank; the body goes raw to the
		/// caller.
		/// </summary>
		public static void GetAwardInfo(long contestId, int rank, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("contestPrizePK.contestId", contestId.ToString());
			data.Add("contestPrizePK.rank", rank.ToString());
			
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/getawardinfo.do", data, responseCallback);
		}

		public static void ParseAwardInfo(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{
				return;
			}

			try
			{
				if(JsonUtil.hasKey(jsonData, "hasConfirm"))
				{
					int hasConfirm = JsonUtil.getIntValue(jsonData, "hasConfirm");
					if(hasConfirm == 0)
					{
						bool canEchange = JsonUtil.getBoolValue(jsonData, "canEchangeMoney");
						long echangeMoney = JsonUtil.getLongValue(jsonData, "echangeMoney");
						LitJson.JsonData awards = jsonData["awards"];
						for(int i = 0; i < awards.Count; i++)
						{
							LitJson.JsonData item = awards[i];
							int id = JsonUtil.getIntValue(item, "id");
							string award = JsonUtil.getStringValue(item, "award");
							string imgurl = JsonUtil.getStringValue(item, "imgurl");
							int type = JsonUtil.getIntValue(item, "type");
						}
					}
					else if(hasConfirm == 1)
					{
						int operateType = JsonUtil.getIntValue(jsonData, "operateType");
						if(operateType == 0)
						{
							LitJson.JsonData info = jsonData["userinfo"];
							string createAt = JsonUtil.getStringValue(info, "createAt");
							long money = JsonUtil.getLongValue(info, "exchangeMoney");
						}
						else if(operateType == 1)
						{
							// get award info
							string awardName = string.Empty;
							int awardType = -1;
							LitJson.JsonData awards = jsonData["awards"];
							for(int i = 0; i < awards.Count; i++)
							{
								LitJson.JsonData item = awards[i];
								awardName = JsonUtil.getStringValue(item, "award");
								awardType = JsonUtil.getIntValue(item, "type");
								// only display one
								break;
							}
							
							// get user info
							LitJson.JsonData info = jsonData["userinfo"];
							if(awardType == 0)
							{
								// virtual goods
								string name = JsonUtil.getStringValue(info, "userFullname");
								string address = JsonUtil.getStringValue(info, "address");
								string phone = JsonUtil.getStringValue(info, "mobileNumber");
							}
							else if(awardType == 1)
							{
								// mobile charge card
								string name = JsonUtil.getStringValue(info, "userFullname");
								string phone = JsonUtil.getStringValue(info, "mobileNumber");
							}
							else if(awardType == 2)
							{
							}
							else if(awardType == 3)
							{
								// major virtual goods
								string name = JsonUtil.getStringValue(info, "userFullname");
								string rankInfo = JsonUtil.getStringValue(info, "rankInfo");
								string rankCard = JsonUtil.getStringValue(info, "rankCard");
								string phone = JsonUtil.getStringValue(info, "mobileNumber");
							}
							string createAt = JsonUtil.getStringValue(info, "createAt");
						}
					}
				}
			}
			catch (Exception)
			{

			}
		}

		#endregion

		#region table notice of new

		/// <summary>
		/// no is sent as the total field; the response goes raw to the caller.
		/// </summary>
		public static void GetTableNotification(int no, Action<HttpManagerCallback> responseCallback)
		{
			NameValueCollection data;
			SetCommonNameValue(out data);
			data.Add("total", no.ToString());
			HttpManager.PostDataToUrlAsync("https://game-server.example/json/getmobilenotif.do", data, responseCallback);
		}

		/// <summary>
		/// Returns the msg field, or null when the body does not parse.
		/// </summary>
		public static string ParseTableNotification(string result)
		{
			LitJson.JsonData jsonData;
			try
			{
				jsonData = LitJson.JsonMapper.ToObject(result);
			}
			catch (Exception)
			{
				return null;
			}
			return JsonUtil.getStringValue(jsonData, "msg");
		}

		#endregion
	}
}
