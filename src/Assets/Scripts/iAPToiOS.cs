/*
 * Passes product and purchase requests to Plugins.AppStore. Each answer goes to every active
 * PurchaseMallPanel one frame later, through a coroutine run on that panel. PressButton creates
 * the purchase panel under "UI Root" and calls its RequestGoldMoney.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// App Store 接口：把请求交给 App Store 一方，结果像原生回调一样送回 PurchaseMallPanel
/// </summary>
public static class iAPToiOS
{
    public static string ApplicationVersion { get; set; }

    //获取当前应用版本号（iOS 原生端回调 Scene_Loading.GetVersionFromiOS；桌面平台没有原生端，直接取程序版本）
    public static void GetApplicationVersion()
    {
        // ToString(3) keeps major.minor.build, for example 1.2.3.
        ApplicationVersion = typeof(iAPToiOS).Assembly.GetName().Version.ToString(3);
    }

    public static Vector2 GetScreenSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    //请求商品信息，回调 PurchaseMallPanel.GetProductFromAppStore
    public static void RequestProductFromAppStore(string json)
    {
        string products = Plugins.AppStore.RequestProducts(json);
        sendToPurchasePanels(panel => panel.GetProductFromAppStore(products));
    }

    //购买商品，回调 PurchaseMallPanel.BuyProductFinishe
    public static void BuyProduct(string productId, string cid)
    {
        string result = Plugins.AppStore.Buy(productId, cid);
        sendToPurchasePanels(panel => panel.BuyProductFinishe(result));
    }

    //打开 App Store 购买面板
    public static void PressButton()
    {
        GameObject root = GameObject.Find("UI Root");
        if (root == null)
        {
            return;
        }
        PurchaseMallPanel panel = PurchaseMallPanel.CreatePurchaseMallPanel(root.transform);
        if (panel != null)
        {
            panel.RequestGoldMoney();
        }
    }

    //原生端的回调是异步的，下一帧才送到
    private static void sendToPurchasePanels(System.Action<PurchaseMallPanel> callback)
    {
        // Every active panel gets the same answer; when no panel is open, the answer is dropped.
        foreach (PurchaseMallPanel panel in NGUITools.FindActive<PurchaseMallPanel>())
        {
            panel.StartCoroutine(callBack(panel, callback));
        }
    }

    private static IEnumerator callBack(PurchaseMallPanel panel, System.Action<PurchaseMallPanel> callback)
    {
        yield return null;
        // A panel destroyed during the wait compares equal to null through Unity's object equality
        // and is skipped.
        if (panel != null)
        {
            callback(panel);
        }
    }
}
