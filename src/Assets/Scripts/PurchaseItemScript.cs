/*
 * Drives one gold product widget in the purchase mall grid. It shows the product's title and local
 * price. When clicked, it clears every item's highlight through the shoping_buy panel, highlights
 * itself by swapping its back and front children, and tells the notified panel which product is
 * selected.
 */
using UnityEngine;

public class PurchaseItemScript : MonoBehaviour {

	private GameObject baseRoot;

    public GameObject NotificationObject = null;
    public bool bGlod = true;

    public Product PurchaseProduct { get; set; }
    public int spriteIndex { get; set; }
    
    
    // Use this for initialization
	void Start () 
	{
	
	}

	public void setBaseRoot(GameObject baseroot)
	{
		baseRoot = baseroot;
	}

	public void clickBuyButton()
	{
		setSelected();
	}

	public void setSelected()
	{
        GameObject UIRootObject = GameObject.Find("UI Root");
        // The panel is looked up by name under UI Root; the mall factory names its instance after
        // its prefab.
        PurchaseMallPanel parentPanel = UIRootObject.transform.FindChild("shoping_buy").GetComponent<PurchaseMallPanel>();
        if (parentPanel != null)
        {
            parentPanel.UnSelectedAllMallItem();
        }
        else
        {
            Debug.LogError("PropertyMallPanel");
        }

		transform.FindChild("back").gameObject.SetActive(false);
		transform.FindChild("front").gameObject.SetActive(true);

        if (NotificationObject != null)
        {
            NotificationObject.GetComponent<PurchaseMallPanel>().OnSelectedItem(PurchaseProduct);
        }
    }

	public void setUnSelected()
	{
		transform.FindChild("back").gameObject.SetActive(true);
		transform.FindChild("front").gameObject.SetActive(false);
	}

	public void updateData()
	{
        // Labels are filled only for gold items that have a product; otherwise the prefab's text
        // stays as it is.
        if (PurchaseProduct != null && bGlod)
        {
            transform.FindChild("nameLabel").GetComponent<UILabel>().text = PurchaseProduct.Title;
            transform.FindChild("valueLabel").GetComponent<UILabel>().text = PurchaseProduct.PriceLocal;

            // Consecutive indices share an icon: 0 and 1 give recharge_1, 2 and 3 give recharge_2,
            // and 5 gives recharge_3.
            int SpriteId = (spriteIndex / 2) + 1;
            transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "recharge_" + SpriteId.ToString();
        }
	}

}
