/*
 * Shows the signed-in player's own profile. Start writes nickname, id and formatted money from
 * GameContext.Instance.Player, then starts two requests. One returns win/loss analysis, which is
 * stored as Win, Lost and WinPro on that shared Player before the labels are written. The other
 * returns the largest win and best-hand cards. UserAnalysisCallBack applies the same stats when
 * they arrive as an event, but only for the current player's uid.
 */
using UnityEngine;
using System.Collections.Generic;
using MTexasPokerFrame;
using MTexasPokerUI;
using LitJson;

public class MyGameInfoPanel : MonoBehaviour
{
	public GameObject NickNameLabel;
	public GameObject IDLabel;
	public GameObject MoneyLabel;
	
	public GameObject WinLostLabel;
	public GameObject WinProLabel;
	
	public GameObject MaxWinLabel;
	public GameObject[] MaxCards;
	
    // Use this for initialization
    void Start ()
    {
        updateMyInformationBase();
    }
    
    // Update is called once per frame
    void Update ()
    {
        EventDispatcher.Instance().OnTick();
    }

	void OnDestroy()
	{
	}
	
    public void updateMyInformationBase()
    {
		Player player = GameContext.Instance.Player;
        // Without a signed-in player the labels keep their existing text and no requests are sent.
        if (player == null)
        {
            return;
        }
		
		string userNick = Util.disposeUserNick(player.getNick());
		
		Transform nickNameTrans = NickNameLabel.transform;
		nickNameTrans.GetComponent<UILabel>().text=userNick;
		Transform idTrans = IDLabel.transform;
		idTrans.GetComponent<UILabel>().text=player.getUserId().ToString();
		Transform moneyTrans = MoneyLabel.transform;
		moneyTrans.GetComponent<UILabel>().text=Util.numberToString(player.getMoney());
		
		requestUserAnalysis();
    }
    
    public void requestUserAnalysis()
    {
		Player player = GameContext.Instance.Player;
        if (player != null)
        {
			// Both requests run at the same time and may answer in either order. Each one updates
			// separate labels.
			StartCoroutine(WWWHelper.GetMyanalyse(GameContext.Instance.Player.getUserId(),delegate(string error, string response){
				Debug.Log("GetMyanalyse start");
				CallBackUserAnalysis(error, response);
			}));
			StartCoroutine(WWWHelper.getMTBastData(GameContext.Instance.Player.getUserId(), setBastData));
            
        }
	}
	
	private void setBastData( JsonData response)
	{
        Debug.Log(GetType().Name+" >> connectHttp getMTBastData  >> response:"+response.ToJson());
        
		if (MaxWinLabel != null) {
			string winAmount = JsonUtil.getStringValue(response, "win_amount");
			MaxWinLabel.GetComponent<UILabel>().text = winAmount;
			MaxWinLabel.SetActive(true);
		}
		
		// Same decoding as the friends panel. For example, index 40 gives rank 40 % 13 + 2 = 3 and
		// suit 40 / 13 = 3.
		JsonData cardList = response["card_list"];
		if(cardList != null && cardList.IsArray && cardList.Count >0 ){
			var cards = new Card[cardList.Count];
			
			for (int i=0; i<cards.Length;i++){
				int integer =(int)cardList[i];
				var value = integer%13+2;
				value= value==14 ?1:value;
				CardColor c = (CardColor)(int)Util.EnumParse(typeof(CardColor), integer/13, CardColor.CardColor_Invaild);
				cards[i] = new Card( c , value);
				if(MaxCards[i] != null){
					MaxCards[i].SetActive(true);
                     UIUtils.SetCardSprite(MaxCards[i].GetComponent<UISprite>(), cards[i] );
				}
			}
		}else{
			for (int i=0; i<MaxCards.Length;i++){
				if(MaxCards[i] != null){
					MaxCards[i].SetActive(false);
				}
			}
		}
		
	}
    
    
	public void CallBackUserAnalysis (string error,string response)
	{
        if(error != null)
		{
			Debug.Log("GetUserInfo error");
		}
		else
		{
            JsonData json;
            try
            {
                // An unparseable response is dropped and the labels keep their previous text.
                json = JsonMapper.ToObject(response);
            }
            catch (System.Exception)
            {
                return;
            }

	        int win = JsonUtil.getIntValue(json, "win");
            int tableCount = JsonUtil.getIntValue(json, "tableCount");
            string twr = JsonUtil.getStringValue(json, "twr");
           
            Player player = GameContext.Instance.Player;
            
            player.Win = win;
            // Lost is derived, so 50 tables with 20 wins shows 20赢30输.
            player.Lost = tableCount - win;
            player.WinPro = twr;
            
            WinLostLabel.GetComponent<UILabel>().text = player.Win.ToString()+ "赢" + player.Lost.ToString() +"输";
            WinProLabel.GetComponent<UILabel>().text = player.WinPro;
		}

	}
	
	private void updateWinLost( string winlost, string winpro )
	{
		WinLostLabel.GetComponent<UILabel>().text = winlost;
		WinProLabel.GetComponent<UILabel>().text = winpro;
	}
	
	public void UserAnalysisCallBack( EventBase eb )
	{
		// The event value must be a dictionary holding boxed int win and tableCount, string twr
		// and ulong uid; other types make these casts throw.
		Dictionary<string, object> aniyaseResult = (Dictionary<string, object>)eb.eventValue;
		int win = (int)aniyaseResult["win"];
		int tableCount = (int)aniyaseResult["tableCount"];
		string twr = (string)aniyaseResult["twr"];
		
		ulong uid = (ulong)aniyaseResult["uid"];
		
		// Events for any other user id leave the labels unchanged.
		if( uid == GameContext.Instance.Player.getUserId() ){
			updateWinLost( win.ToString()+"赢"+(tableCount-win).ToString()+"输", twr );
		}
		
	}
}
