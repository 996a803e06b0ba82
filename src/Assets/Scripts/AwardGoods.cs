/*
 * Collects a recipient's name, phone and email for a goods award and submits them. A caller
 * creates the panel with CreateAwardGoodsPanel, then calls setAward and setContextIdAndRank.
 * onSubmitButton reads the three input labels and checks the email against a pattern. It then
 * posts the fields through CommitAward and shows a result dialog on top of this panel.
 */
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using UnityEngine;

public class AwardGoods : MonoBehaviour
{
    public GameObject ReceiveManLabel;
    public GameObject PhoneLabel;
    public GameObject EmailLabel;
    private Award item;
    private long context_id;
    private int rank_id;
    private GameObject baseRoot;

    public static AwardGoods CreateAwardGoodsPanel(Transform parent)
    {
        GameObject Prefab = Resources.Load("shou_huo_di_zhi_1") as GameObject;
        if (Prefab == null)
        {
            Debug.LogError("MailAwardInfoPanelScript is null");
            return null;
        }
        Debug.Log("MailAwardInfoPanelScript is not null");
        GameObject root = NGUITools.AddChild(parent.gameObject, Prefab);
        if (root != null)
        {
            var dialog = root.GetComponent<AwardGoods>();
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
            return dialog;
        }
        return null;
    }

    /// <summary>
    /// This must be called before submitting, since onSubmitButton reads item.id.
    /// </summary>
    public void setAward(Award awardItem)
    {
        item = awardItem;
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

    // 确定奖品按钮
    public void onSubmitButton()
    {
        string Email = EmailLabel.transform.FindChild("Label").GetComponent<UILabel>().text;
       
        string emailstr = @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        Regex emailRegex = new Regex(emailstr);
        bool IsEmail = emailRegex.IsMatch(Email);
        // When the email is invalid, a notice dialog is shown and nothing is sent.
        if (!IsEmail)
        {
            CommonDialog dialog = CommonDialog.ShowCommonDialog(transform, "邮箱地址不合法，请自己查看！", "提示");
            if (dialog != null)
            {
                dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
            }
            return;
        }

        // The name and phone are sent as the labels' raw text, with no format check. Only the
        // email is validated above.
        NameValueCollection values = new NameValueCollection();
        values.Add("awardId", item.id.ToString());
        values.Add("userFullname", ReceiveManLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
        values.Add("mobileNumber", PhoneLabel.transform.FindChild("Label").GetComponent<UILabel>().text);
        values.Add("email", Email);
        // The request runs as a coroutine on this panel, so it stops if the panel is destroyed
        // first.
        StartCoroutine(MTexasPokerFrame.WWWHelper.CommitAward(context_id, rank_id, values, (error, response) =>
        {
            // The failure text stays unless there is no error and ParseResultSuccess returns true.
            string message = "兑换奖品失败";
            if (error == null)
            {
                bool success = MTexasPokerFrame.HttpHelper.ParseResultSuccess(response);  
                if (success)
                {
                    message = "兑换奖品成功";
                }
            }           
            // The result dialog is parented to this panel, so pressing back destroys it along with
            // the panel.
            var commonDialog = CommonDialog.ShowCommonDialog(transform, message, string.Empty);
            if (commonDialog != null)
            {
                commonDialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");
            }
        }));
      
    }
    // 返回按钮
    public void onBackbutton()
    {
        GameObject.Destroy(gameObject);
    }
}
