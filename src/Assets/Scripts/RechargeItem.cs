/*
 * Base behaviour for one entry in the recharge shop. clickBuyButton asks the server for a payment
 * URL for PayItem, and GetMtPayUrlCallback parses the JSON reply. On success, loadPayUrl opens a
 * web payment panel at that URL. Every failure is shown as a dialog under baseRoot, so setBaseRoot
 * must be called before a reply arrives.
 */
using UnityEngine;
using System;
using LitJson;
using MTexasPokerFrame;

public class RechargeItem : MonoBehaviour
{
    public MtPayItem PayItem{ get; set; }   
    GameObject baseRoot;   
    UniWebView webView;

    void Start()
    {
       
    }
    /// <summary>
    /// Strips trailing zeros after a decimal point, then the point itself: "12.50" becomes "12.5"
    /// and "12.00" becomes "12". A string without '.' comes back unchanged, which keeps the zeros
    /// in "1200".
    /// </summary>
    public string trimPriceZero(string s){
        int index = s.IndexOf('.');
        if(index<0){
            return s;
        }
        while(s.Length>0){
            char c = s[s.Length-1];
            if(c =='0'){
                s = s.Substring(0,s.Length-1);
            }else if(c =='.'){
                s = s.Substring(0,s.Length-1);
                break;
            }else{
                break;
            }
        }
        return s;

    }
    public void setBaseRoot(GameObject baseroot)
    {
        baseRoot = baseroot;
    }
    public void clickBuyButton()
    {
        // PayItem must be assigned first, because its product id, price and type are sent; the
        // reply goes to GetMtPayUrlCallback.
        StartCoroutine(WWWHelper.GetMTPayUrl(PayItem.ProductId,PayItem.Price,PayItem.Type,
          GetMtPayUrlCallback));
    }
    private void GetMtPayUrlCallback(string error, string response)
    {
        if (error != null)
        {
            Debug.Log("GetMtPayUrlCallback failed " + error);
            CommonDialog.showMsg(baseRoot.transform,error);
        }else{
            try
            {                
                // A malformed reply, or any exception later in the success path (including opening
                // the panel), is caught below and shows the generic failure text.
                JsonData jsonObject = JsonMapper.ToObject(response);
                bool success = JsonUtil.getBoolValue(jsonObject,"success");
                if(success){
                    string payUrl = JsonUtil.getStringValue(jsonObject,"payURL");
                    string orderId = JsonUtil.getStringValue(jsonObject,"orderId");
                    Debug.Log("pay url "+payUrl +" id "+orderId);
                    String appOrderId =JsonUtil.getStringValue(jsonObject,"apporderId");
                    AnalyticsHelper.Instance.onChargeRequest(appOrderId,PayItem);
                    loadPayUrl(payUrl);
                }else{
                    string msg = JsonUtil.getStringValue(jsonObject,"msg");
                    // A missing or empty server message is replaced by a fixed failure text, so
                    // the dialog is never blank.
                    if(string.IsNullOrEmpty(msg)){
                        msg = "下单失败！";
                    }
                    CommonDialog.showMsg(baseRoot.transform,msg);

                }
            }catch(Exception ex){
                Debug.Log("login error "+ex.ToString());
                CommonDialog.showMsg(baseRoot.transform,"下单失败！");
            }
        }
        
    }

    void loadPayUrl(String url)
    {
        // The panel is parented to the object named "UI Root". LoadingURL must be set before
        // updatePayShowPanel, which does nothing while the URL is null.
        RechargePayPanel rechargePanel = RechargePayPanel.CreateRechargePayPanel(GameObject.Find("UI Root").transform);
        rechargePanel.LoadingURL = url;
        rechargePanel.updatePayShowPanel();
    }   
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
        
    }

    void OnLoadBegin(UniWebView webView, string loadingUrl) {
      
    }
    void autoClose()
    {

    }
    
}
