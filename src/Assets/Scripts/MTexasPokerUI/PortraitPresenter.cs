/*
 * Builds a catalogue of avatar portraits keyed by avatar id. It starts from a plist bundled under
 * Resources and merges in a paged cartoon list and per-item details fetched through WWWHelper
 * coroutines. It also caches, per user id, the chosen avatar id and the owned avatar ids, and
 * flags catalogue entries owned by the current player. Awake parses the local catalogue and
 * publishes the component as Instance. Callers then use EnsureAllPortraitLoaded before listing the
 * catalogue, and UpdatePlayerPortrait or UpdatePortrait to put a picture on a sprite. Plist
 * entries have hasLocalPicUrl set and draw from their stored path, while server-only entries are
 * downloaded first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MTexasPokerFrame;

namespace MTexasPokerUI
{
	public class PortraitPresenter : MonoBehaviour
	{
		
		/// <summary>
		/// Serves two purposes: the avatar id reported for a user with no cached choice in
		/// RequstUserPortrait, and the first page size set in Awake.
		/// </summary>
		public const int DEFAULT_PORTRAIT_ID = 30;
		public static PortraitPresenter Instance;
		
		public Dictionary<int, PortraitItem> DictPortrait = new Dictionary<int, PortraitItem> ();
		/// <summary>
		/// Maps a user id to the avatar id last resolved for that user, filled by
		/// RequstUserPortrait.
		/// </summary>
		public Dictionary<int, int> DictUserID2PortraitID = new Dictionary<int, int>();
		/// <summary>
		/// Maps a user id to the avatar ids that user owns; only filled for the current player.
		/// </summary>
		public Dictionary<int, ArrayList> DictUserID2OwnedAvartarIDs = new Dictionary<int, ArrayList>();
		
		/// <summary>
		/// While true, RequstUserPortrait refetches the current player's record even if it is
		/// cached; cleared after one such refresh parses.
		/// </summary>
		public static bool UserChanged = true;
		
		public int DefaultId = DEFAULT_PORTRAIT_ID;
		/// <summary>
		/// Paging state copied from the last list response; totalCount stays 0 until a list has
		/// been parsed, which keeps allLoaded false.
		/// </summary>
		public int totalCount {get; set;}
		public int startIndex {get; set;}
		public int pagesize {get; set;}
		public bool allLoaded {get; set;}
		
		private void Awake ()
		{
			// Parses the plist only while localDataLoaded is false; a second parse would make
			// DictPortrait.Add throw on every existing id, and the per-entry catch would log each
			// one.
			if (!localDataLoaded) {
				DefaultId = DEFAULT_PORTRAIT_ID;
				pagesize = DEFAULT_PORTRAIT_ID;
				initContent ();
				localDataLoaded = true;
			}
			Instance = this;
		}
		
		public bool localDataLoaded = false;
		public void initContent ()
		{
			string name = "MT-Avatar-SE";
			Debug.Log ("parse file content start:");
			TextAsset file = Resources.Load ("config/" + name, typeof(TextAsset)) as TextAsset;
			if (file != null) {
				//parse file content
				string msg = file.text;
				
				Debug.Log ("parse file content ok:" + msg);
				PlistParser parser = new PlistParser ();
				parser.LoadContent (msg);
				Dictionary<string,Dictionary<string,string>> content = parser.GetContent ();
				if (content != null) {
					foreach (KeyValuePair<string,Dictionary<string,string>> item in content) {
						//parse avata_id from key
						PortraitItem portraitdeail = new PortraitItem ();
						// Only keys containing "Avatar_" are entries; the id is the text after the
						// last "Avatar_", so "Avatar_12" gives 12.
						if (!item.Key.Contains ("Avatar_"))
							continue;
						int spcindex = item.Key.LastIndexOf ("Avatar_");
						// A missing key, a non-numeric id, hand or sound value, or a duplicate id
						// throws here. Only that entry is then dropped, because the Add is the
						// last step.
						try {
							portraitdeail.Itemid = Convert.ToInt32 (item.Key.Substring (spcindex + "Avatar_".Length));
		                    Dictionary<string,string> joo = item.Value;
							portraitdeail.leftsmalleUrl = joo ["TableLeft"];
							portraitdeail.leftbigUrl = joo ["TableLeftB"];
							portraitdeail.frontFaceUrl = joo ["TableFace"];
							portraitdeail.largeUrl = joo ["LobbyFace"];
							portraitdeail.handid = Convert.ToInt32 (joo ["Hand"]);
							portraitdeail.handPic = getHandPic (portraitdeail.handid);
							portraitdeail.name = joo ["Name"];
							portraitdeail.sounds = new ArrayList ();
							string soundstr = joo ["SoundEffect"];
							// SoundEffect holds comma-separated ints, so "3,7" gives [3, 7]; an
							// empty value fails Convert.ToInt32 and drops the entry.
							string[] sounds = soundstr.Split (',');
							foreach (string so in sounds) {
								portraitdeail.sounds.Add (Convert.ToInt32 (so));
							}
							portraitdeail.hasLocalPicUrl = true;
							DictPortrait.Add (portraitdeail.Itemid, portraitdeail);
						} catch (Exception ex) {
							Debug.Log (ex.ToString ());
						}
					}
				}
			} else {
				Debug.Log ("parse file content fail");
			}
		}
		
		/// <summary>
		/// Maps 0 to hand1, 1 to hand2 and 2 to hand01; any other id falls back to hand1.
		/// </summary>
		public string getHandPic (int handID)
		{
			string handpicName = "hand1";
			switch (handID) {
			case 0:
				handpicName = "hand1";
				break;
			case 1:
				handpicName = "hand2";
				break;
			case 2:
				handpicName = "hand01";
				break;
			default:
				
				break;
			}
			return handpicName;
		}
		private void CheckAllPortraitLoaded ()
		{
			// Not loaded while no list has arrived (totalCount 0) or fewer entries are known than
			// the server total, e.g. 35 entries against totalCount 40.
			if (DictPortrait == null || totalCount == 0 || (DictPortrait != null && DictPortrait.Count < totalCount)) {
				allLoaded = false;
				return;
			}
			
			// Otherwise every non-null entry must report isReady; one that is not ready makes the
			// result false.
			foreach (KeyValuePair<int,PortraitItem> item in DictPortrait) {
				PortraitItem portrait = item.Value;
				if (portrait == null)
					continue;
				if (!portrait.isReady ()) {
					allLoaded = false;
					return;
				}
			}
			allLoaded = true;
		}
		
		
		/// <summary>
		/// Runs action at once if the catalogue is already complete. Otherwise it requests one page
		/// starting at startIndex with pagesize items and runs action from ListAllCartoons.
		/// </summary>
		public void EnsureAllPortraitLoaded (System.Action action)
		{
			if (allLoaded == true) {
				if (action != null) {
					action ();
					action = null;
				}
				return;
			}
			
			CheckAllPortraitLoaded ();
			if (allLoaded == true) {
				if (action != null) {
					action ();
					action = null;
				}
				return;
			}
			// Only one pending action is kept; a second call before the response replaces the
			// first.
			portraitLobbyFaceLoadedAction = action;
			StartCoroutine (WWWHelper.ListMTCartoons (startIndex, pagesize, ListAllCartoons));
		}
		public System.Action portraitLobbyFaceLoadedAction;
		private void ListAllCartoons (string error, string response)
		{
			// On error the pending action stays stored and is not run.
			if (string.IsNullOrEmpty (error)) {
				ParseListMTCartoons (response);
				foreach (KeyValuePair<int,PortraitItem> item in DictPortrait) {
					PortraitItem portraitdeail = item.Value;
					if (portraitdeail == null)
						continue;
					// Server-only entries get their large and front images fetched, and every
					// entry gets a details request.
					if (!portraitdeail.hasLocalPicUrl) {
						StartCoroutine (WWWHelper.DownloadAndSaveFile (portraitdeail.largeUrl, null));
						StartCoroutine (WWWHelper.DownloadAndSaveFile (portraitdeail.frontFaceUrl, null));
					}
					StartCoroutine (WWWHelper.GetMTCartoonDetails (portraitdeail.Itemid, delegate(string error2, string result) {
						if (string.IsNullOrEmpty (error2)) {
							ParseMTCartoonDetails (result);
						}
					}
					));
				}
				// The pending action runs as soon as these coroutines are started, not after the
				// downloads or details finish.
				if (portraitLobbyFaceLoadedAction != null) {
					portraitLobbyFaceLoadedAction ();
					portraitLobbyFaceLoadedAction = null;
				}
			} else {
				Debug.Log ("there exist error!");
			}
		}
		
		public void ParseListMTCartoons (string result)
		{
			try {
				LitJson.JsonData prefile = LitJson.JsonMapper.ToObject (result);
				// The paging fields are overwritten with the server's values, so the next
				// EnsureAllPortraitLoaded call asks for the page the server reported.
				pagesize = JsonUtil.getIntValue (prefile, "pagesize");
				startIndex = JsonUtil.getIntValue (prefile, "startIndex");
				totalCount = JsonUtil.getIntValue (prefile, "totalCount");
				LitJson.JsonData glibrarys = JsonUtil.getDataValue (prefile, "items");
				if (glibrarys.IsArray) {
					for (int i = 0; i < glibrarys.Count; i++) {
						PortraitItem portraitdeail = null;
						int itemID = JsonUtil.getIntValue (glibrarys [i], "cartoon_id");
						// New ids become server-only entries, while known ids keep their existing
						// data and only gain goldprice. A parse error is swallowed, keeping
						// whatever was already applied.
						if (!DictPortrait.ContainsKey (itemID)){
							portraitdeail = new PortraitItem ();
							portraitdeail.Itemid = itemID;
							portraitdeail.name=JsonUtil.getStringValue (glibrarys [i], "cartoon_name");
							portraitdeail.frontFaceUrl=JsonUtil.getStringValue (glibrarys [i], "frontface");
							portraitdeail.largeUrl=JsonUtil.getStringValue (glibrarys [i], "large");
							portraitdeail.hasLocalPicUrl=false;
							DictPortrait.Add (portraitdeail.Itemid ,portraitdeail);
						}
						else
							portraitdeail = DictPortrait [itemID];
						portraitdeail.goldprice=JsonUtil.getIntValue (glibrarys [i], "goldprice");
					}
				}
			} catch (Exception ex) {
				
			}
		}
		
		
		/// <summary>
		/// Returns false only when the JSON cannot be parsed. An unknown id or a plist entry is
		/// ignored and still returns true.
		/// </summary>
		public bool ParseMTCartoonDetails (string result)
		{
			LitJson.JsonData prefile = null;
			try {
				prefile = LitJson.JsonMapper.ToObject (result);
			} catch (Exception ex) {
				Debug.Log (ex.ToString ());
				return false;
			}
			
			int itemID = JsonUtil.getIntValue (prefile, "cartoon_id");
			if (DictPortrait.ContainsKey (itemID)) {
				PortraitItem portraitdeail = DictPortrait [itemID];
				// For server-only entries, the server's name, URLs and hand id replace the list
				// values, and all four images are downloaded.
				if (!portraitdeail.hasLocalPicUrl) {
					
					portraitdeail.name = JsonUtil.getStringValue (prefile, "name");
					portraitdeail.largeUrl = JsonUtil.getStringValue (prefile, "large");
					portraitdeail.leftbigUrl = JsonUtil.getStringValue (prefile, "leftbig");
					portraitdeail.leftsmalleUrl=JsonUtil.getStringValue (prefile, "leftsmall");
					portraitdeail.frontFaceUrl=JsonUtil.getStringValue (prefile, "frontface");
					portraitdeail.handid = JsonUtil.getIntValue (prefile, "hand");
					
					StartCoroutine (WWWHelper.DownloadAndSaveFile (portraitdeail.largeUrl, null));
					StartCoroutine (WWWHelper.DownloadAndSaveFile (portraitdeail.leftbigUrl, null));
					StartCoroutine (WWWHelper.DownloadAndSaveFile (portraitdeail.leftsmalleUrl, null));
					StartCoroutine (WWWHelper.DownloadAndSaveFile (portraitdeail.frontFaceUrl, null));
				}
			}
			return true;
		}
		
		/// <summary>
		/// Requsts the user portrait.
		/// </summary>
		/// <param name="userID">User app id.</param>
		/// <param name="action">Action.</param>
		public int RequstUserPortrait (int userID,bool bForce, Action<int> action)
		{
			// Returns the cached avatar id, or DEFAULT_PORTRAIT_ID, immediately. A fetched value
			// only reaches the caller later through action.
			int avatarID = DictUserID2PortraitID.ContainsKey(userID) ? DictUserID2PortraitID[userID]:DEFAULT_PORTRAIT_ID;
			// True when a refresh of the current player's own record is still due, which is when
			// UserChanged is set and userID is that player's user id.
			bool bRefreshMine = UserChanged && GameContext.Instance.Player != null && (int)GameContext.Instance.Player.getUserId() == userID;
			// Fetches when forced, when no avatar or no owned list is cached for this user, or
			// when the player's own refresh is due; otherwise action runs synchronously with the
			// cached value.
			if (bForce || !DictUserID2PortraitID.ContainsKey(userID) || !DictUserID2OwnedAvartarIDs.ContainsKey(userID) || bRefreshMine) {
				StartCoroutine (WWWHelper.GetMTUserCartoon ((ulong)userID, delegate(string error, string result) {
					if (string.IsNullOrEmpty (error)) {
						try {
							LitJson.JsonData prefile = LitJson.JsonMapper.ToObject (result);
							ulong userId = JsonUtil.getULongValue (prefile, "user_id");
							avatarID = JsonUtil.getIntValue (prefile, "defalut_id");
							// Owned ids and DefaultId are only processed when the response is for
							// the current player; for other users only avatarID is stored below.
							if (GameContext.Instance.Player.getUserId () == userId) {
								// An avatar id of 0 does not replace DefaultId or the cached
								// choice; this check compares getID, not getUserId.
								if(avatarID != 0 && GameContext.Instance.Player.getID() == userID)
								{
									DefaultId = avatarID;
									if (DictUserID2PortraitID.ContainsKey(userID))
										DictUserID2PortraitID [userID] = avatarID;
									else
										DictUserID2PortraitID.Add (userID, avatarID);
								}
								ArrayList  ownedAvartarIDs = null;
								// A new owned list is seeded with DefaultId. An existing list is
								// appended to without removing repeats, which
								// ApplyMyOwnedAvartarIDs tolerates because it only uses Contains.
								if (!DictUserID2OwnedAvartarIDs.ContainsKey (userID)) {
									ownedAvartarIDs = new ArrayList ();
									ownedAvartarIDs.Add (DefaultId);
									DictUserID2OwnedAvartarIDs.Add (userID, ownedAvartarIDs);
								} else {
									ownedAvartarIDs = DictUserID2OwnedAvartarIDs [userID];
								}
								
								LitJson.JsonData items = JsonUtil.getDataValue (prefile, "ids");
								
								if (items.IsArray) {
									for (int i = 0; i < items.Count; i++) {
										ownedAvartarIDs.Add (JsonUtil.ConvertToInt (items [i]));
									}
								}
								if(bRefreshMine)UserChanged = false;
								
								ApplyMyOwnedAvartarIDs();
							}
						} catch (Exception ex) {
							
						}
						// Also runs after a swallowed parse error, storing whatever avatarID then
						// holds: the cached value, the default or the parsed id, including 0.
						if (DictUserID2PortraitID.ContainsKey(userID))
							DictUserID2PortraitID [userID] = avatarID;
						else
							DictUserID2PortraitID.Add (userID, avatarID);
						// On a request error action is never called.
						if(action != null)
							action(avatarID);
					}
					}));
			} else {
				if(action != null)
					action(avatarID);
			}
			return avatarID;
		}
		
		/// <summary>
		/// Sets each catalogue entry's owned flag to whether its id is in the current player's
		/// owned list, looked up by getID.
		/// </summary>
		public void ApplyMyOwnedAvartarIDs(){
			if (GameContext.Instance.Player != null &&  DictUserID2OwnedAvartarIDs.ContainsKey(GameContext.Instance.Player.getID())) {
				ArrayList myownedavartarids = DictUserID2OwnedAvartarIDs[GameContext.Instance.Player.getID()];
				foreach (KeyValuePair<int, PortraitItem> item in DictPortrait) {
					PortraitItem portraitdeail = item.Value;
					portraitdeail.owned = myownedavartarids.Contains (portraitdeail.Itemid);
				}
			}
		}
		
		
	public void UpdatePlayerPortrait(int PlayerID, AVATAR_PORTRAIT portrait, UI2DSprite sprite, Action action = null)
	{
			// A cached avatar id is drawn directly; otherwise a forced request resolves the id
			// first and then draws.
			if (DictUserID2PortraitID.ContainsKey(PlayerID))
			{
				UpdatePortrait(DictUserID2PortraitID[PlayerID], portrait, sprite, action);
			}
			else
			{
				RequstUserPortrait (PlayerID,true, (int avatarID) => {
					UpdatePortrait(avatarID, portrait, sprite, action);
				});
			}
		}
		
		public void UpdatePortrait(int AvatarID, AVATAR_PORTRAIT portrait, UI2DSprite sprite, Action action){
			PortraitItem portraitdeail=null;
			try {
			// An unknown avatar id throws KeyNotFoundException, which is logged; the method then
			// returns without calling action.
			portraitdeail=DictPortrait[AvatarID];
			} catch (Exception ex) {
				Debug.Log(ex.ToString ());
			}
			
			if (portraitdeail == null)
				return;
			string url = null;
			// url stays null for any enum value not listed here.
			switch (portrait) {
			case AVATAR_PORTRAIT.TABLE_LEFT:
				url = portraitdeail.leftsmalleUrl;
				break;
			case AVATAR_PORTRAIT.TABLE_LEFT_B:
				url = portraitdeail.leftbigUrl;
				break;
			case AVATAR_PORTRAIT.TABLE_FACE:
				url = portraitdeail.frontFaceUrl;
				break;
			case AVATAR_PORTRAIT.LOBBY_FACE:
				url = portraitdeail.largeUrl;
				break;
			}
			// Local entries are drawn straight from url and action runs at once. Server entries
			// are downloaded first, and action runs only if the download succeeds.
			if (portraitdeail.hasLocalPicUrl) {
				if (url != null && sprite != null)
					UIUtils.updateUserPortrait (null, url, sprite.transform);
				if (action != null)
					action ();
			} else {
				StartCoroutine (WWWHelper.DownloadAndSaveFile (url, delegate(string error, string teturePath) {
					if (string.IsNullOrEmpty (error)) {
						if (sprite != null)
							UIUtils.updateUserPortrait (error, teturePath, sprite.transform);
						if (action != null)
							action ();
					}
				}
				));
			}
		}
	}
}
