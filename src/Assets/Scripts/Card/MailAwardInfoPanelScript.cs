/*
 * An award-detail popup opened from mail. The caller creates it, then supplies the base root,
 * contest id and rank, and the exchangeable amount. updateAwardPanel rebuilds the grid with one
 * AwardItem child per award and triggers the first child's click handler. The exchange button
 * opens a money-exchange panel under this popup, passing on the stored values. The address button
 * finds the first selected grid item and opens a panel by its award type under the base root.
 * setBaseRoot and setContestAndRank must therefore be called before either button is used.
 */
using UnityEngine;
using System.Collections;


public class MailAwardInfoPanelScript : MonoBehaviour {

    public GameObject ExchangeMoneyButton;
	
    public Transform GridTransform;
    /// <summary>
    /// Parent for the panels opened by OnClickAddressButton, and passed on to every panel this
    /// popup creates.
    /// </summary>
    private GameObject baseRoot;
    private long exchangeMoney;
    private long context_id;
    private int rank_id;

    public void setBaseRoot(GameObject baseroot)
    {
	    baseRoot = baseroot;
    }
    /// <summary>
    /// 创建弹出框
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static MailAwardInfoPanelScript CreateMailAwardInfoPanel(Transform parent)
    {
        GameObject Prefab = Resources.Load("jiang_pin_info") as GameObject;

        if (null == Prefab)
        {
            Debug.LogError("MailAwardInfoPanelScript is null");
            return null;
        }

        Debug.Log("MailAwardInfoPanelScript is not null");
        GameObject bj = NGUITools.AddChild(parent.gameObject, Prefab);
        if (null != bj)
        {
            MailAwardInfoPanelScript dialog = bj.GetComponent<MailAwardInfoPanelScript>();
            if (null != dialog)
            {
                // 设置碰撞
                bj.transform.localScale = Vector3.one;
                bj.name = bj.name;
                bj.transform.localPosition = Vector3.zero;
                // Resizes the modal for the new instance; the instance keeps its own name.
                UIUtils.resetModalSize(bj);

               
            }
            else
            {
                Debug.LogError("dialog == null");
            }

            return dialog;
        }
        else
        {
            return null;
        }
    }

	
   // Use this for initialization
    void Start () {
    }
	
    public void setContestAndRank(long contextId, int rankId) 
    {
	    context_id = contextId;
	    rank_id = rankId;
    }
	
	
    /// <summary>
    /// The button's visibility follows bCan. exchangeMoney is updated only when bCan is true,
    /// otherwise the previous amount is kept.
    /// </summary>
    public void updateChangeMoney(bool bCan, long moneyAcount) {
        ExchangeMoneyButton.SetActive(bCan);
        if (bCan)
        {
            exchangeMoney = moneyAcount;
	    }
    }

    public void updateAwardPanel(System.Collections.ArrayList items)
    {
        UIGrid grid = this.GridTransform.GetComponent<UIGrid>();
        // Removes previous items so repeated calls do not stack entries. The loop stops at the
        // first failed prefab load.
        UIUtils.removeAllChild(grid.gameObject);

        for (int i = 0; i < items.Count; i++)
        {
            GameObject bj = Resources.Load("AwardItem") as GameObject;
            if (null == bj)
            {
                Debug.LogError("PortraitPrefab is null");
                break;
            }

            GameObject newChild = NGUITools.AddChild(this.GridTransform.gameObject, bj);
            if (null != newChild)
            {
                // Each element of items must be an Award, or the cast throws.
                Award item = (Award)items[i];

                newChild.transform.position = new Vector3(0, 0, 0);
                newChild.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                AwardItemScript itemScript = newChild.GetComponent <AwardItemScript>();
                itemScript.updateItem(item);
                
            }
            else
            {
                Debug.LogError("dialog == null");
            }
        }
        // Lays the new children out at once, then calls the first child's click handler when any
        // item was added.
        grid.repositionNow = true;
        grid.Reposition();
        if (items.Count > 0)
        {
            this.GridTransform.GetChild(0).GetComponent<AwardItemScript>().OnClickItem();
        }
    }

	
    public void OnCloseButton()
    {
	    GameObject.Destroy(this.gameObject);		
    }

    public void OnClickExchangeButton() {
	    // The formatted message is only logged; the amount itself goes to the exchange panel
	    // below.
	    string message = string.Format("您可以兑换{0}游戏币",exchangeMoney);
	    Debug.Log(message);

        AwardExchangeMoney exchangePanel = AwardExchangeMoney.CreateAwardExchangeMoneyPanel(this.transform);
        exchangePanel.setContextIdAndRank(context_id,rank_id);
        exchangePanel.setBaseRoot(baseRoot);
        exchangePanel.setAward(exchangeMoney);
	
    }

    public void OnClickAddressButton() {
        
        int count = GridTransform.childCount;
        AwardItemScript tmpItem = null;
        // The first child whose bSelected is true is used; when none is selected, nothing happens.
        for (int i = 0; i < count; i++) 
        {
            GameObject child = GridTransform.GetChild(i).gameObject;
            if (null != child)
            {
                AwardItemScript itemScript = child.GetComponent<AwardItemScript>();
                if (itemScript.bSelected) {
                    tmpItem = itemScript;
                    break;
                }
            }
        }
	    if (null != tmpItem) {
	        // Type 0 opens the goods panel, 1 the recharge panel and 3 the money panel, each under
	        // baseRoot with the same award, contest id and rank. Type 2 and any other value open
	        // nothing.
	        switch (tmpItem.item.awardtype) {
		        case 0:
		        {
            		AwardGoods awardGoods =  AwardGoods.CreateAwardGoodsPanel(this.baseRoot.transform);
                    awardGoods.setAward(tmpItem.item);
                    awardGoods.setContextIdAndRank(context_id, rank_id);
                    awardGoods.setBaseRoot(baseRoot);
            	        }
		            break;
		        case 1:
		        {
                    AwardRecharge awardRecharge = AwardRecharge.CreateAwardRechargePanel(this.baseRoot.transform);
                    awardRecharge.setAward(tmpItem.item);
                    awardRecharge.setContextIdAndRank(context_id, rank_id);
                    awardRecharge.setBaseRoot(baseRoot);
		        }
		            break;
		        case 2:
        	        //物理兑换,不用内部处理.
		            break;
		        case 3:
		        {
            		AwardMoney awardMoney = AwardMoney.CreateAwardMoneyPanel(this.baseRoot.transform);
                    awardMoney.setAward(tmpItem.item);
                    awardMoney.setContextIdAndRank(context_id, rank_id);
                    awardMoney.setBaseRoot(baseRoot);
		        }
		            break;
		        default:
		            break;
	        }
	    }
    }

}
