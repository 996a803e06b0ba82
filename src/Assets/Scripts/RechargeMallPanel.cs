/*
 * Recharge shop panel with a gold tab and a ticket tab. OnGoldPanel or OnTicketPanel records the
 * tab in bGold, highlights its button and requests the pay list. The list is fetched once and
 * cached in GameContext. showPayList then rebuilds the grid with one GoldItem or TicketItem prefab
 * per entry of the matching type. Each entry is given this panel as its base root, so its purchase
 * dialogs open over the panel.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using MTexasPokerFrame;
using System;
using System.Collections.Generic;

public class RechargeMallPanel : MonoBehaviour
{
    GameObject Grid;
    public GameObject baseRoot;
    ButtonGroup btnsGroup;
    bool bGold = true;
    public static RechargeMallPanel CreateRechargeMallPanel(Transform parent)
    {
        // Returns null when the prefab is missing or lacks this component. Otherwise the panel is
        // placed at the world origin, scaled uniformly by UIUtils.getMinScale, and given its
        // parent as baseRoot for error dialogs.
        GameObject asset = Resources.Load("prefabs/ChongZhi") as GameObject;
        if (asset == null)
        {
            Debug.LogError("RechargeMallPanel is null");
            return null;
        }

        GameObject copy = NGUITools.AddChild(parent.gameObject, asset);
        copy.name = asset.name;
        if (copy != null)
        {
            RechargeMallPanel dialog = copy.GetComponent<RechargeMallPanel>();
            if (dialog != null)
            {
                dialog.transform.position = new Vector3(0, 0, 0);
                float minScale =  UIUtils.getMinScale(copy);
                dialog.transform.localScale = new Vector3(minScale, minScale, minScale);
                dialog.baseRoot = parent.gameObject;
            }
            else
            {
                Debug.LogError("dialog == null");
            }
            return dialog;
        }
        return null;
    }

    void Awake()
    {
        // Both are cached here, so the prefab must carry a ButtonGroup and a "Scroll View/Grid"
        // child.
        btnsGroup = transform.GetComponent<ButtonGroup>();
        Grid = transform.FindChild("Scroll View/Grid").gameObject;
    }

    void Start()
    {
    }
    public void onCloseButton()
    { 
        Destroy(gameObject);
    }

    [HideInInspector]
    public void RequestGoldMoney()
    {
        RequestAndroid();
    }
    public void OnGoldPanel(){
        // bGold must be set before the request, because showPayList reads it to choose both the
        // item type and the prefab.
        bGold = true;
        btnsGroup.ToHightLightAt(0);
       
        RequestGoldMoney();
    }
    public void OnTicketPanel(){
        bGold = false;
        btnsGroup.ToHightLightAt(1);
        RequestGoldMoney();
    }
    void RequestAndroid(){
        // A non-empty cached list is reused with no network call.
        if(GameContext.Instance.MtPayList!=null&&GameContext.Instance.MtPayList.Count>0){
           showPayList();
        }else{
            StartCoroutine(WWWHelper.GetMTPayList(
                ( error,  response)=>{
                    if(error != null)
                    {
                        CommonDialog.showMsg(baseRoot.transform,"获取支付列表失败！");
                    }else{
                        // An empty body is treated the same as a failed request.
                        if (string.IsNullOrEmpty(response))
                        {
                            CommonDialog.showMsg(baseRoot.transform,"获取支付列表失败！");
                            return;
                        }
                        try{                
                            List<MtPayItem> list = WWWHelper.ParseMtPayList(response);
                            // Only a non-empty parsed list is cached and shown. An empty result or
                            // a parse exception leaves the grid as it was, and the exception is
                            // only logged.
                            if(list!=null && list.Count>0){
                                GameContext.Instance.MtPayList = list;
                                showPayList();
                            }
                        }catch(Exception ex){
                            Debug.Log("parse mt pay list fail "+ex.ToString());
                        }
                    }
                }
                ));
            
        }
    }
    void RequestIOS(){
    }
    private void updateGridPosition(){
        if(Grid != null){
            UIGrid grid = Grid.GetComponent<UIGrid>();
            if(grid !=null){
                grid.repositionNow=true;
                grid.Reposition();
            }
        }
    }
    void showPayList(){
        if(Grid == null)
        {
            return;
        }
        // Old entries are removed first so that switching tabs never mixes items. Type 1 feeds the
        // gold tab and type 2 the ticket tab.
        UIUtils.removeAllChild(Grid);
        Debug.Log("grid count:"+Grid.transform.childCount);
        List<MtPayItem> mtPayItems=null;
        if(bGold){
             mtPayItems =GameContext.Instance.MtPayListByType(1);
        }else{
             mtPayItems =GameContext.Instance.MtPayListByType(2);
        }
        
        if (mtPayItems == null|| mtPayItems.Count==0)
        {
            return;
        }
        Debug.Log("list count :"+mtPayItems.Count);
        int index=1;
        foreach(MtPayItem item in mtPayItems)
        {
            string path = "prefabs/TicketItem";
            if(bGold){
                path = "prefabs/GoldItem";
            }
            GameObject asset = Resources.Load(path) as GameObject;
            // A missing prefab stops the loop, and entries already added stay in place.
            if (asset == null)
            {
                Debug.LogError("recharge Item is null");
                break;
            }

            GameObject copy = NGUITools.AddChild(Grid.gameObject, asset);

            if (copy != null)
            {
                Debug.Log("index :"+index++);
                copy.name = asset.name;
                copy.transform.localPosition = new Vector3(1,1,1);
                if(bGold){
                    RechargeItemGold items = copy.GetComponent<RechargeItemGold>();
                    items.setBaseRoot(this.gameObject);
                    // PayItem is assigned before UpdateData, which reads it. The (1,1,1) position
                    // set above is replaced when the grid repositions.
                    items.PayItem = item;
                    items.UpdateData();
                }else{
                    RechargeItemTicket items = copy.GetComponent<RechargeItemTicket>();
                    items.setBaseRoot(this.gameObject);
                    items.PayItem = item;
                    items.UpdateData();
                    
                }
                   
            }
        }
        // Layout runs on the next frame, once the entries added in this frame are in place.
        StartCoroutine(asyncUpdateGridPosition());
    }
    IEnumerator asyncUpdateGridPosition()
    {
        yield return 0;
        updateGridPosition();
    }
}
