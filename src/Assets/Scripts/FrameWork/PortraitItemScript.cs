/*
 * Runs one cell of the portrait grid. It shows the price or an owned label, loads the lobby sprite
 * through `PortraitPresenter`, and plays the selection effects. `RunScaleAnimate` first deselects
 * every cell in `NotifyObject`'s grid and then selects this one with sound, a bubble flag, a scale
 * tween and its "xing_xing" child. `Item` and `NotifyObject` must be assigned before these methods
 * run.
 */
using UnityEngine;
using MTexasPokerFrame;
using MTexasPokerUI;

public class PortraitItemScript : MonoBehaviour {

	public GameObject GoldPrice;
    public GameObject GoldNode;
	public GameObject PortraitObject;
	public GameObject NotifyObject;
	public bool bSelected;

	public PortraitItem Item;
	// Use this for initialization
	void Start () {
	}
	
	public void updateData(){
		updateDataLabel();
		PortraitPresenter.Instance.UpdatePortrait( Item.Itemid ,AVATAR_PORTRAIT.LOBBY_FACE, PortraitObject.GetComponent<UI2DSprite>(), null );
	}
	public void updateDataLabel()
    {
        GoldNode.SetActive(true);
        if (!Item.owned)
        {
            GoldPrice.GetComponent<UILabel>().text = Util.numberToString(Item.goldprice);
        }
        else
        {
            GoldPrice.GetComponent<UILabel>().text = "已购买";
        }
	}
	/// <summary>
	/// A selected cell scales from 0.75 to 1.0 and a deselected one from 1.0 to 0.75.
	/// `ResetToBeginning` makes each play start from the `from` value.
	/// </summary>
	void ObjectSelectedAnimate( bool bSel ){
		gameObject.GetComponent<EasyBubble>().bubble = bSel;
		
		TweenScale tween = PortraitObject.transform.GetComponent<TweenScale>(); 
		tween.enabled = true;

		if (bSel)
		{
			tween.from.x = 0.75f;
			tween.from.y = 0.75f;

			tween.to.x = 1.0f;
			tween.to.y = 1.0f;
		}
		else 
		{
			tween.from.x = 1.0f;
			tween.from.y = 1.0f;
			
			tween.to.x = 0.75f;
			tween.to.y = 0.75f;
		}
		
		tween.ResetToBeginning();
		tween.PlayForward();
		
		transform.FindChild("xing_xing").gameObject.SetActive(bSel);
	}
	
	public void RunScaleAnimate() {
		
		UIGrid parentGrid = NotifyObject.transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();
		// The loop also covers this cell, which is closed and then selected again, so its tween
		// restarts every time.
		for (int i=0; i< parentGrid.transform.childCount; ++i) {
			PortraitItemScript itemScript = parentGrid.transform.GetChild(i).GetComponent<PortraitItemScript>();
			itemScript.CloseScaleAnimate();
		}
		
		bSelected = true;
		PortaitPanelSelect.PlaySelectedAudio();
		ObjectSelectedAnimate(true);
		
	}
	
	public void CloseScaleAnimate(){
		bSelected = false;
		ObjectSelectedAnimate(false);
	}
}
