/*
 * Shows a modal panel that exchanges a prize for money. A caller creates it with
 * CreateAwardExchangeMoneyPanel and fills the amount with setAward. It must also call
 * setContextIdAndRank and setBaseRoot before the submit button is pressed, because onSubmitButton
 * sends those ids to exchangePrizeMoney and places its result dialog under baseRoot.
 */
using UnityEngine;

public class AwardExchangeMoney : MonoBehaviour
{
    public GameObject MoneyLabel;
    private long context_id;
    private int rank_id;
    private GameObject baseRoot;

    public static AwardExchangeMoney CreateAwardExchangeMoneyPanel(Transform parent)
    {
        // The prefab is looked up by name in Resources. If it is missing, no panel is created and
        // null is returned.
        GameObject Prefab = Resources.Load("you_xi_dui_huan") as GameObject;
        if (Prefab == null)
        {
            Debug.LogError("MailAwardInfoPanelScript is null");
            return null;
        }
        Debug.Log("MailAwardInfoPanelScript is not null");
        // AddChild creates the prefab under parent. Scale and position are then reset so the panel
        // sits at the parent's origin, and it is sized as a modal.
        GameObject root = NGUITools.AddChild(parent.gameObject, Prefab);
        if (root != null)
        {
            var dialog = root.GetComponent<AwardExchangeMoney>();
            if (dialog != null)
            {
                root.transform.localScale = Vector3.one;
                root.name = root.name;
                root.transform.localPosition = Vector3.zero;
                UIUtils.resetModalSize(root);
            }
            else
            {
                Debug.LogError("dialog == null");
            }
            // If the prefab lacks this component, null is returned even though the created object
            // stays in the scene.
            return dialog;
        }
        return null;
    }

    public void setAward(long exchange)
    {
        // MoneyLabel must have a child named "Label" with a UILabel. The amount is formatted by
        // numberToString.
        MoneyLabel.transform.FindChild("Label").GetComponent<UILabel>().text = MTexasPokerFrame.Util.numberToString(exchange);
    }

    public void setContextIdAndRank(long contextid, int rankid)
    {
        context_id = contextid;
        rank_id = rankid;
    }

    public void setBaseRoot(GameObject baseroot)
    {
        baseRoot = baseroot;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    // 确定优惠券兑换按钮
    public void onSubmitButton()
    {
        // The request runs as a coroutine on this panel, so destroying the panel with onBackbutton
        // stops it before the callback runs.
        StartCoroutine(MTexasPokerFrame.WWWHelper.exchangePrizeMoney(context_id, rank_id, (error, response) =>
        {
            // The failure text stays unless there is no error and ParseResult reports success.
            string message = "兑换失败";
            if (error == null)
            {
                bool success = MTexasPokerFrame.HttpHelper.ParseResult(response);
                if (success)
                {
                    message = "兑换成功";
                    // After a successful exchange, the current player's user info is fetched again
                    // so the new balance can be picked up.
                    MTexasPokerFrame.HttpHelper.GetUserInfo(MTexasPokerFrame.GameContext.Instance.Player.getUserId());
                }
            }
            var commonDialog = CommonDialog.ShowCommonDialog(baseRoot.transform, message, string.Empty);
            commonDialog.setButton(CommonDialog.CommonButton.ButtonMiddle, "关闭", null);
        }));
    }
    // 返回按钮
    public void onBackbutton()
    {
        GameObject.Destroy(gameObject);
    }
}
