/*
 * Runs the in-app purchase mall. The factory opens it as a modal panel, and RequestGoldMoney loads
 * product ids from the server and passes them to the native store bridge. GetProductFromAppStore
 * caches product details in IAPPresenter.ProductsDict and builds one PurchaseItemScript widget per
 * product. Selecting a widget stores its product here and shows its description. The buy button
 * sends its identifier and the player's cid to the native bridge, and BuyProductFinishe reports
 * the result in a dialog and requests the user's info again. On platforms other than Android and
 * iPhone, both the id list and the product details come from JSON written in the code.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PurchaseMallPanel : MonoBehaviour {

    /// <summary>
    /// Label that shows the selected product's description.
    /// </summary>
    public GameObject content;

    public Product PurchaseProduct { get; set; }

    GameObject baseRoot;

    GameObject GoldMoneyObject;
    GameObject MagicStoneObject;
    GameObject PurchaseGrid;
    

	/// <summary>
	/// Instantiates the prefab under parent, names it after the prefab, resets its position, scales
	/// it by getMinScale and adds a modal backdrop. The parent becomes baseRoot, where purchase
	/// result dialogs are shown. Returns null if the prefab is missing. PurchaseItemScript finds
	/// this panel by that name under UI Root.
	/// </summary>
	public static PurchaseMallPanel CreatePurchaseMallPanel(Transform parent)
	{
		GameObject prefab = Resources.Load("prefabs/shoping_buy") as GameObject;
		if( prefab == null )
		{
			Debug.LogError("PurchaseMallPanel is null");
			return null;
		}
		GameObject dialogGo = NGUITools.AddChild(parent.gameObject, prefab);
        dialogGo.name = prefab.name;
		if( dialogGo != null )
		{
			PurchaseMallPanel dialog = dialogGo.GetComponent<PurchaseMallPanel>();

			if( dialog != null )
			{
                dialog.transform.position = new Vector3(0, 0, 0);
                float scale = UIUtils.getMinScale(dialogGo);
                dialog.transform.localScale = new Vector3(scale, scale, scale);
				dialog.baseRoot = parent.gameObject;

                UIUtils.CreateModalBack(dialogGo);
			}
            else
            {
                Debug.LogError("dialog == null");
            }
			return dialog;
		}
		return null;
	}

    // Use this for initialization
    void Awake() 
    {
        PurchaseGrid = transform.FindChild("Scroll View/Grid").gameObject;
        
    }

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void onCloseButton()
	{
        // Releases the modal backdrop the factory created, before the panel is destroyed.
        UIUtils.ReleaseModalBack(this.gameObject);
		Destroy(gameObject);
	}

    public void RequestGoldMoney()
    {
        // if cast,return
        if ((MTexasPokerUI.IAPPresenter.Instance.ProductsDict != null) && (MTexasPokerUI.IAPPresenter.Instance.ProductsDict.Count > 0))
        {
            updateIapMallItems();
            return;
        }
        Debug.Log("OnClickGoldMoneyButton:");

        StartCoroutine(MTexasPokerFrame.WWWHelper.GetIAPProducts(delegate(string error, string response)
        {
            string strJson = response;
            
            // On other platforms the server reply is replaced by the id list written here.
            if ((Application.platform != RuntimePlatform.Android) && (Application.platform != RuntimePlatform.IPhonePlayer))
            {
                strJson = "{\"products\":[\"1_1_6_0\",\"1_1_30\",\"1_1_60\",\"1_1_120\",\"1_1_300\",\"1_1_600\"]}";
            }
            
            Debug.Log("Unity:IAP response:" + response);
            MTexasPokerUI.IAPPresenter.Instance.ProductIds = MTexasPokerFrame.HttpHelper.ParseIAPProducts(strJson);
            // The same JSON goes to the native store request. Only off-device is the product list
            // built here, by passing product details written in the code straight to
            // GetProductFromAppStore.
            iAPToiOS.RequestProductFromAppStore(strJson);
            if ((Application.platform != RuntimePlatform.Android) && (Application.platform != RuntimePlatform.IPhonePlayer))
            {
                strJson = "[{\"title\":\"3,000,000游戏币\",\"pricelocal\":\"￥328.00\",\"description\":\"可兑换3,000,000游戏币\",\"identifier\":\"1_1_300\"},"
            +"{\"title\":\"300,000游戏币\",\"pricelocal\":\"￥30.00\",\"description\":\"可兑换300,000游戏币\",\"identifier\":\"1_1_30\"},"
            + "{\"title\":\"60,000游戏币\",\"pricelocal\":\"￥6.00\",\"description\":\"可兑换60,000游戏币\",\"identifier\":\"1_1_60\"},"
            + "{\"title\":\"1,200,000游戏币\",\"pricelocal\":\"￥68.00\",\"description\":\"可兑换600,000游戏币\",\"identifier\":\"1_1_600\"},"
            + "{\"title\":\"2,400,000游戏币\",\"pricelocal\":\"￥128.00\",\"description\":\"可兑换1,200,000游戏币\",\"identifier\":\"1_1_120\"},"
            + "{\"title\":\"6,000,000游戏币\",\"pricelocal\":\"￥648.00\",\"description\":\"可兑换6,000,000游戏币\",\"identifier\":\"1_1_6_0\"}]";
                GetProductFromAppStore(strJson);
            }
        }));
    }
    /// <summary>
    /// Immediate NGUI layout of the purchase grid.
    /// </summary>
    void updateGridPosition()
    {
        if (PurchaseGrid != null)
        {
            UIGrid gridTable = PurchaseGrid.GetComponent<UIGrid>();
            if (gridTable != null)
            {
                gridTable.repositionNow = true;
                gridTable.Reposition();
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid from ProductsDict, which must be non-null here; both callers reach it only
    /// once the dictionary exists. Items per line are the ceiling of half the count, so 6 products
    /// give 3. The dictionary's enumeration order sets each widget's spriteIndex, counting from 0.
    /// </summary>
    void updateIapMallItems()
    {
        Debug.Log("GetMallGoodsCallBack");
        if (PurchaseGrid != null)
        {
            UIUtils.removeAllChild(PurchaseGrid);

			
            int count = MTexasPokerUI.IAPPresenter.Instance.ProductsDict.Count;
			int maxPerLine = (count % 2) == 0 ? count / 2 : count / 2 + 1;;
			PurchaseGrid.GetComponent<UIGrid>().maxPerLine = maxPerLine;
            int itr = 0;

            foreach (KeyValuePair<string, Product> kvp in MTexasPokerUI.IAPPresenter.Instance.ProductsDict)
			{
				GameObject prefab = Resources.Load("PurchaseMallGoldItem") as GameObject;
				if( prefab == null )
				{
					Debug.LogError("PropertyItem is null");
					return;
				}
				else
				{
					Debug.Log("PropertyItem is not null");
				}
				GameObject bagitemGo = NGUITools.AddChild(PurchaseGrid, prefab);
				if( bagitemGo != null )
				{
                    bagitemGo.name = prefab.name;
                    bagitemGo.transform.parent = PurchaseGrid.transform;
                    bagitemGo.transform.position = new Vector3(0, 0, 0);
					bagitemGo.transform.localScale = new Vector3(1, 1, 1);
                    bagitemGo.layer = PurchaseGrid.layer;

					PurchaseItemScript script = bagitemGo.GetComponent<PurchaseItemScript>();
					script.PurchaseProduct = kvp.Value;
                    script.NotificationObject = gameObject;
                    script.spriteIndex = itr;
                    itr++;
					script.setBaseRoot(baseRoot);
					script.updateData();
				}
				else
				{
					Debug.LogError("dialog == null");
				}
			}
            // Selecting the first widget shows its description without a click; setSelected also
            // clears the other highlights and notifies this panel.
            if (MTexasPokerUI.IAPPresenter.Instance.ProductsDict.Count > 0)
            {
                GameObject Go = PurchaseGrid.transform.GetChild(0).gameObject;
                PurchaseItemScript script = Go.GetComponent<PurchaseItemScript>();
                script.setSelected();                
            }

            updateGridPosition();
			Debug.Log("update ok");
		}
    }

    public void UnSelectedAllMallItem()
    {
        int count = PurchaseGrid.transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            GameObject itemGo = PurchaseGrid.transform.GetChild(i).gameObject;
            PurchaseItemScript script = itemGo.GetComponent<PurchaseItemScript>();
            if (script != null)
            {
                script.setUnSelected();
            }
        }
    }

	public void TestCallFromiOSi(string str)
	{
		Debug.Log ("Call PurchaseMallPanel");
		Debug.Log ("response" + str);
	}

	/// <summary>
	/// Expects JSON with a bool success and a string Identifier. Unparsable input returns silently,
	/// and an identifier missing from ProductsDict shows nothing. Otherwise a dialog under baseRoot
	/// shows the product title and result, and the user's info is requested again from the server.
	/// </summary>
	public void BuyProductFinishe(string resultStr)
	{
		Debug.Log ("Unity: BuyProductFinishe");
		string resultMessage = "购买失败";
        JsonData jsonObject;
		try
        	{
            jsonObject = JsonMapper.ToObject(resultStr);
        	}
        	catch (System.Exception)
        	{
            	return;
        	}

        	bool success = (bool)jsonObject["success"];
        	string identifier = (string)jsonObject["Identifier"];

        	if (MTexasPokerUI.IAPPresenter.Instance.ProductsDict.ContainsKey(identifier))
        	{
			resultMessage = success ? "购买成功" : "购买失败";
	        	Product iapPurchaseProduct = MTexasPokerUI.IAPPresenter.Instance.ProductsDict[identifier];
		        CommonDialog dialog = CommonDialog.ShowCommonDialog(baseRoot.transform, iapPurchaseProduct.Title + "\n" + resultMessage, string.Empty);
		        if (dialog != null)
		        {
		            dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
		            MTexasPokerFrame.HttpHelper.GetUserInfo(MTexasPokerFrame.GameContext.Instance.Player.getUserId());
		        }
			}
	}

    /// <summary>
    /// Parses a JSON array of objects with identifier, title, pricelocal and description, creating
    /// ProductsDict if it is absent. An entry whose identifier is already cached is skipped, so the
    /// first copy wins. Unparsable input returns without touching the grid.
    /// </summary>
    public void GetProductFromAppStore(string productJson)
    {
        Debug.Log("Miretro Coming");
        Debug.Log("unity : GetProductFromAppStore" + productJson);
        JsonData jsonObject;
        try
        {
            jsonObject = JsonMapper.ToObject(productJson);
        }
        catch (System.Exception)
        {
            return;
        }

        if (MTexasPokerUI.IAPPresenter.Instance.ProductsDict == null)
        {
            MTexasPokerUI.IAPPresenter.Instance.ProductsDict = new Dictionary<string, Product>();
        }

        for (int i = 0; i < jsonObject.Count; i++)
        {
            JsonData iapProductObject = jsonObject[i];

            Product product = new Product();
            product.Identifier = (string)iapProductObject["identifier"];
            product.Title = (string)iapProductObject["title"];
            product.PriceLocal = (string)iapProductObject["pricelocal"];
            product.Description = (string)iapProductObject["description"];

            Debug.Log("Identifier" + product.Identifier);
            if (!MTexasPokerUI.IAPPresenter.Instance.ProductsDict.ContainsKey(product.Identifier))
            {
                MTexasPokerUI.IAPPresenter.Instance.ProductsDict.Add(product.Identifier, product);
            }
        }

        updateIapMallItems();

        updateGridPosition();
    }

    public void failedTransaction(string str)
    {
        
    }

    public void completeTransaction(string str)
    {
        
    }

    /// <summary>
    /// Called from a widget's setSelected; later buy presses use this product.
    /// </summary>
    public void OnSelectedItem(Product item)
    {
        PurchaseProduct = item;
        updateLeftWindow();
    }

    void updateLeftWindow()
    {
        if (PurchaseProduct != null)
        {
            content.GetComponent<UILabel>().text = PurchaseProduct.Description;
        }
    }

    public void OnBuyItemButton()
    {
        // Does nothing until a product has been selected.
        if (PurchaseProduct != null)
        {
            iAPToiOS.BuyProduct(PurchaseProduct.Identifier, MTexasPokerFrame.GameContext.Instance.Player.getCid());
        }
    }
}
