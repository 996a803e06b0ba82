/*
 * Static helpers shared by the UI screens. A reference-counted modal blocker lets nested dialogs
 * share one input-blocking widget under the UI root. Other members build card sprite names from a
 * Card's colour and number and assign them from atlases found by name. Further groups wrap
 * position and alpha tweens, and cache screen-to-design scale factors until resetScaleXY clears
 * them. The rest load portrait textures into UI2DSprites and apply the volumes saved in
 * SettingPanel to audio sources.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MTexasPokerFrame;
using MTexasPokerUI;
using LanraVio;
public  class UIUtils:MonoBehaviour {
	/// <summary>
	/// Number of open dialogs that currently share the one modal blocker; the blocker exists under
	/// the root only while this is above zero.
	/// </summary>
	public static int ModalWidget_Refcount = 0;
	public static GameObject modalWidget = null;
	/// <summary>
	/// Indexed by the pos argument of SetCardNum and SetCardType, so valid positions are 0 to 4;
	/// for example, pos 2 appends "_m".
	/// </summary>
	public static string[] cardNameSuffix = new string[]{"_ll", "_l", "_m", "_r", "_rr"};	
	/// <summary>
	/// Cycling state for GetFakeCard; each non-back call advances both fields.
	/// </summary>
	private static CardColor FakeCardColor = CardColor.CardColor_Invaild;
	private static int FakeCardNumber = 1;	
	/// <summary>
	/// Reference resolution, used only by getScaleX and getScaleY.
	/// </summary>
	public static float designWidth = 1136f;
	public static float designHeight = 640f;
	/// <summary>
	/// Cached results of the scale getters; 0 means not yet computed.
	/// </summary>
	public static float activeScaleX = 0;
	public static float activeScaleY = 0;
	public static float unityScaleY = 0;
	/**
	*创建对话框模式下阻断用户其他操作的控件，点击对话框外的区域点击状态过去到下面的控件
	*/
	public static void CreateModalBack(GameObject obj){		
		// Only the first reference creates the widget; later calls only count. The prefab stays
		// cached in modalWidget across releases. If the root or the child cannot be created, the
		// count stays at 0, so the next call tries again.
		if(ModalWidget_Refcount == 0){
			if(modalWidget == null){				
				modalWidget = (GameObject)Resources.Load("prefabs/ModalWidget", typeof(UnityEngine.Object));
			}
			 
			GameObject root = NGUITools.GetRoot(obj);
			if(root != null){
				GameObject go = NGUITools.AddChild(root, modalWidget);
				if(go != null){
					go.transform.name= ScriptVariable.Modal_Widget_Name;
					ModalWidget_Refcount ++;
				}
			}
		}else if(ModalWidget_Refcount > 0){
			ModalWidget_Refcount ++;
		}		
	}
	
	/// <summary>
	/// Returns null whenever the count is 0, even if a widget with the blocker's name exists under
	/// the root.
	/// </summary>
	public static Transform GetModalBack(GameObject obj){
		if(ModalWidget_Refcount > 0){
			GameObject root = NGUITools.GetRoot(obj);
		    if(root != null){
				return root.transform.FindChild(ScriptVariable.Modal_Widget_Name);
			}
		}
		return null;
	}
	
	public static void UpdateModalBackPanelDepth(GameObject obj, int depth){
		// Has no effect when no blocker is open or when it carries no UIPanel.
		Transform modalBack = GetModalBack(obj);
		if(modalBack){
			UIPanel uiPanel = modalBack.GetComponent<UIPanel>();
			if(uiPanel != null){
				uiPanel.depth = depth;
			}
		}
	}
	
	public static void ReleaseModalBack(GameObject obj){
		// Extra releases at a count of 0 are ignored, so the count never goes negative; the widget
		// is found by name and destroyed only when the last reference goes.
		if(ModalWidget_Refcount > 0){
		    ModalWidget_Refcount --;
		    
		    if(ModalWidget_Refcount == 0){
		        GameObject root = NGUITools.GetRoot(obj);
			    if(root != null){
					Transform modal = root.transform.FindChild(ScriptVariable.Modal_Widget_Name);
					if(modal != null){
						NGUITools.Destroy(modal.gameObject);
					}
				}
		    }
		}
	}
	
	public static void ResetModalWidgetRefCount(GameObject obj){
		if(obj !=null){
			
			 // Forces the count to zero and removes the widget regardless of how many dialogs
			 // still hold references, for example when a whole screen is rebuilt.
			 ModalWidget_Refcount = 0;
			 
			 GameObject root = NGUITools.GetRoot(obj);
			    if(root != null){
					Transform modal = root.transform.FindChild(ScriptVariable.Modal_Widget_Name);
					if(modal != null){
						NGUITools.Destroy(modal.gameObject);
					}
				}
		}
	}
	
	public static void CreateNetworkIssue(GameObject obj, bool bShow){
		if(obj == null){
			return;
		}
		
		GameObject root = NGUITools.GetRoot(obj);
		if(root == null){
			return;
		}
		
		string loadName= "NetWorkIssueLoading";
		Transform issueLoading = null;
		// Only direct children of the root are searched, and the last child with this name wins.
		// As a result, repeated calls with the same bShow do nothing: a shown overlay is not
		// duplicated, and a missing one is not closed.
		foreach (Transform child in root.transform) if (child.name == loadName) issueLoading = child;
		if(bShow && issueLoading == null){
			CommonLoading loadingObj = CommonLoading.ShowCommonLoading(root.transform, "网络不给力，努力连接中...");
			if(loadingObj){
				loadingObj.name = loadName;
			}
		}else if(!bShow && issueLoading != null){
			CommonLoading loadingObj = issueLoading.GetComponent<CommonLoading>();
			if(loadingObj){
				loadingObj.Close();
			}
		}
	}
	
	public static string TrimNickName(string nickNameOrignal){
        string nickName = nickNameOrignal;
        // Cuts the string from the last '@' onward, but only when something follows it: "bob@host"
        // becomes "bob", "@x" becomes "", and "bob@" is kept whole. A null input throws.
        int idx = nickName.LastIndexOf("@");
        int totalLen = nickName.Length;
        if (idx >= 0 && idx + 1 < totalLen)
        {
            nickName = nickName.Remove(idx);
        }
        return nickName;
    }
	
		
	public static void SetCardSprite(UISprite sprite, Card card){
		if(sprite == null){
			return;
		}
		UIAtlas atlas = GetAtlasByName(ScriptVariable.Atlas_Cards);
		string spriteName = GetCardSpriteNameByCard(card);
		// An empty name (null card) leaves the sprite unchanged; an invalid card yields
		// "card_back" and is applied.
		if(atlas != null && spriteName != null && spriteName.Length > 0){
			sprite.atlas = atlas;
			sprite.spriteName = spriteName;
		}
	}
	
	public static void SetCardNum(UISprite sprite, Card card, int pos){
		// Any pos outside 0..4 leaves the sprite untouched.
		if(sprite == null || pos < 0 || pos > (cardNameSuffix.Length -1)) {
			return;
		}
		UIAtlas atlas = GetAtlasByName(ScriptVariable.Atlas_Table);
		string num = GetCardNumNameByCard(card);
		if(atlas != null && num != null && num.Length > 0){
			sprite.atlas = atlas;
			// For example, a heart 7 at pos 2 becomes "07_m" and a spade 7 becomes "7_m".
			sprite.spriteName = (num + cardNameSuffix[pos]);
		}
	}
	
	public static void SetCardType(UISprite sprite, Card card, int pos){
		if(sprite == null || pos < 0 || pos > (cardNameSuffix.Length -1)) {
			return;
		}
		UIAtlas atlas = GetAtlasByName(ScriptVariable.Atlas_Table);
		string type = GetCardTypeNameByCard(card);
		if(atlas != null && type != null && type.Length > 0){
			sprite.atlas = atlas;
			sprite.spriteName = (type + cardNameSuffix[pos]);
		}
	}
	
	public static void SetPlayerMainHandCardSprite(UISprite sprite, Card card){
		if(sprite == null){
			return;
		}
		UIAtlas atlas = GetAtlasByName(ScriptVariable.Atlas_Table);
		string spriteName = GetPlayerMainHandCardSpriteNameByCard(card);
		if(atlas != null && spriteName != null && spriteName.Length > 0){
			sprite.atlas = atlas;
			sprite.spriteName = spriteName;
		}
	}
	
	public static UIAtlas GetAtlasByName(string atlasName){
		// Searches every loaded UIAtlas on each call, including assets not placed in the scene.
		// The atlas name is lower-cased before comparison, so atlasName must be given in lower
		// case to match.
		UnityEngine.Object[] atlasArr = Resources.FindObjectsOfTypeAll(typeof(UIAtlas));
		if(atlasArr != null){
			foreach(UIAtlas ui in atlasArr){
				if(ui != null && ui.name.ToLower().Equals(atlasName)){
					return ui;
				}
			}
		}
		
		return null;
	}
	
	public static bool AddChild(GameObject child, GameObject parent) 
	{
		if(child != null && parent != null){
			Transform t = child.transform;
			Transform p = parent.transform;
			// Re-parenting an object to itself is refused. Otherwise the child takes the parent's
			// layer and is reset to unit scale at the parent's origin.
			if (t != p) 
			{
				child.layer = parent.layer;
				t.parent = p;
				t.localScale = Vector3.one;
				t.localPosition = Vector3.zero;
				return true;
			}
			return false;
		}
		Debug.LogError("AddChild null.");
		return false;
	}
	
		
	public static UIAtlas GetTableAtlas(){
		return GetAtlasByName(ScriptVariable.Atlas_Table);
	}
	
	public  static string GetCardNumNameByCard(Card card){
		if(card == null || !card.isCardValid()){
			return string.Empty;
		}
		CardColor cardColor = card.getColor();
		int number = card.getNumber();
		switch(cardColor){
			case CardColor.CardColor_Spade:
			case CardColor.CardColor_Club:
				// Black suits use the bare number and red suits add a leading "0", which gives the
				// two suits separate sprite sets in the table atlas.
				return string.Empty + number;
			case CardColor.CardColor_Heart:
			case CardColor.CardColor_Diamond:
				return "0" + number;
			default:
			    return string.Empty;
		}
	}
	
	public  static string GetCardTypeNameByCard(Card card){
		if(card == null || !card.isCardValid()){
			return string.Empty;
		}
		CardColor cardColor = card.getColor();
		switch(cardColor){
			case CardColor.CardColor_Club:
				return "mei";
			case CardColor.CardColor_Diamond:
				return "fang";
			case CardColor.CardColor_Heart:
				return "hong";
			case CardColor.CardColor_Spade:
				return "hei";
			default:
				return string.Empty;
		}
	}
	
	//得到假牌脸用来测试
	public static Card GetFakeCard(bool bCardBack){
		// Number 0 with the invalid colour gives a card that GetCardSpriteNameByCard draws as the
		// back.
		if(bCardBack){
			return new Card(CardColor.CardColor_Invaild, 0);
		}else{
			FakeCardColor += 1;
			// Wraps to spades when the increment reaches the end of the colour enum or lands on 0.
			if(FakeCardColor == CardColor.CardColor_Count || FakeCardColor == 0){
				FakeCardColor = CardColor.CardColor_Spade;
			}
			// The number is incremented before use, so the first non-back card is a 2; after 13
			// the sequence returns to 1.
			FakeCardNumber = FakeCardNumber +1;
			if(FakeCardNumber > 13){
				FakeCardNumber = 1;
			}
			Card retCard = new Card(FakeCardColor, FakeCardNumber);
			return retCard;
		}
	}
	
	public static string GetCardSpriteNameByCard(Card card){
		// Null gives an empty name, which the setters treat as "leave the sprite alone"; an
		// invalid card, an unknown colour or a number outside 1..13 all give "card_back".
		if(card == null){
			return string.Empty;
		}
		
		if(!card.isCardValid()){
			return "card_back";
		}
		
		CardColor color = card.getColor();
		int number = card.getNumber();
		string retStr = "card_";
		
		switch(color){
			case CardColor.CardColor_Club:
			    retStr += "club_";
				break;		
			case CardColor.CardColor_Diamond:
			    retStr += "diamond_";
				break;
			
			case CardColor.CardColor_Heart:
				retStr += "heart_";
				break;
			
			case CardColor.CardColor_Spade:
				retStr += "spade_";
				break;
			
			default:
			    return "card_back";
		}
		
		switch(number){
		    case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
				retStr += number;
				break;
			case 13:
				retStr += 13;
				break;
			default:
			    return "card_back";
		}
		
		// For example, a heart 12 gives "card_heart_12".
		return retStr;
	}
	
	public static string GetPlayerMainHandCardSpriteNameByCard(Card card){		
		string ret = GetCardSpriteNameByCard(card);
		// Prefixes "hand_" to real faces, so a heart 12 gives "hand_card_heart_12"; the back and
		// the empty name pass through unchanged.
		return ret == string.Empty ? string.Empty : (ret == "card_back" ? "card_back" : "hand_" + ret );
	}
	
	public static void removeAllChild(GameObject parentObj){
		int childCount = parentObj.transform.childCount;
		//从后往前做比较好
		for(int i = childCount-1 ;i>-1;i--){
			// Counting down keeps the remaining indices valid as each child is detached. Detaching
			// removes the child from the hierarchy at once, because Destroy only takes effect
			// later in the frame.
			GameObject child = parentObj.transform.GetChild(i).gameObject;
 			child.transform.parent = null;
 			Destroy(child);
		}
	}
	
	public static void MoveTo(Transform toMove, Transform moveTo, float duration, float delay, UITweener.Method method, EventDelegate del){
		MoveTo(toMove, moveTo, Vector3.zero, duration, delay, method, del);
	}
	
	public static void MoveTo(Transform toMove, Vector3 plus, float duration, float delay, UITweener.Method method, EventDelegate del){
		// A zero offset starts no tween and runs the callback at once, so callers still get their
		// completion.
		if(toMove == null || plus == Vector3.zero){
			if(toMove != null && del != null){
				del.Execute();
			}
			return;
		}
		
		Vector3 toVec = toMove.localPosition;
		toVec +=  plus;
		
		TweenPosition tp = TweenPosition.Begin(toMove.gameObject, duration, toVec);
		if(tp != null){
			// Clearing the finish list stops callbacks from an earlier tween on the same object
			// from firing again.
			tp.onFinished.Clear();
			if(del != null){
				tp.AddOnFinished(del);
			}
			tp.delay = delay;
			tp.method = method;
			tp.PlayForward();
		}
	}
	
	public static void MoveTo(Transform toMove, Transform moveTo, Vector3 plus, float duration, float delay, UITweener.Method method, EventDelegate del){
		if(toMove == null || moveTo == null){
			return;
		}
		
		if(toMove.parent == null){
			return;
		}
		
		Vector3 toVec = toMove.localPosition;
		Vector3 toScenePos = moveTo.position;
		// The target's world position is converted into toMove's parent space so it can be
		// compared with localPosition. For example, current (0,0), target (100,50) and plus (0,10)
		// give an offset of (100,60).
		Vector3 toRelPos = toMove.parent.InverseTransformPoint(toScenePos);
		plus = plus + (toRelPos - toVec);
		
		MoveTo(toMove, plus, duration, delay, method, del);
	}
	
	public static void MoveFrom(Transform toMove, Vector3 plus, float duration, float delay, UITweener.Method method, EventDelegate del){
		// Unlike MoveTo, these early returns never run the callback.
		if(toMove == null ||  plus == Vector3.zero || duration <= 0) {
			return;
		}
		
		toMove.localPosition = toMove.localPosition + plus;
		
		toMove.gameObject.SetActive(true);
		
		// The object is first jumped by plus and then tweened back by the same amount to where it
		// started.
		MoveTo(toMove, Vector3.zero - plus, duration, delay, method, del);
	}
	
	public static void MoveFrom(Transform toMove, Transform moveFrom, Vector3 plus, float duration, float delay, UITweener.Method method, EventDelegate del){
		if(toMove == null || moveFrom == null){
			return;
		}
		
		if(toMove.parent == null){
			return;
		}
		
		Vector3 toVec = toMove.localPosition;
		Vector3 fromScenePos = moveFrom.position;
		Vector3 fromRelPos = toMove.parent.InverseTransformPoint(fromScenePos);
		// The object starts at moveFrom's position, in parent space, and ends at its original
		// local position plus the extra offset.
		plus = plus + (toVec - fromRelPos);
		toMove.localPosition = fromRelPos;

		toMove.gameObject.SetActive(true);
		
		MoveTo(toMove, plus, duration, delay, method, del);
	}

	
	public static void Move(Transform itemMove, Vector3 moveFrom, Vector3 moveTo, float duration, float delay, UITweener.Method method, EventDelegate del){
		if(itemMove == null) {
			return;
		}
		
		// A non-positive duration snaps to the end point and completes at once. Equal end points
		// also complete at once, through the zero-offset path in MoveTo.
		if(duration <= 0) {
			itemMove.localPosition = moveTo;
			if(del != null){
				del.Execute();
			}
			return;
		}
		
		itemMove.localPosition = moveFrom;
		itemMove.gameObject.SetActive(true);
		
		MoveTo(itemMove, moveTo - moveFrom, duration, delay, method, del);
	}
	
	public static void FadeTo(Transform toMove, float alpha, float duration, float delay, EventDelegate del){
		// toMove must not be null; the alpha tween starts from the current alpha and keeps no
		// earlier finish callbacks.
		TweenAlpha ta = TweenAlpha.Begin(toMove.gameObject, duration, alpha);
		if(ta != null){
		ta.onFinished.Clear();
		if(del != null){
			ta.AddOnFinished(del);
		}
		ta.delay = delay;
		ta.PlayForward();
		}
	}
	
	public static void TuneDark(UIWidget widget, bool bDark){
		if(widget == null){
			return;
		}
		// Only RGB is set, to 0.2 or 1, and alpha is kept. Restoring always gives full white, not
		// the widget's earlier tint.
		float val = bDark ? 0.2f : 1f;
		Color col = widget.color;
		col.r = col.g = col.b = val;
		TuneColor(widget, col);
	}
	
	public static void TuneColor(UIWidget widget, Color col){
		if(widget == null){
			return;
		}
		widget.color = col;
	}
	
	public static void PlayVibra(){
		// Vibration is on when the setting has never been stored, because the default is 1.
		int vibra = PlayerPrefs.GetInt(ScriptVariable.key_settingVibra, 1);
		if(vibra == 1){
		    Handheld.Vibrate();
		}
	}
	
	public static void resetScaleXY(){
		activeScaleX = 0;
		activeScaleY = 0;
		unityScaleY = 0;
	}
	
	public static float getUnityScaleY(GameObject go){
		// Cached after the first call until resetScaleXY. For example, a screen 1080 high with an
		// activeHeight of 640 gives 1.6875, so the 1920-wide screen spans about 1137.8 units in
		// getScreenXinScene.
		if(!Mathf.Approximately(unityScaleY, 0f)){
		    return unityScaleY;
		}
		
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(go);
		unityScaleY = (float)Screen.height/ (float)uiRoot.activeHeight;
		
		return unityScaleY;
	}
	
	public static float getScreenXinScene(GameObject go){
		return Screen.width / getUnityScaleY(go);
	}
	
	public static float getScreenYinScene(GameObject go){
		return Screen.height / getUnityScaleY(go);
	}
	
	public static float getScaleX(GameObject go){
		if(!Mathf.Approximately(activeScaleX, 0f)){
		    return activeScaleX;
		}
		
		// A null object returns 1 without caching it, so a later call with a real object still
		// computes the value.
		if(go == null){
			return 1f;
		}
		
		activeScaleX = Screen.width / designWidth;
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(go);
		// Equals Screen.width * activeHeight / (designWidth * Screen.height); at 1920x1080 with an
		// activeHeight of 640 that is about 1.0016.
		activeScaleX /=  (float)Screen.height / (float)uiRoot.activeHeight;
		
		return activeScaleX;
	}
	
	public static float getScaleY(GameObject go){
		if(!Mathf.Approximately(activeScaleY, 0f)){
		    return activeScaleY;
		}
		
		if(go == null){
			return 1f;
		}
		
		activeScaleY = Screen.height / designHeight;
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(go);
		// Screen.height cancels out, leaving activeHeight / designHeight, which is 1 when the
		// root's height is 640.
		activeScaleY /= (float)Screen.height / (float)uiRoot.activeHeight;
		
		return activeScaleY;
	}
	
	public static float getMinScale(GameObject go){
		return Mathf.Min(getScaleX(go), getScaleY(go));
	}
	
	public static float getMaxScale(GameObject go){
		return Mathf.Max(getScaleX(go), getScaleY(go));
	}
	
	public static void updateUserPortraitLocal(string texturePath, Transform parentTransform){		
		Texture2D myTexture = Resources.Load(texturePath) as Texture2D;
		if(myTexture != null){
			
		    Rect rect = new Rect(0.0f,0.0f,myTexture.width,myTexture.height);      
		    // The pivot here is the bottom-left corner, not the centre used by the other portrait
		    // loaders.
		    Sprite portraitSprite = Sprite.Create(myTexture,rect, Vector2.zero);
		
		    UI2DSprite portraitImg = parentTransform.GetComponent<UI2DSprite>();
			if(portraitImg != null){	
				portraitImg.enabled = true;
		        portraitImg.sprite2D = portraitSprite;
				portraitImg.MakePixelPerfect();
			}
		}
	}
	
	public static void updateUserPortrait(string e, string texturePath, Transform parentTransform){
		updateUserPortrait(e, texturePath, parentTransform, new Vector2(1, 1), false);
	}
	
	public static void updateUserPortrait(string e, string texturePath, Transform parentTransform, 
		Vector2 trueVec, bool needScale){
		// Works only when e is null; any other value skips the portrait update without logging.
		if(e == null){ 
			Debug.Log("updateUserPortrait ok"); 
			if(texturePath != null)
			{
				Debug.Log("texturePath:"+texturePath);
				//读取本地图片
				Texture2D myTexture = Resources.Load(texturePath) as Texture2D;

				if(myTexture != null){
					Vector2 centerVec = new Vector2(0.5f,0.5f);
					Rect rect = new Rect(0.0f,0.0f,myTexture.width,myTexture.height);
					                         
					 //使用texture2d也会有渲染不正确的情况 改用 sprite                        
					Sprite portraitSprite = Sprite.Create(myTexture,rect,centerVec);

					//设置玩家头像
					parentTransform.gameObject.SetActive(true);
					UI2DSprite portraitImg = parentTransform.GetComponent<UI2DSprite>();
					if(portraitImg != null){
						portraitImg.enabled = true;
						portraitImg.sprite2D = portraitSprite;
						portraitImg.MakePixelPerfect();
						
						if(needScale){
							// Runs after MakePixelPerfect, so the scale maps the texture's pixel
							// size onto trueVec; for example, a 128x128 texture with trueVec
							// (96,96) gets a scale of 0.75.
							float widthScale = trueVec.x/myTexture.width;
							float heightScale = trueVec.y/myTexture.height;
							portraitImg.transform.localScale = new Vector3(widthScale, heightScale, 1);
						}
					}
				}else{
					Debug.Log("teture is null");
				}
				
				
			}else{
				Debug.Log("texturePath is null");
			}
        }
	}
	
	//重置对话框蒙板尺寸信息
	public static void resetModalSize(GameObject obj){
		// The camera is chosen by the layer of obj's parent. Zero anchor offsets make the
		// blocker's sprite edges follow that camera's view. A missing "Sprite" child throws.
		Camera mainCam = NGUITools.FindCameraForLayer(obj.transform.parent.gameObject.layer);
		if(mainCam == null){
			return;
		}
		Transform modal = obj.transform.FindChild("ModalWidget");
		if(modal == null){
			return;
		}
		
		Transform spriteNode = modal.transform.FindChild("Sprite");
		UISprite sprite = spriteNode.GetComponent<UISprite>();
		sprite.SetAnchor(mainCam.gameObject, 0, 0, 0, 0);
	}
	/**
	*应用保存的背景音量
	*/
	public static void resetBackgroundMusicVolume(GameObject obj){
		// Music plays at the saved volume only when musicon is exactly 1; any other value mutes
		// it.
		Camera bgcamera = NGUITools.FindCameraForLayer(obj.layer);
		if(bgcamera == null){
			return;
		}
		
		AudioSource audio = bgcamera.GetComponent<AudioSource>();
		if(audio == null){
			return;
		}
		
		float valVolume;
		if(SettingPanel.musicon == 1){
			valVolume = SettingPanel.musicVolume;
		}else{
			valVolume = 0f;
		}
		audio.volume = valVolume;
	}
	
	public static void setSoundEffectVolume(GameObject obj){
		AudioSource audio = obj.GetComponent<AudioSource>();
		if(audio == null){
			return;
		}
		
		float valVolume;
		if(SettingPanel.effecton == 1){
			valVolume = SettingPanel.effectVolume;
		}else{
			valVolume = 0f;
		}
		audio.volume = valVolume;
	}
	
	/// <summary>
	/// Sets the given volume directly and ignores the saved effect settings.
	/// </summary>
	public static void setSoundEffectVolume(GameObject obj, float volume){
		AudioSource audio = obj.GetComponent<AudioSource>();
		if(audio == null){
			return;
		}
		audio.volume = volume;
	}
	
	public static void updateUI2DSprite(UI2DSprite ui2Dsprite, string texturePath){
		// A null sprite or a null or empty path returns at once; a path that loads no texture
		// leaves the sprite as it was.
		if(ui2Dsprite == null || texturePath == null || texturePath == string.Empty){
			return;
		}
		
		Texture2D myTexture = Resources.Load(texturePath) as Texture2D;
		if(myTexture != null){
			Vector2 centerVec = new Vector2(0.5f,0.5f);
			Rect rect = new Rect(0.0f,0.0f,myTexture.width,myTexture.height);
			Sprite fpsrite = Sprite.Create(myTexture,rect,centerVec);
			
			ui2Dsprite.sprite2D = fpsrite;
			ui2Dsprite.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Static flag shared by all callers; it is false until something sets it.
	/// </summary>
	public static bool IsArenaAllInMode{
		get;
		set;
	}
}
