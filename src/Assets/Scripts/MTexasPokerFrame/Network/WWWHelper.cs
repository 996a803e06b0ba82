/*
 * Wraps the game client's HTTP calls as Unity coroutines. Almost every request method starts from
 * HttpHelper.SetCommonNameValue, adds its own fields, and hands the collection to POST, which
 * sends it as a form and reports back through a callback of (error, text). The request methods
 * contain no yield, so their fields are gathered as soon as they are called; the network work
 * starts only once the returned enumerator is run, for example with StartCoroutine. Some overloads
 * wrap that callback to hand back LitJson JsonData instead. The Parse methods read reply text and
 * write results into UI presenter singletons, and the download methods add a cache through
 * HttpCache or on disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using MTexasPokerUI;
using System.IO;
using System.Security;
using Mono.Xml;
using JsonData = LitJson.JsonData;
using UnityEngine; 

namespace MTexasPokerFrame
{
    /// <summary>
    /// Every member is static and the class keeps no field, so requests share no state here beyond
    /// the presenter singletons and caches they touch.
    /// </summary>
    public static class WWWHelper
    {
        /// <summary>
        /// Coroutine that sends data as a form POST and calls callback once the request ends, with
        /// (null, body) on success or (error, null) on failure. A null or empty collection sends an
        /// empty form. Because this is an iterator, none of the body runs until the enumerator is
        /// first advanced.
        /// </summary>
        public static IEnumerator POST(string url, NameValueCollection data, System.Action<string, string> callback)
        {
            // params_str gathers only the keys, each followed by '&', for the log line, and no
            // values are logged. For the keys userid and random it reads "userid&random&".
            string params_str = string.Empty;
            WWWForm form = new WWWForm();
            if (data != null && data.Count > 0)
            {
                // AllKeys lists each distinct key once. If a key was added several times,
                // data[key] returns all its values joined by commas, so two values 1 and 2 arrive
                // as the single field "1,2".
                foreach (string key in data.AllKeys)
                {
                    form.AddField(key, data[key]);
                    params_str += (key + "&");
                }
            }
            Debug.Log("WWWHelper >> " + url + "=>" + params_str);
            // Passing a form makes WWW send a POST, and the request starts as soon as the WWW is
            // constructed.
            WWW www = new WWW(url, form);
			// Yielding the WWW suspends the coroutine until the download completes or fails, so
			// error and text are read only after this point.
			yield return www;
            if (callback != null)
            {
                // A null error marks success, so callers can tell the two cases apart by testing
                // the first argument alone.
                if (www.error == null)
                {
					callback(www.error, www.text);
                }
                else
                {
                    callback(www.error, null);
                }
            }
            // Dispose runs only after the callback returns. Callbacks receive the body as a
            // string, never the request object.
            www.Dispose();
            www= null;
        }

        /// <summary>
        /// Same flow as POST, but with no form the WWW sends a GET. Any query string must already
        /// be part of url.
        /// </summary>
        public static IEnumerator GET(string url, System.Action<string, string> callback)
        {
            Debug.Log("Get url:" + url);
            // Without a form, WWW issues a GET.
            WWW www = new WWW(url);
            yield return www;
            if (callback != null)
            {
                if (www.error == null)
                {
                    callback(www.error, www.text);
                }
                else
                {
                    callback(www.error, null);
                }
            }
            www.Dispose();
            www = null;
        }

        /// <summary>
        /// Builds the registration form and returns POST's enumerator. It does not start from
        /// SetCommonNameValue, so only these five fields are sent.
        /// </summary>
        public static IEnumerator RegisterPlayer(string userName, string nickName, string pwd, System.Action<string, string> callback)
        {
            NameValueCollection data = new NameValueCollection();
            data.Add(HttpHelper.Key_spgt, "999_0");
            data.Add(HttpHelper.Key_ua, "ios");
            data.Add(HttpHelper.Key_username, userName);
            data.Add(HttpHelper.Key_usernick, nickName);
            data.Add(HttpHelper.Key_password, pwd);
            return POST( "https://api.example/json/register.do" , data,callback);
        }

        public static IEnumerator GetUserInfo(ulong userId, System.Action<string, string> callback)
        {
            NameValueCollection data;
            // SetCommonNameValue must assign its out argument, so it supplies the collection that
            // the fields below are added to. Every later request method starts the same way.
            HttpHelper.SetCommonNameValue(out data);

            data.Add(HttpHelper.Key_userid, userId.ToString());

            // A new Random per call draws a value from 0 to 9999, so otherwise identical request
            // bodies differ between calls. The parameterless Random is seeded from the clock, so
            // two calls made in the same instant can draw the same value.
            System.Random ran = new System.Random();
            int RandKey = ran.Next(0, 10000);
            data.Add(HttpHelper.Key_random, RandKey.ToString());

            return POST( "http://api.example/json/userinfo.do" , data, callback);
        }

        public static IEnumerator UpdateUserInfo(string name, string address, int gender, string phone, string email, System.Action<string, string> callback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // The fields use dotted server-side names. Birthday is always sent empty and both
            // region ids as "0", so this call offers no way to pass a birthday or a region.
            data.Add("userInfo.fullName", name);
            data.Add("userInfo.birthday", string.Empty);
            data.Add("userInfo.provinceId", "0");
            data.Add("userInfo.cityId", "0");
            data.Add("userInfo.address", address);
            // Gender is sent as text: 0 becomes "false", and any other value, negatives included,
            // becomes "true".
            data.Add("userInfo.gender", gender == 0 ? "false" : "true");
            data.Add("userInfo.mobileNumber", phone);
            data.Add("userInfo.email", email);
            data.Add("type", "basic");
            return POST( "http://api.example"  + "/json/userchange.do" , data, callback);
        }

        public static IEnumerator GetTotalNewMails(System.Action<string, string> callback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            return POST( "http://api.example"  + "/json/gettotal.do" , data, callback);
        }

        /// <summary>
        /// startIndex and pageSize are passed through as given, with no range check.
        /// </summary>
        public static IEnumerator GetMailList(int startIndex, int pageSize, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            data.Add("pagesize", pageSize.ToString());
            data.Add("startIndex", startIndex.ToString());
            return POST( "http://api.example"  + "/json/maillist.do"  , data, responseCallback);
        }

        public static IEnumerator UpdateMailStatus(int mailId, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            data.Add("mid", mailId.ToString());
            return POST( "http://api.example" + "/json/updatemailstatus.do" , data, responseCallback);
        }

        /// <summary>
        /// 兑换奖金赛
        /// </summary>
        public static IEnumerator exchangePrizeMoney(long contestId,int rank ,System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // contestId and rank are sent as the two parts of contestPrizePK. ExchangePrizeMoney
            // further down sends the same fields to the same endpoint.
            data.Add("contestPrizePK.contestId", contestId.ToString());
            data.Add("contestPrizePK.rank", rank.ToString());
            return POST( "http://api.example"  + "/json/exchangeawardmoney.do" , data, responseCallback);
        }

        public static IEnumerator DeleteMail(int mailId, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            data.Add("mid", mailId.ToString());
            return POST( "http://api.example"  + "/json/deletemail.do" , data, responseCallback);
        }

        public static IEnumerator DeleteAllMail(System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // mtype is fixed here, and callers cannot pass another value.
            data.Add("mtype", "9");
            return POST( "http://api.example"  + "/json/deleteallmail.do" , data, responseCallback);
        }

        public static IEnumerator GetMallGoods(int type, int startIndex, int pageSize, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // The type argument travels as marketGood.goodsType, alongside the usual paging pair
            // and a random value.
            data.Add("marketGood.goodsType", type.ToString());
            data.Add("pagesize", pageSize.ToString());
            data.Add("startIndex", startIndex.ToString());
            System.Random ran = new System.Random();
            int RandKey = ran.Next(0, 10000);
            data.Add(HttpHelper.Key_random, RandKey.ToString());
            return POST( "http://api.example"  + "/json/listmall.do" , data, responseCallback);
        }

        public static IEnumerator GetMyProperties(int type, int startIndex, int pageSize, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // Unlike the overload further down without a type parameter, this one adds no random
            // field. Both post to the same listing endpoint.
            data.Add("pagesize", pageSize.ToString());
            data.Add("startIndex", startIndex.ToString());
            return POST( "http://api.example"  + "/json/listproperty.do" , data, responseCallback);
        }

        public static IEnumerator BuyMallProperty(long goodsId, long amount, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // gid and amount are sent in decimal, followed by a random value as in GetUserInfo.
            data.Add("gid", goodsId.ToString());
            data.Add("amount", amount.ToString());
            System.Random ran = new System.Random();
            int RandKey = ran.Next(0, 10000);
            data.Add(HttpHelper.Key_random, RandKey.ToString());
            return POST( "http://api.example"  + "/json/mallbuy.do" , data, responseCallback);
        }

        public static IEnumerator SendProperty(long pid, long amount, ulong playerId, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // senduserid carries the receiving player's id. ExchangeProperty below uses the same
            // field names but always sends senduserid as "0".
            data.Add("propertyid", pid.ToString());
            data.Add("senduserid", playerId.ToString());
            data.Add("amount", amount.ToString());
            return POST( "http://api.example"  + "/json/sendproperty.do" , data, responseCallback);
        }
        /// <summary>
        /// 激活赛事卡
        /// </summary>
        public static IEnumerator ActivateContestCard(long pid, System.Action<string,string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            data.Add("propertyid", pid.ToString());
            return POST( "http://api.example"  + "/json/activecontestcard.do" , data, responseCallback);
        }

        public static IEnumerator SellDiamons(long amount, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // Both sell methods send the amount under the key value and differ only in their
            // endpoint.
            data.Add("value", amount.ToString());
            return POST( "http://api.example"  + "/json/consumetexas.do" , data, responseCallback);
        }

        public static IEnumerator SellStones(long amount, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            data.Add("value", amount.ToString());
            return POST( "http://api.example"  + "/json/consumestone.do" , data, responseCallback);
        }

        public static IEnumerator ExchangeProperty(long propertyId, long amount, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // Same three fields as SendProperty, but the caller does not choose a recipient.
            data.Add("amount", amount.ToString());
            data.Add("propertyid", propertyId.ToString());
            data.Add("senduserid", "0");
            return POST( "http://api.example"  + "/json/exchangeproperty.do" , data, responseCallback);
        }

        /// <summary>
        /// 消耗物品( 积分收费表)
        /// 消耗宝箱
        /// </summary>
        public static IEnumerator ConsumeProperty(long propertyId, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            data.Add("propertyid", propertyId.ToString());
            return POST( "http://api.example"  + "/json/consumeproperty.do" , data, responseCallback);
        }
        /// <summary>
        /// 每日领取宝箱
        /// </summary>
        public static IEnumerator GetDayDrawChest(System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);

            // No per-call field is added; only what SetCommonNameValue put in the collection is
            // sent.
            return POST( "http://api.example"  + "/json/daydrawchest.do" , data, responseCallback);
        }

        public static IEnumerator UpdateNick(string nick, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // The new nickname travels under the one-letter key s.
            data.Add("s", nick);
            return POST( "http://api.example"  + "/json/updatenick.do" , data, responseCallback);
        }

        public static IEnumerator GetIAPProducts(System.Action<string, string> responseCallback)
        {
            // Uses GET with no form, so the SetCommonNameValue fields are not sent and the
            // callback receives the raw text of the fetched script file.
            return GET( "http://api.example"  + "/flash/js/products_3.js", responseCallback);
        }

        /// <summary>
        /// IOS付款验证
        /// </summary>
        public static IEnumerator ValidateIAPReceipt(string receipt, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // The receipt string is sent unchanged in the receiptdata field.
            data.Add("receiptdata", receipt);
            return POST( "http://api.example"  + "/json/iospay.do" , data, responseCallback);
        }

        public static IEnumerator GetNotices(string[] ids, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // clientType, channel and version are the same fixed values on every call.
            data.Add("clientType", "test");
            data.Add("channel", "test");
            data.Add("version", "2");
            // ids are joined with commas, so {"3","7"} gives "3,7" and an empty array gives an
            // empty string. Because this method has no yield, a null ids makes string.Join throw
            // ArgumentNullException at call time, before any enumerator exists.
            data.Add("eid", string.Join(",",ids));
            return POST( "http://api.example"  + "/json/clientnotification.do" , data, responseCallback);
        }

        /// <summary>
        /// 创建游戏牌桌
        /// </summary>
        public static IEnumerator CreateGameTable(string name, int signupType, string pwd, int gameType, int tableType, int betLevel, int minBB, int maxBB, int tableAnte, long itemId, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            // Every table setting is sent as a decimal string. itemId goes out under propertyid,
            // and pwd is sent under password exactly as given.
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

            return POST( "http://api.example"  + "/json/createtable.do" , data, responseCallback);
        }

        /// <summary>
        /// 我的技术分析
        /// </summary>
        public static IEnumerator GetMyanalyse(ulong uid, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            data.Add(HttpHelper.Key_userid, uid.ToString());
            // GetRequestString is used here only so that a null result can be logged. POST still
            // sends data as a form whether or not query is null.
            string query = HttpManager.GetRequestString(data);
            if (query == null)
            {
                UnityEngine.Debug.LogError("url string is null");
            }
            return POST( "http://api.example"  + "/json/myanalytic.do?" , data, responseCallback);
        }
        //我的道具
        public static IEnumerator GetMyProperties(int startIndex, int pageSize, System.Action<string, string> responseCallback)
        {
            // This overload takes no type and adds a random value, unlike the first
            // GetMyProperties. Both hit the same listing endpoint.
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);

            data.Add("pagesize", pageSize.ToString());
            data.Add("startIndex", startIndex.ToString());
            System.Random ran = new System.Random();
            int RandKey = ran.Next(0, 10000);
            data.Add(HttpHelper.Key_random, RandKey.ToString());

            return POST( "http://api.example"  + "/json/listproperty.do" , data, responseCallback);
        }
       
        /// <summary>
        /// 兑换比赛奖金
        /// </summary>
        public static IEnumerator ExchangePrizeMoney(long contestId, int rank, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);

            // Same fields and endpoint as exchangePrizeMoney above. The two methods differ only in
            // the case of their names.
            data.Add("contestPrizePK.contestId", contestId.ToString());
            data.Add("contestPrizePK.rank", rank.ToString());

            return POST( "http://api.example"  + "/json/exchangeawardmoney.do" , data, responseCallback);
        }
        
        //保存领奖信息
        public static IEnumerator CommitAward(long contestId, int rank, NameValueCollection values, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);

            data.Add("contestPrizePK.contestId", contestId.ToString());
            data.Add("contestPrizePK.rank", rank.ToString());
            // The caller's values are merged into the common fields. A key present in both is sent
            // once, with its values comma-joined as described in POST.
            data.Add(values);

            return POST( "http://api.example"  + "/json/saveawarduserinfo.do" , data, responseCallback);
        }
        
        //获取领奖信息
        public static IEnumerator GetAwardInfo(long contestId, int rank, int awardType, System.Action<string, string> responseCallback)
        {
            NameValueCollection data;
            HttpHelper.SetCommonNameValue(out data);
            
            data.Add("contestPrizePK.contestId", contestId.ToString());
            data.Add("contestPrizePK.rank", rank.ToString());
            // awardType is sent under the key type, next to the two contestPrizePK parts.
            data.Add("type", awardType.ToString());
            return POST( "http://api.example"  + "/json/getawardinfo.do" , data, responseCallback);
        }
        #region TableNotification
        public static IEnumerator GetTableNotification(int no, System.Action<string, string> responseCallback){
			
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			// no is sent under the key total.
			data.Add("total",no.ToString());
			
			return POST( "http://api.example"  + "/json/getmobilenotif.do" , data, responseCallback);
		}
        #endregion
        /// <summary>
        /// Fetches url as bytes. It serves HttpCache's copy when GetData returns one, and stores
        /// each successful download there. Every path waits at least one frame before calling back,
        /// so callers see the same asynchronous timing whether the bytes came from the cache or
        /// from the network.
        /// </summary>
        public static IEnumerator DownloadFile(string url, Action<string, byte[]> callback)
        {
            if (string.IsNullOrEmpty(url))
            {
                // yield return 0 waits one frame. A null or empty url is then reported as the
                // error "invalid url" with no bytes.
                yield return 0;
                if (callback != null)
                {
                    callback("invalid url", null);
                }
            }
            else
            {
                // A null result is treated as a cache miss. Any non-null array, even an empty one,
                // is returned as a hit with no request made.
                byte[] bytes = HttpCache.GetInstance().GetData(url);
                if (bytes != null)
                {
                    yield return 0;
                    if (callback != null)
                    {
                        callback(null, bytes);
                    }
                }
                else
                {
                    WWW www = new WWW(url);
                    yield return www;
                    if (www.error == null)
                    {
                        // Only successful downloads are cached, so a url that failed is requested
                        // from the network again on the next call.
                        HttpCache.GetInstance().SetData(url, www.bytes);
                    }
                    if (callback != null)
                    {
                        if (www.error == null)
                        {
                            callback(www.error, www.bytes);
                        }
                        else
                        {
                            callback(www.error, null);
                        }
                    }
                    www.Dispose();
                    www = null;
                }
            }
        }

        public static IEnumerator DownloadTexture(string imageURL, Action<UnityEngine.Texture2D> callback)
        {
            if (string.IsNullOrEmpty(imageURL))
            {
                yield return 0;
                if (callback != null)
                {
                    callback(null);
                }
            }
            else
            {
                WWW www = new WWW(imageURL);
                yield return www;
                if (callback != null)
                {
                    callback(www.texture);
                }
                www.Dispose();
                www = null;
            }

        }

        public static bool SaveFile(string urlMd5Name)
        {
            return true;
        }

        /// <summary>
        /// Keeps one local file per url in a cache/Resources folder. The file is named with
        /// Utils.GetMD5_32 of the url plus ".png", whatever the content is. The callback receives
        /// that hash name rather than a full path, so callers must rebuild the path with the same
        /// folder rule. A url whose file already exists is never downloaded again.
        /// </summary>
        public static IEnumerator DownloadAndSaveFile(string url, Action<string, string> callback = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                yield return 0;
                if (callback != null)
                {
                    callback("invalid url", null);
                }
            }
            else
            {
                // The url is hashed as ASCII text, so the same url always maps to the same file
                // name.
                string fileMd5Name = Utils.GetMD5_32(url, System.Text.Encoding.ASCII);
                string localFilePath = null;
                // Android and iPhone players write under persistentDataPath. Every other platform,
                // the editor included, writes under dataPath.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    localFilePath = Application.persistentDataPath + "/cache/Resources/";
                }
                else
                {
                    localFilePath = Application.dataPath + "/cache/Resources/";
                }
                // Directory.CreateDirectory creates any missing folders along the path and does
                // nothing if the folder already exists.
                if (!Directory.CreateDirectory(localFilePath).Exists)
                {
                    Directory.CreateDirectory(localFilePath);
                }
                string fileName = fileMd5Name + ".png";
                localFilePath += fileName;
                // An existing file counts as a hit. The callback still waits one frame and then
                // receives the hash name with no error.
                if (File.Exists(localFilePath))
                {
                    if (fileName != null)
                    {
                        yield return 0;
                        if (callback != null)
                        {
                            Debug.Log("Get file from File.Exists.call callback");
                            callback(null, fileMd5Name);
                        }
                    }
                }
                else
                {
                    WWW www = new WWW(url);
                    yield return www;
                    if (www.error == null)
                    {
                        // Bytes are written only when error is null, so a failed download leaves
                        // no file and the next call tries the network again.
                        File.WriteAllBytes(localFilePath, www.bytes);
                    }
                    Debug.Log("Get file from server");
                    if (callback != null)
                    {
                        if (www.error == null)
                        {
							callback(null, fileMd5Name);
                        }
                        else
                        {
                            Debug.Log("file error: md5  " + fileMd5Name + "   url:" + url);
                            callback(www.error, null);
                        }
                    }
                    www.Dispose();
                    www = null;
                }
            }
        }

        /// <summary>
        /// Posts the entries of data as text fields, plus file as one binary part named fieldName
        /// with the given fileName and mimeType. If file is null, only the text fields go out. The
        /// callback follows the same (error, text) rule as POST.
        /// </summary>
        public static IEnumerator UploadFile(string url, NameValueCollection data, byte[] file, string fieldName, string fileName, string mimeType, System.Action<string,string>callback)
        {
            WWWForm form = new WWWForm();
            if (data != null)
            {
                foreach (string key in data.AllKeys)
                    form.AddField(key, data[key]);
            }
            if (file != null)
            {
                // AddBinaryData turns the form into a multipart upload, so the text fields and the
                // file travel in one request.
                form.AddBinaryData(fieldName, file, fileName, mimeType);
            }
            WWW www = new WWW(url, form);
            yield return www;
            if (callback != null)
            {
                if (www.error == null)
                {
                    callback(www.error, www.text);
                }
                else
                {
                    callback(www.error, null);
                }
            }
            www.Dispose();
            www = null;
        }



		/// <summary>
		/// Registers an account and hands back JsonData instead of raw text. On a transport error
		/// or a reply that is not valid JSON, responseCallback still gets called, with a new object
		/// whose msg holds either the error text or a fixed failure message. responseCallback is
		/// invoked without a null check, so it must be supplied.
		/// </summary>
		public static IEnumerator RegisterMTAccount(string username, string password, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add(HttpHelper.Key_username, username);
			data.Add(HttpHelper.Key_password, password);
			// The lambda runs when POST finishes and closes over responseCallback, turning the
			// (error, text) pair into a single JsonData.
			return POST( "https://api.example"  + "/app/register.do" , data,(error, response) => {
                if (error != null)
                {
						Debug.Log("WWWHelper.RegisterMTAccount  >> error:" + error);
                    JsonData failed = new JsonData();
                    failed["msg"] = error;
                    responseCallback(failed);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
                        responseCallback(result);
                    }
                    catch (Exception ex)
                    {
                        JsonData failed = new JsonData();
                        failed["msg"] = "注册失败";
                        responseCallback(failed);
                    }
                }
            });
		}

		/// <summary>
		/// Identifies the device rather than a user. SystemInfo.deviceUniqueIdentifier is sent as
		/// both clientmac and deviceid, together with fixed app, game, server and channel ids.
		/// </summary>
		public static IEnumerator QuickLoginMTAccount(System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("appid", "YOUR_APP_ID");
			data.Add("gameid", "128");
			data.Add("gameserverid", "1");
			data.Add("channelid", "201400000");
			data.Add("childchannel", "90215");
			data.Add("clientid", "YOUR_CLIENT_ID");
			string macStr = SystemInfo.deviceUniqueIdentifier;
			data.Add("clientmac", macStr);
			data.Add("deviceid", macStr);
			// ApplicationVersion and DevicesName are read when this method is called, not when the
			// request is later sent.
			data.Add("appversion", iAPToiOS.ApplicationVersion);
			data.Add("deviceostype", Config.DevicesName);
			return POST( "https://api.example"  + "/app/quicklogin.do" , data, responseCallback);
		}

		/// <summary>
		/// Sends the same fixed ids as QuickLoginMTAccount plus username and password, but without
		/// childchannel.
		/// </summary>
		public static IEnumerator LoginMTAccount(string username, string password, System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add(HttpHelper.Key_username, username);
			data.Add(HttpHelper.Key_password, password);
			data.Add("appid", "YOUR_APP_ID");
			data.Add("gameid", "128");
			data.Add("gameserverid", "1");
			data.Add("channelid", "201400000");
			data.Add("clientid", "YOUR_CLIENT_ID");
			string macStr = SystemInfo.deviceUniqueIdentifier;
			data.Add("clientmac", macStr);
			data.Add("deviceid", macStr);
			data.Add("appversion", iAPToiOS.ApplicationVersion);

			data.Add("deviceostype", Config.DevicesName);
			return POST( "https://api.example"  + "/app/login.do" , data, responseCallback);
		}

		/// <summary>
		/// Sends the new username and password with gameid and the device identifier as clientmac.
		/// None of the other login ids are added.
		/// </summary>
		public static IEnumerator BindMTAccount(string username, string password, System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add(HttpHelper.Key_username, username);
			data.Add(HttpHelper.Key_password, password);
			data.Add("gameid", "128");
			string macStr = SystemInfo.deviceUniqueIdentifier;
			data.Add("clientmac", macStr);
			return POST( "https://api.example"  + "/app/editusername.do" , data, responseCallback);
		}
		
		/// <summary>
		/// The old password goes under the usual password key and the new one under
		/// Key_password_new.
		/// </summary>
		public static IEnumerator ChangeMTPassword(string oldPwd, string newPwd, System.Action<string, string> callback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add(HttpHelper.Key_password, oldPwd);
			data.Add(HttpHelper.Key_password_new, newPwd);
			return POST("https://api.example" + "/app/changepwd.do", data, callback);

		}

		public static IEnumerator GetMTPayList(System.Action<string, string> responseCallback)
		{
			// A plain GET with no form, so none of the SetCommonNameValue fields are sent.
			return GET( "http://203.0.113.10:8100/api/ExchangeRateList.aspx?productId=com.example.app" , responseCallback);
		}

		/// <summary>
		/// Turns XML text into MtPayItem objects. Each direct child of the root tagged Item becomes
		/// one entry, and its child elements fill fields by exact, case-sensitive tag name. Unknown
		/// tags are ignored, and missing ones leave the field at its default. A malformed number
		/// makes int.Parse or float.Parse throw, and nothing here catches it.
		/// </summary>
		public static List<MtPayItem> ParseMtPayList(string xml)
		{
			List<MtPayItem> list = new List<MtPayItem>();
			MtPayItem item;

			Mono.Xml.SecurityParser xmlParser = new SecurityParser();
			xmlParser.LoadXml(xml);
			// SecurityParser loads the text into a SecurityElement tree. Only root.Children is
			// scanned, so items nested deeper than one level below the root are not read.
			SecurityElement root = xmlParser.ToXml();
			foreach (SecurityElement element in root.Children)
			{
				if (element.Tag == "Item")
				{
					item = new MtPayItem();
					foreach (SecurityElement e in element.Children)
					{
						if (e.Tag == "RateId")
						{
							item.RateId = int.Parse(e.Text);
						}
						else if( e.Tag == "ProductId")
						{
							item.ProductId = e.Text;
                            // ProductId is kept whole. ItemType is set only when the id splits on
                            // '_' into exactly three parts: "5_x_y" gives ItemType 5, while "5_x"
                            // or "5_x_y_z" leave it unset. A first part that is not an integer
                            // makes Convert.ToInt32 throw.
                            string[] pidArray = e.Text.Split('_');
                            if (pidArray.Length == 3)
                            {
                                item.ItemType = System.Convert.ToInt32(pidArray[0]);
                            }
						}
						else if (e.Tag == "Price")
						{
							// InvariantCulture makes "0.99" parse the same way on devices whose
							// locale uses a comma as the decimal separator.
							item.Price = float.Parse(e.Text, System.Globalization.CultureInfo.InvariantCulture);
						}
						else if (e.Tag == "Points")
						{
							item.Points = int.Parse(e.Text);
						}
						else if (e.Tag == "AddTime")
						{
							item.AddTime = e.Text;
						}
						else if (e.Tag == "Gift")
						{
							item.Gift = e.Text;
						}
						else if (e.Tag == "PriceName")
						{
							item.PriceName = e.Text;
						}
						else if (e.Tag == "Type")
						{
							item.Type = int.Parse(e.Text);
						}
					}
					// Each item is added after all its children are read, so the list keeps the
					// order of the Item elements in the XML.
					list.Add(item);
				}
			}
			return list;
		}

        public static IEnumerator GetMTPayUrl(string productId, float money, int productType, System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("appid", "YOUR_APP_ID");
			data.Add("gameid", "128");
			data.Add("gameserverid", "1");
			data.Add("channelid", "201490215");
			
			data.Add("productid", productId);
			data.Add("productCount", "1");
			// deviceid is sent empty here, and the device identifier goes out under mac instead.
			data.Add("deviceid", string.Empty);
			// money is formatted with InvariantCulture, so 6.5f always becomes "6.5" and never
			// "6,5".
			data.Add("ordermoney", money.ToString(System.Globalization.CultureInfo.InvariantCulture));
			data.Add("clientid", "YOUR_CLIENT_ID");
			data.Add("producttype", productType.ToString());
            string macStr = SystemInfo.deviceUniqueIdentifier;

			data.Add("mac", macStr);

			return POST( "http://api.example"  + "/app/pay.do" ,data,responseCallback  );
		}

		/// <summary>
		/// Checks the coins award status.领取状态 1激活 0未激活 
		/// </summary>
		/// <returns>The coins award status.协议返回类型 { "result":{"1":1,"2":1,"3":1} }</returns>
		public static IEnumerator CheckCoinsAwardStatus(int type, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("type", type.ToString());
			// Only a reply that parses reaches responseCallback. A transport error is just logged,
			// and a parse failure is dropped, with no call in either case.
			return POST( "http://api.example"  + "/json/getmtsendmoneydata.do" , data,(error, response) => {
                if (error != null)
                {
						Debug.Log("WWWHelper.CheckCoinsAwardStatus  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
                        responseCallback(result);
                    }
                    catch (Exception ex)
                    {
					}
				}
			});
		}

		/// <summary>
		/// Gets the friend.所有的信息都是这个协议返回的.在DataManager.PutFriend处理 例如在线,在玩,头像
		/// </summary>
		/// <param name="firendID">Firendid.</param>
		/// <param name="responseCallback">协议返回 { "status":0, "thumbnailCode":2, "thumbnail":"007dbcm0adio63f6x2dlkz307c111ja0.jpg",  "gameStatus":{ "CurrentTableName":"GOOOOOOOOODLUCK", "CurrentTableType":0, "CurrentTableStatus":2 }, "competitionStatus":{ "CurrentCompetitionContestName":"比赛分组 - 第1期 - 级别  0 ", "CurrentCompetitionStatus":1 } }</param>
		public static IEnumerator GetFriend(ulong firendID, System.Action<JsonData> responseCallback)
		{
            NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
            data.Add("uid", firendID.ToString());
			return POST( "http://api.example"  + "/json/userpublic.do" , data,(error, response) => {
				if (error != null)
                {
						Debug.Log("GetFriend  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						// Before calling back, the reply refreshes FriendsPresenter's cached
						// Player for this id, if it has one: money from totalmoney, LineStatus
						// from status, and the thumbnail code and url.
						Player player = MTexasPokerUI.FriendsPresenter.Instance.getPlayerByUserId(firendID);
						if(player != null){
							int lineStatus = JsonUtil.getIntValue(result, "status");
							int tnCode = JsonUtil.getIntValue(result, "thumbnailCode");
							string tnUrl = JsonUtil.getStringValue(result, "thumbnail");
							long n = JsonUtil.getLongValue(result, "totalmoney");
							player.setMoney (n);
							player.LineStatus = lineStatus;
							player.setThumbnailCode(tnCode);
							player.setThumbnailURL(tnUrl);
						}

						// Here responseCallback is called whether or not a cached Player was
						// found, and it may be null.
						if(responseCallback != null)
						{
							responseCallback(result);
						}
                    }
                    catch (Exception ex)
                    {
					}
				}
			});
		}
		/// <summary>
		/// Gets the friend analytic.
		/// </summary>
		/// <returns>The friend analytic.</returns>
		/// <param name="uid">Uid.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator GetFriendAnalytic(ulong uid, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("uid", uid.ToString());
			
			// The query string is built only for the log line below. The request itself posts data
			// as a form to the endpoint without a query.
			string query  = HttpManager.GetRequestString(data);
			if(query == null){
				UnityEngine.Debug.LogError("url string is null");
			}
			Debug.Log("GetFriendAnalytic url:" +  "http://api.example"  + "/json/myanalytic.do?" + query);
			
			return POST( "http://api.example"  + "/json/myanalytic.do" , data,(error, response) => {
                Debug.Log("GetFriendAnalytic:" + response);
                if (error != null)
                {
					Debug.Log("GetFriendAnalytic  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						// responseCallback is invoked without a null check, so it must be
						// supplied.
						responseCallback(result);
					}
                    catch (Exception ex)
                    {
					}
				}
			});
		}

		/// <summary>
		/// Gets the friend info.备用接口
		/// </summary>
		/// <param name="uid">User id.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator GetFriendInfo(ulong uid, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			// The user is named here by friendId, not uid.
			data.Add("friendId", uid.ToString());
			
			string query  = HttpManager.GetRequestString(data);
			if(query == null){
				UnityEngine.Debug.LogError("url string is null");
				}else{
					Debug.Log("GetFriendInfo:" +  "http://api.example"  + "/json/friendinfo.do?" + query);
				}
			
			return POST( "http://api.example"  + "/json/friendinfo.do" , data,(error, response) => {
                Debug.Log("GetFriendInfo:" + response);
                if (error != null)
                {
					Debug.Log("GetFriendInfo  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						Player player = MTexasPokerUI.FriendsPresenter.Instance.getPlayerByUserId(uid);
						if(player != null){
							int lineStatus = JsonUtil.getIntValue(result, "status");
							int tnCode = JsonUtil.getIntValue(result, "thumbnailCode");
							string tnUrl = JsonUtil.getStringValue(result, "thumbnail");
							long n = JsonUtil.getLongValue(result, "totalmoney");
							string nick = JsonUtil.getStringValue(result, "usernick");
							
							player.setMoney (n);
							player.LineStatus = lineStatus;
							player.setThumbnailCode(tnCode);
							player.setThumbnailURL(tnUrl);
							player.setNick(nick);
							// Unlike GetFriend, responseCallback runs only when FriendsPresenter
							// has a Player for uid, and only after that player's nick is also set
							// from usernick.
							if(responseCallback != null)
							{
								responseCallback(result);
							}
						}
						
					}
                    catch (Exception ex)
                    {
					}
				}
			});
		}
		
		/// <summary>
		/// Adds the friend.添加好友 user/friend
		/// </summary>
		/// <param name="friendid">Friendid.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator AddFriend(string friendid, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("friendId", friendid);
			// As with the other JsonData wrappers, only a reply that parses is passed on. Errors
			// are logged and parse failures dropped, with no callback.
			return POST( "http://api.example"  + "/json/addfriend.do" , data,(error, response) => {
                if (error != null)
                {
					Debug.Log("DeleteFriend  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
					}
                    catch (Exception ex)
                    {
					}
				}
			});
		}
		/// <summary>
		/// Gets the GGK_ count.领取刮刮卡数
		/// </summary>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_Count(System.Action<JsonData> responseCallback)
		{
			// Two overloads share this endpoint. This one parses the reply into JsonData itself,
			// while the string overload below leaves parsing to the caller, for example through
			// ParseGetGGK_Count.
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/getguaguakacount.do" , data,(error, response) => {
                if (error != null)
                {
					Debug.Log("DeleteFriend  >> error:" + error);
                }
                else
                {
                    try
					{
						JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
					}
                    catch (Exception ex)
                    {
					}
				}
			});
		}
		/// <summary>
		/// Gets the GGK_ next time.
		/// </summary>
		/// <returns>The GGK_ next time.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_NextTime(System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/getguaguakanexttime.do" , data, responseCallback);
		}

		/// <summary>
		/// Parses the GGK_ next time.
		/// </summary>
		/// <returns>The GGK_ next time.</returns>
		/// <param name="result">Result.</param>
		public static double ParseGetGGK_NextTime(string result)
		{
			// Reads second as an int and widens it to double. Text that is not valid JSON logs the
			// exception and gives 0.
			JsonData jd;
			
			try
			{
				jd = LitJson.JsonMapper.ToObject(result);
				
			}
			catch (Exception e) {
				Debug.Log(e);
				return 0;
			}
			return JsonUtil.getIntValue(jd, "second");
		}
		/// <summary>
		/// Gets the GGK_ count.刮刮卡
		/// </summary>
		/// <returns>The GGK_ count.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_Count(System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/getguaguakacount.do" , data, responseCallback);
		}

		/// <summary>
		/// Returns a one-element list holding count and also stores that value in GGLPresenter's
		/// AwardOwnedCount. Invalid JSON logs the exception and returns null, leaving the presenter
		/// unchanged.
		/// </summary>
		public static List<int> ParseGetGGK_Count(string result)
		{
			JsonData jd;
			
			try
			{
				jd = LitJson.JsonMapper.ToObject(result);

			}
			catch (Exception e) {
				Debug.Log(e);
				return null;
			}
			Debug.Log("GuaGua: " + result);

			List<int> counts = new List<int>();
            int ownCount = JsonUtil.getIntValue(jd, "count");
            MTexasPokerUI.GGLPresenter.Instance.AwardOwnedCount = ownCount;

            counts.Add(ownCount);
            return counts;
		}
		/// <summary>
		/// Gets the GGK_ ticket.
		/// </summary>
		/// <returns>The GGK_ ticket.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_Ticket(System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/guaguaka.do" , data,(error, response) => {
                if (error != null)
                {
					Debug.Log("DeleteFriend  >> error:" + error);
                }
                else
                {
					try
					{
						JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
					}
					catch (Exception ex)
					{
					}
				}
			});
		}
		/// <summary>
		/// Gets the GGK_ ticket.
		/// </summary>
		/// <returns>The GGK_ ticket.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_Ticket(System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/guaguaka.do" , data, responseCallback);
		}


		/// <summary>
		/// Parses the GGK_ ticket.
		/// </summary>
		/// <returns>The GGK_ ticket.</returns>
		/// <param name="result">Result.</param>
		public static List<int> ParseGetGGK_Ticket(string result)
		{
			UnityEngine.Debug.Log("ParseGetGGK_Ticket:" + result);
			JsonData jd;
			
			try
			{
				jd = LitJson.JsonMapper.ToObject(result);
				
			}
			catch (Exception e) {
				Debug.Log(e);
				return null;
			}
			// The list always holds two entries in a fixed order: index 0 is hjid and index 1 is
			// awardId.
			List<int> ret = new List<int>();
			int hjId = JsonUtil.getIntValue(jd, "hjid");
			int award = JsonUtil.getIntValue(jd, "awardId");
			ret.Add(hjId);
			ret.Add(award);
			return ret;
		}
		/// <summary>
		/// Gets the GGK_ award.
		/// </summary>
		/// <returns>The GGK_ award.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_Award(System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/getallguaguakaaward.do" , data,(error, response) => {
                if (error != null)
                {
					Debug.Log("DeleteFriend  >> error:" + error);
                }
                else
                {
					try
					{
						JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
					}
					catch (Exception ex)
					{
					}
				}
			});
		}
		
		/// <summary>
		/// Gets the GGK_ award.
		/// </summary>
		/// <returns>The GGK_ award.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_Award(System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/getallguaguakaaward.do" , data, responseCallback);
		}

		/// <summary>
		/// Parses the GGK_ award.刮刮卡奖品信息
		/// </summary>
		/// <param name="result">Result.</param>
		public static void ParseGetGGK_Award(string result)
		{
			JsonData jd;
			
			try
			{
				jd = LitJson.JsonMapper.ToObject(result);
				
			}
			catch (Exception e) {
				Debug.Log(e);
				return;
			}
			
			// Nothing changes unless awards is an array. AwardsList is then cleared first, so it
			// ends up holding only this reply's awards.
			JsonData jds = jd["awards"];
			if (jds != null && jds.IsArray)
			{
                MTexasPokerUI.GGLPresenter.Instance.AwardsList.Clear();//刮刮卡奖品信息列表框

				for (int i = 0; i < jds.Count; i ++ )
				{
					MTexasPokerUI.AwardItem item = new MTexasPokerUI.AwardItem();
					item.id = JsonUtil.getIntValue(jds[i], "id");
					item.url = JsonUtil.getStringValue(jds[i], "imgurl");
					// An award without a name key gets a fixed default name rather than an empty
					// one.
					if (JsonUtil.hasKey(jds[i], "name"))
					{
						item.name = JsonUtil.getStringValue(jds[i], "name");
					}
					else
					{
						item.name = "MT金币";
					}
                    // Contains uses AwardItem's equality, so an entry the list already treats as
                    // equal is not added a second time.
                    if (!MTexasPokerUI.GGLPresenter.Instance.AwardsList.Contains(item))
                    {
                        MTexasPokerUI.GGLPresenter.Instance.AwardsList.Add(item);
					}
				}
			}
		}
		
		/// <summary>
		/// Gets the GGK_ confirm.
		/// </summary>
		/// <returns>The GGK_ confirm.</returns>
		/// <param name="awarid">Awarid.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getGGK_Confirm(string awarid, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			// awarid is sent unchanged under awardId.
			data.Add("awardId", awarid);
			return POST( "http://api.example"  + "/json/sendguaguakaaward.do" , data,(error, response) => {
				if (error != null)
				{
					Debug.Log("DeleteFriend  >> error:" + error);
				}
				else
				{
					try
					{
						JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
						
					}
					catch (Exception ex)
					{
						
					}
				}
			});
		}
		
		#region ok
		/// <summary>
		/// Searchs the player by key word.
		/// </summary>
		/// <returns>The player by key word.</returns>
		/// <param name="keyword">Keyword.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator SearchPlayerByKeyWord(string keyword, System.Action<string, string> responseCallback)
		{

			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("friendNick", keyword);
			// Paging comes from PlayerSearchPresenter's PageNo and PageSize, which ParseListPlayer
			// overwrites from each reply. The next search therefore sends the values the server
			// last returned.
			data.Add("startIndex",MTexasPokerUI.PlayerSearchPresenter.Instance.PageNo.ToString());
			data.Add("pagesize",MTexasPokerUI.PlayerSearchPresenter.Instance.PageSize.ToString());
			
			return POST( "http://api.example"  + "/json/searchfriend.do" , data, responseCallback);
		}
		#endregion
		/// <summary>
		/// Reads one page of search results. The paging fields are written back into
		/// PlayerSearchPresenter, and each element of items becomes a new Player with only nick and
		/// user id set. Invalid JSON logs and returns null, and an items value that is not an array
		/// gives an empty list.
		/// </summary>
		public static List<Player> ParseListPlayer(string result)
		{
			JsonData jd;
			
			try
			{
				jd = LitJson.JsonMapper.ToObject(result);
				
			}
			catch (Exception e) {
				Debug.Log(e);
				return null;
			}
			Debug.Log("ParseListPlayer:" + result);
            int pageSize = JsonUtil.getIntValue(jd, "pagesize");
            int pageNo = JsonUtil.getIntValue(jd, "startIndex");
            int totalCount = JsonUtil.getIntValue(jd, "totalCount");

            MTexasPokerUI.PlayerSearchPresenter.Instance.PlayerCount = totalCount;
			MTexasPokerUI.PlayerSearchPresenter.Instance.PageNo = pageNo;
			MTexasPokerUI.PlayerSearchPresenter.Instance.PageSize = pageSize;


			List<Player> ret = new List<Player>();
			
			JsonData jds = JsonUtil.getDataValue(jd, "items");
			
			if (jds.IsArray)
			{
				for (int i = 0; i < jds.Count; i ++ )
				{
                    ulong uid = JsonUtil.getULongValue(jds[i], "userid");
					string nick = JsonUtil.getStringValue(jds[i], "usernick");
                    Player player = new Player();
                    player.setNick(nick);
                    player.setUserId(uid);
                    ret.Add(player);
				}
			}
			return ret;
		}

		/// <summary>
		/// Adds the friend.玩家搜索界面的加好友
		/// </summary>
		/// <returns>The friend.</returns>
		/// <param name="friendid">Friendid.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator AddFriend(string friendid, System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("friendId", friendid);
			return POST( "http://api.example"  + "/json/addfriend.do" , data, responseCallback);
		}

		public static IEnumerator DeleteFriend(ulong friendid, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("friendId", friendid.ToString());
			return POST( "http://api.example"  + "/json/deletefriend.do" , data,(error, response) => {
                if (error != null)
                {
						Debug.Log("DeleteFriend  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
					}
                    catch (Exception ex)
                    {
					}
				}
			});
		}
		/// <summary>
		/// Agrees the apply.dealTask.do
		/// </summary>
		/// <param name="friendid">Friendid.</param>
		/// <param name="msgID">Message I.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator RequestFriend(bool approve, long friendid, long msgID, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("friendId", friendid.ToString());
			data.Add("messageId",msgID.ToString());
			// approve chooses the endpoint: true posts to approvefriend and false to refusefriend,
			// both with the same friendId and messageId fields.
			return POST( "http://api.example"  + (approve ?  "/json/approvefriend.do" : "/json/refusefriend.do"), data,(error, response) => {
                if (error != null)
                {
					Debug.Log("approvefriend  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
					}
                    catch (Exception ex)
                    {
					}
				}
			});
		}

		public static IEnumerator GetQueryFriends(int startIndex,System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("startIndex", startIndex.ToString());
			// The page size is always 50, and only startIndex comes from the caller.
			data.Add("pagesize", "50");
			return POST( "http://api.example"  +"/json/queryfriends.do" , data,(error, response) => {
                if (error != null)
                {
					Debug.Log("GetFriendAnalytic  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						int errCode = JsonUtil.getIntValue(result, "errCode");
						// Only errCode 0 touches FriendsPresenter. responseCallback is still
						// called with the parsed reply whatever the code.
						if(errCode == 0)
						{
							MTexasPokerUI.FriendsPresenter.Instance.FriendsCount= JsonUtil.getIntValue(result, "totalCount");
							if(JsonUtil.hasKey(result, "items"))
							{
								// Friends is created on first use and then cleared, so after this
								// reply it holds only this page's players, not those of earlier
								// pages.
								if(MTexasPokerUI.FriendsPresenter.Instance.Friends == null)
								{
									MTexasPokerUI.FriendsPresenter.Instance.Friends = new System.Collections.ArrayList();
								}
								MTexasPokerUI.FriendsPresenter.Instance.Friends.Clear();//好友列表框
								JsonData items = result["items"];
								for(int i = 0; i < items.Count; i++)
								{
									Player player = new Player();
									
									JsonData pdata = items[i];
									
									string un = JsonUtil.getStringValue(pdata, "usernick");
									ulong uid = JsonUtil.getULongValue(pdata, "userid");
									string tnURL = JsonUtil.getStringValue(pdata, "thumbnail");
									player.setNick(un);
									player.setUserId(uid);
									player.setThumbnailURL(tnURL);
									// Every listed friend gets thumbnail code 2, alongside the url
									// from thumbnail.
									player.setThumbnail(2);
									// Contains relies on Player's equality, so an entry that
									// Player treats as equal is skipped.
									if(!MTexasPokerUI.FriendsPresenter.Instance.Friends.Contains(player))
									{
										MTexasPokerUI.FriendsPresenter.Instance.Friends.Add(player);
									}
								}
							int totalCount = JsonUtil.getIntValue(result, "totalCount");

							MTexasPokerUI.FriendsPresenter.Instance.FriendsCount = totalCount;
							// FliterFriend runs last, after the list has been rebuilt and
							// FriendsCount set.
							MTexasPokerUI.FriendsPresenter.Instance.FliterFriend();
							}
						}
						responseCallback(result);
					}
                    catch (Exception ex)
                    {
					}
				}
			});
		}
		/// <summary>
		/// Gets the MT bast data.
		/// </summary>
		/// <returns>The MT bast data.</returns>
		/// <param name="uiserid">Uiserid.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator getMTBastData(ulong uiserid, System.Action<JsonData> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("userid", uiserid.ToString());
			// userid is written here as a literal key, while the other user lookups use
			// HttpHelper.Key_userid.
			return POST( "http://api.example"  + "/json/getmtbestdata.do" , data,(error, response) => {
				if (error != null)
				{
					Debug.Log("WWWHelper.getMTBastData  >> error:" + error);
				}
				else
				{
					try
					{
						JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
					}
					catch (Exception ex)
					{
					}
				}
			});
		}
		
		/// <summary>
		/// Gets the friend rank.排行榜
		/// </summary>
		/// <returns>The friend rank.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator GetFriendRank(System.Action<JsonData> responseCallback)
		{
			
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/getmtfriendrank.do" , data,(error, response) => {
                if (error != null)
                {
						Debug.Log("GetFriendRank  >> error:" + error);
                }
                else
                {
                    try
                    {
                        JsonData result = LitJson.JsonMapper.ToObject(response);
						responseCallback(result);
                    }
                    catch (Exception ex)
                    {
					}
				}
			});
		}
		
		#region Portrait(Cartoon)
		/// <summary>
		/// Lists the MT cartoons.
		/// </summary>
		/// <returns>The MT cartoons.</returns>
		/// <param name="startIndex">Start index.</param>
		/// <param name="pagesize">Pagesize.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator ListMTCartoons(int startIndex, int pagesize, System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("startIndex", startIndex.ToString());
			data.Add("pagesize", pagesize.ToString());
			
			return POST( "http://api.example"  + "/json/listmtcartoons.do" , data, responseCallback);
		}
		
		/// <summary>
		/// Buys the MT user cartoon.
		/// </summary>
		/// <returns>The MT user cartoon.</returns>
		/// <param name="cartoon_id">Cartoon_id.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator BuyMTUserCartoon(int cartoon_id,  System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("cartoonId", cartoon_id.ToString());
			
			return POST( "http://api.example"  + "/json/buymtusercartoon.do" , data, responseCallback);
		}
		
		/// <summary>
		/// Parses the buy MT user cartoon.
		/// </summary>
		/// <returns><c>true</c>, if buy MT user cartoon was parsed, <c>false</c> otherwise.</returns>
		/// <param name="result">Result.</param>
		public static bool ParseBuyMTUserCartoon(string result)
		{
			try
			{
				JsonData jd = LitJson.JsonMapper.ToObject(result);
				int r = JsonUtil.getIntValue(jd, "result");
				int id = JsonUtil.getIntValue(jd, "cartoon_id");
				string thumb = JsonUtil.getStringValue(jd, "frontface");
				string large = JsonUtil.getStringValue(jd, "large");
				
				// Only result 1 changes state. The id becomes PortraitPresenter's DefaultId, it
				// replaces the current player's entry in DictUserID2PortraitID only if one already
				// exists (no entry is added), and its DictPortrait item gets both urls and owned =
				// true.
				if (r == 1)
				{
					//此处购买的头像是给自己使用的
					MTexasPokerUI.PortraitPresenter.Instance.DefaultId = id;
					int playId=GameContext.Instance.Player.getID();
					if(MTexasPokerUI.PortraitPresenter.Instance.DictUserID2PortraitID.ContainsKey(playId))
					{
						MTexasPokerUI.PortraitPresenter.Instance.DictUserID2PortraitID[playId] = id;
					}
					// If DictPortrait has no entry for id, the indexer throws and the method
					// returns false from below, after DefaultId and the user mapping have already
					// been set.
					MTexasPokerUI.PortraitPresenter.Instance.DictPortrait[id].frontFaceUrl=thumb;//购买的头像的链接地址 
					MTexasPokerUI.PortraitPresenter.Instance.DictPortrait[id].largeUrl=large;//购买的头像的链接地址 
					
					MTexasPokerUI.PortraitPresenter.Instance.DictPortrait[id].owned = true;//是否已经购买的标示 
				}
				// Returns true only for result 1. Invalid JSON, or any exception above, returns
				// false.
				return r == 1;
			}
			catch (Exception ex)
			{
				
			}
			return false;
		}
		/// <summary>
		/// Sets the MT user cartoon.
		/// </summary>
		/// <returns>The MT user cartoon.</returns>
		/// <param name="cartoon_id">Cartoon_id.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator SetMTUserCartoon(int cartoon_id,  System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("cartoonId", cartoon_id.ToString());
			return POST("http://api.example" + "/json/setmtusercartoon.do", data, responseCallback);
		}
		
		/// <summary>
		/// Parses the set MT user cartoon.
		/// </summary>
		/// <returns><c>true</c>, if set MT user cartoon was parsed, <c>false</c> otherwise.</returns>
		/// <param name="result">Result.</param>
		public static bool ParseSetMTUserCartoon(string result)
		{
			try
			{
				
				JsonData jd = LitJson.JsonMapper.ToObject(result);
				int r = JsonUtil.getIntValue(jd, "result");
				int id = JsonUtil.getIntValue(jd, "cartoon_id");
				string thumb = JsonUtil.getStringValue(jd, "frontface");
				string large = JsonUtil.getStringValue(jd, "large");
				
				if (r == 1)
				{
					MTexasPokerUI.PortraitPresenter.Instance.DefaultId = id;
					int playId=GameContext.Instance.Player.getID();
					if(MTexasPokerUI.PortraitPresenter.Instance.DictUserID2PortraitID.ContainsKey(playId))
					{
						MTexasPokerUI.PortraitPresenter.Instance.DictUserID2PortraitID[playId] = id;
					}
					// C# allows assigning members through a dictionary indexer, as
					// ParseBuyMTUserCartoon does, only when the value is a class. PortraitItem is
					// therefore a reference type, and editing item changes the stored entry.
					MTexasPokerUI.PortraitItem item = MTexasPokerUI.PortraitPresenter.Instance.DictPortrait[id];
					item.frontFaceUrl = thumb;
					item.largeUrl = large;
					item.owned = true;
				}
				return r == 1;
			}
			catch (Exception ex)
			{
				
			}
			return false;
		}

		public static IEnumerator GetMTUserSomeCartoonByUserId(ulong userId,System.Action<string, string> responseCallback)
		{

			NameValueCollection data;

			HttpHelper.SetCommonNameValue(out data);
			data.Add(HttpHelper.Key_userid, userId.ToString());
			
			System.Random ran = new System.Random();
			int RandKey = ran.Next(0, 10000);
			data.Add(HttpHelper.Key_random, RandKey.ToString());
			
			return POST( "http://api.example"  + "/json/getmtthumbnailbyuserid.do" , data, responseCallback);
		}
		/// <summary>
		/// Records uid → frontface in MailPresenter's UserPortraitDict, adding a new entry or
		/// overwriting an existing one. It returns false only when frontface is null or empty.
		/// </summary>
		public static bool ParseGetMTSomeUserCartoon(string result)
		{
			UnityEngine.Debug.Log("ParseGetMTSomeUserCartoon:" + result);
            try
            {

                JsonData jd = LitJson.JsonMapper.ToObject(result);
                ulong userId = JsonUtil.getULongValue(jd, "uid");
                string thumb = JsonUtil.getStringValue(jd, "frontface");
                if (string.IsNullOrEmpty(thumb))
                {
                    return false;
                }
                if (MTexasPokerUI.MailPresenter.Instance.UserPortraitDict.ContainsKey(userId))
                {
                    MTexasPokerUI.MailPresenter.Instance.UserPortraitDict[userId] = thumb;

                }
                else
                {
                    MTexasPokerUI.MailPresenter.Instance.UserPortraitDict.Add(userId, thumb);
                }
            }
            catch (Exception ex)
            {

            }
			return true;
		}

		/// <summary>
		/// Sends the same fields to the same endpoint as GetMTUserSomeCartoonByUserId, including a
		/// fresh random value.
		/// </summary>
		public static IEnumerator GetMTUserCartoonByUserId(ulong userId,System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add(HttpHelper.Key_userid, userId.ToString());
			
			System.Random ran = new System.Random();
			int RandKey = ran.Next(0, 10000);
			data.Add(HttpHelper.Key_random, RandKey.ToString());
			
			return POST( "http://api.example"  + "/json/getmtthumbnailbyuserid.do" , data, responseCallback);
		}
		/// <summary>
		/// There is no try here, so text that is not valid JSON throws to the caller.
		/// </summary>
		public static string ParseGetMTUserCartoonByUserId(string result)
		{
			UnityEngine.Debug.Log("ParseGetMTUserCartoonByUserId:" + result);

			JsonData jd = LitJson.JsonMapper.ToObject(result);
			return JsonUtil.getStringValue(jd, "frontface");
		}
		/// <summary>
		/// Gets the MT user cartoon.根据playerID取头像
		/// </summary>
		/// <returns>The MT user cartoon.</returns>
		/// <param name="userId">User id.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator GetMTUserCartoon(ulong userId,System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add(HttpHelper.Key_userid, userId.ToString());
			
			System.Random ran = new System.Random();
			int RandKey = ran.Next(0, 10000);
			data.Add(HttpHelper.Key_random, RandKey.ToString());
			
			return POST( "http://api.example"  + "/json/getmtusercartoon.do" , data, responseCallback);
		}		
		/// <summary>
		/// Gets the MT cartoon details.
		/// </summary>
		/// <returns>The MT cartoon details.</returns>
		/// <param name="cartoon_id">Cartoon_id.</param>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator GetMTCartoonDetails(int cartoon_id, System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			data.Add("cartoonId", cartoon_id.ToString());
			
			return POST( "http://api.example"  + "/json/getmtcartoonbyid.do" , data, responseCallback);
		}

		/// <summary>
		/// Parses the vector2.
		/// </summary>
		/// <returns>The vector2.</returns>
		/// <param name="str">String.</param>
		public static UnityEngine.Vector2 parseVector2(string str)
		{
			// Expects "x,y": "1.5,2" gives (1.5, 2) whatever the device locale. Null, empty, or
			// any number of parts other than two gives Vector2.zero, and a part that is not a
			// number makes float.Parse throw.
			if (string.IsNullOrEmpty(str))
			{
				return UnityEngine.Vector2.zero;
			}
			
			string[] strs = str.Split(',');
			if (strs.Length == 2)
			{
				return new UnityEngine.Vector2(float.Parse(strs[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(strs[1], System.Globalization.CultureInfo.InvariantCulture));
			}
			
			return UnityEngine.Vector2.zero;
		}
		#endregion

		#region Event
		/// <summary>
		/// Requests the prepare pic.借入口大图
		/// </summary>
		/// <returns>The prepare pic.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator RequestPreparePic(System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			return POST( "http://api.example"  + "/json/getresources.do" , data,responseCallback);
		}
		
		
		/// <summary>
		/// Parses the mt pic list.
		/// </summary>
		/// <returns>The mt pic list.</returns>
		/// <param name="result">Result.</param>
		public static List<string> ParseMtPicList(string result)
		{
			// Invalid JSON logs the exception and returns null. Otherwise the urls in resources
			// are returned in order, and when resources is an array, EventPresenter's EventsList
			// is also cleared.
			JsonData jd;
			
			try
			{
				jd = LitJson.JsonMapper.ToObject(result);
				
			}
			catch (Exception e) {
				Debug.Log(e);
				return null;
			}
			

			Debug.Log("ParseMtPicList:" + result);
			List<string> ret = new List<string>();
			
			JsonData items = JsonUtil.getDataValue(jd, "resources");
			
			if (items.IsArray)
			{
				MTexasPokerUI.EventPresenter.Instance.EventsList.Clear();
				for (int i = 0; i < items.Count; i ++ )
				{
					// The explicit cast expects a JSON string, and an element of another type
					// throws here.
					string url = (string) items[i];
					ret.Add(url);
				}
			}
			return ret;
		}
		/// <summary>
		/// Requests the events.Gets event list 借入口列表内容
		/// </summary>
		/// <returns>The events.</returns>
		/// <param name="responseCallback">Response callback.</param>
		public static IEnumerator RequestEvents(System.Action<string, string> responseCallback)
		{
			NameValueCollection data;
			HttpHelper.SetCommonNameValue(out data);
			// eventid is always sent as "0".
			data.Add("eventid", "0");
			
			return POST( "http://api.example"  + "/json/luckevents.do" , data,responseCallback);
		}
		/// <summary>
		/// Removes a backslash that is followed by a carriage return or a line feed, and turns \"
		/// into a plain quote, so the text a\"b becomes a"b. A null argument throws
		/// NullReferenceException.
		/// </summary>
		public static string replaceUnFormatString(string contentString){
			string result = contentString.Replace ("\\\r", string.Empty);
			result = result.Replace ("\\\n",string.Empty);
			result = result.Replace("\\\"", "\"");
			
			return result;
		}
		/// <summary>
		/// Parses the event.借入口列表
		/// </summary>
		/// <param name="result">Result.</param>
		public static void ParseEvent(string result)
		{
			JsonData jd;
			
			try
			{
				jd = LitJson.JsonMapper.ToObject(result);
				
			}
			catch (Exception e) {
				Debug.Log(e);
				return;
			}
			Debug.Log ("ParseEvent Before: " + result);
			result = replaceUnFormatString (result);
			Debug.Log ("ParseEvent After:" + result);

			// When items is an array, EventsList is cleared and rebuilt. Each entry yields one
			// EventItem with its eid, image url and title, plus an EventDetailItem read from
			// content.
			JsonData items = JsonUtil.getDataValue(jd, "items");
			if (items.IsArray)
			{
				MTexasPokerUI.EventPresenter.Instance.EventsList.Clear();
				for (int i = 0; i < items.Count; i ++ )
				{
					int eid = JsonUtil.getIntValue(items[i], "eid");
					string title = JsonUtil.getStringValue(items[i], "title");
					string pic = JsonUtil.getStringValue(items[i], "image");
					
					// content holds JSON stored as a string, so it is parsed a second time.
					// Invalid inner JSON throws out of ParseEvent, and the items added before it
					// stay in EventsList.
					string _content = JsonUtil.getStringValue(items[i], "content");
					JsonData content = LitJson.JsonMapper.ToObject(_content);
					string startTime = JsonUtil.getStringValue(content, "starttime");
					string endTime = JsonUtil.getStringValue(content, "endtime");
					string banner = JsonUtil.getStringValue(content, "bannerurl");


					string info = JsonUtil.getStringValue(content, "info");
					bool canBuy = JsonUtil.getBoolValue(content, "canbuy");
					MTexasPokerUI.EventDetailItem eventDetailItem = new MTexasPokerUI.EventDetailItem();
					eventDetailItem.canbuy = canBuy;
					eventDetailItem.bannerurl = banner;
					eventDetailItem.info = info;
					MTexasPokerUI.EventItem item = new MTexasPokerUI.EventItem();
					item.eid = eid;
					item.url = pic;
					item.title = title;
					item.EventDetail = eventDetailItem;
					MTexasPokerUI.EventPresenter.Instance.EventsList.Add(item);
					if(JsonUtil.hasKey(content, "table"))
					{
						JsonData table = JsonUtil.getDataValue(content, "table");
						
						JsonData titleList= JsonUtil.getDataValue(table, "titles");
						JsonData InfoList= JsonUtil.getDataValue(table, "values");
						// titles become the first row of tableList, and tableRows is set to the
						// number of titles, not the number of rows. Each array inside values is
						// then added as one more row, and entries that are not arrays are skipped.
						// Every cell is cast to string, so a cell holding any other JSON type
						// throws.
						if (titleList != null && titleList.IsArray)
						{
							eventDetailItem.tableRows = titleList.Count;
							//第一行的列名
							List<string> firstRowStr = new List<string>();
							for (int j = 0; j < titleList.Count; j++ )
							{
								 string str = (string)titleList[j];
								  firstRowStr.Add(str);
							}
							eventDetailItem.tableList.Add(firstRowStr);
						}
						if (InfoList != null && InfoList.IsArray)
						{
							for (int k = 0; k < InfoList.Count; k++ )
							{
								JsonData temp = InfoList[k];
								if (temp != null && temp.IsArray)
								{
									List<string> otherRowStr = new List<string>();
									for (int j = 0; j < temp.Count; j++ )
									{
										string str = (string)temp[j];
										otherRowStr.Add(str);
									}
									eventDetailItem.tableList.Add(otherRowStr);
								}
							}
						}
					}
				}
			}
		}
		#endregion

		public static void test()
		{
		}
		
	}
	
}
