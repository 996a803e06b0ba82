/*
 * Payment page hosted in a UniWebView. A caller creates the panel, sets LoadingURL and calls
 * updatePayShowPanel. The web view is created on first use and shown once the page loads. The
 * panel destroys itself when a navigation URL contains "closepanel".
 */
using UnityEngine;
using MTexasPokerFrame;

public class RechargePayPanel : MonoBehaviour
{
    public MtPayItem PayItem{ get; set; }
    GameObject baseRoot;
    [HideInInspector]
    public string LoadingURL{get;set;}
    public UniWebView _webView;    
    public static RechargePayPanel CreateRechargePayPanel(Transform parent)
    {
        GameObject asset = Resources.Load("prefabs/RechargePayWebPanel") as GameObject;
        if (asset == null)
        {
            Debug.LogError("RechargePayWebPanel is null");
            return null;
        }

        GameObject copy = NGUITools.AddChild(parent.gameObject, asset);        

        if (copy != null)
        {
            copy.name = asset.name;
            copy.transform.localScale = Vector3.one;
            copy.transform.localPosition = Vector3.zero;       
            RechargePayPanel  dialog = copy.GetComponent<RechargePayPanel>();
            if (dialog == null)
            {
                Debug.LogError("dialog == null");
            }
            return dialog;
        }
        return null;
    }

    void Start()
    {
        
    }	
    public void clickBuyButton()
    {
       
    }
    public void updatePayShowPanel()
    {
        if(LoadingURL == null)
        {
            return ;
        }
        
        if (_webView == null) {
            // The component and its load, close and begin handlers are attached once. Later calls
            // reuse it until OnWebViewShouldClose clears the field.
            _webView = gameObject.AddComponent<UniWebView>();
            _webView.OnLoadComplete += OnLoadComplete;
            _webView.OnWebViewShouldClose += OnWebViewShouldClose;
            _webView.OnLoadBegin += OnLoadBegin;
        }
        // Removing before adding keeps a single OnEvalBeginLoad subscription no matter how often
        // this method runs.
        _webView.OnLoadBegin -= OnEvalBeginLoad;
        _webView.OnLoadBegin += OnEvalBeginLoad;
        // Integer arithmetic scaled from a 640-pixel reference: a 1080-pixel-high screen gives 84,
        // so the first and last insets are 94.
        int inset = 50*Screen.height/640;
        _webView.insets = new UniWebViewEdgeInsets( inset+10 , 0, 0, inset+10 );
        _webView.SetShowSpinnerWhenLoading(true);
        _webView.url = LoadingURL;
        _webView.autoShowWhenLoadComplete = true;
        _webView.Load();

    }
    void OnEvalBeginLoad(UniWebView webView, string result) {    
        if(result.IndexOf("closepanel")>-1){
            ClosePayPanel();
            return;
        }
    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
    }

    void OnLoadBegin(UniWebView webView, string loadingUrl) {
    }



    bool OnWebViewShouldClose(UniWebView webView) {
        // Only this panel's own view may close. Clearing the field makes the next
        // updatePayShowPanel create a fresh component.
        if (webView == _webView) {
            _webView = null;
            return true;
        }
        return false;
    }
      public void ClosePayPanel()
    {     
        // Deactivating hides the panel at once, because Destroy only takes effect at the end of
        // the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

}
