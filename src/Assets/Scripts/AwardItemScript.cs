/*
 * One entry in a list of awards. updateItem shows the award's name, clears the selection and
 * downloads its image into Potrait. A click deselects every sibling under the same parent and then
 * selects this entry, so at most one entry in the list stays selected.
 */
using UnityEngine;

// 具体项
public class AwardItemScript : MonoBehaviour
{
    public GameObject labelObj;
    public GameObject selctedObj;
    public bool bSelected;
    public Award item;
    public GameObject Potrait;

    void Start()
    {
    }

    // 更新项信息
    public void updateItem(Award inputItem)
    {
        item = inputItem;
        // Selection is cleared on every update, so a reused entry never keeps an old highlight.
        bSelected = false;
        selctedObj.SetActive(false);
        if (item != null)
        {
            labelObj.GetComponent<UILabel>().text = item.name;          
            Debug.Log("award url:" + item.imgurl);
            // The image is downloaded and saved, then passed to AwardPortraitUpdate.
            StartCoroutine(MTexasPokerFrame.WWWHelper.DownloadAndSaveFile(item.imgurl, AwardPortraitUpdate));
        }
    }
    // 物品图片
    private void AwardPortraitUpdate(string e, string texturePath)
    {
        // The image is fitted into a 138 by 86 area inside Potrait.
        UIUtils.updateUserPortrait(e, texturePath, Potrait.transform, new Vector2(138f, 86f),true);
    }

    // 外部调用，使自己不被选中
    public void setUnSelected()
    {
        selctedObj.SetActive(false);
        bSelected = false;
    }

    // 点击事件
    public void OnClickItem()
    {
        // 统一设置为不选中
        for (int i = 0, j = transform.parent.childCount; i < j; ++i)
        {
            GameObject child = transform.parent.GetChild(i).gameObject;
            if (child != null)
            {
                child.GetComponent<AwardItemScript>().setUnSelected();
            }
        }
        // 自己被设置为选中
        selctedObj.SetActive(true);
        bSelected = true;
    }
}
