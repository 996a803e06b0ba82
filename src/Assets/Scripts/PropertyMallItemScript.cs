/*
 * Backs one tile in the mall grid. updateData fills the name and price labels and starts a
 * download of the item image, which is shown once propertyImageUpdate receives it. Clicking the
 * tile asks the PropertyMallPanelNew panel under baseRoot to unselect every tile, switches this
 * tile to its front look and passes its MallProperty to the PropertyLeftWindow on
 * NotificationObject.
 */
using UnityEngine;
using MTexasPokerUI;
using MTexasPokerFrame;


public class PropertyMallItemScript : MonoBehaviour {

	public MallProperty MallProperty{
		get;
		set;
	}

	public GameObject NotificationObject;

	/// <summary>
	/// Must be set through setBaseroot before setSelected runs, because the panel lookup starts
	/// from it.
	/// </summary>
	private GameObject baseRoot;

	private Transform PropertySprite;


	// Use this for initialization
	void Start () {
		// The texture stays hidden until an image arrives.
		PropertySprite = transform.FindChild ("Texture");
		PropertySprite.gameObject.SetActive (false);
	}

	public void setBaseroot(GameObject _baseRoot){
		this.baseRoot = _baseRoot;
	}

	public void clickMallProperty(){
		setSelected ();
	}

	/// <summary>
	/// Callback for DownloadAndSaveFile; draws the saved texture at 110 by 90, then reveals it.
	/// </summary>
	private void propertyImageUpdate(string e,string texturePath){
		UIUtils.updateUserPortrait (e, texturePath, PropertySprite, new Vector2(110,90), false);
		PropertySprite.gameObject.SetActive (true);
	}

	/// <summary>
	/// Unselecting all tiles first leaves this tile as the only one in the front state.
	/// </summary>
	public void setSelected(){
		PropertyMallPanel centerPanel = baseRoot.transform.FindChild ("PropertyMallPanelNew").gameObject.GetComponent<PropertyMallPanel> ();
		if (centerPanel != null) {
			centerPanel.UnSelectedAllMallItem();
		}else{
			Debug.LogError("PropertyMallPanel");
		}

		this.transform.FindChild("back").gameObject.SetActive(false);
		this.transform.FindChild("front").gameObject.SetActive(true);
		if (NotificationObject != null) {
			NotificationObject.GetComponent<PropertyLeftWindow>().setSelectedItem(MallProperty);
		}
	}

	public void setUnSelected(){
		this.transform.FindChild("back").gameObject.SetActive(true);
		this.transform.FindChild("front").gameObject.SetActive(false);
	}

	public void updateData(){
		transform.FindChild("nameLabel").GetComponent<UILabel> ().text = MallProperty.Name;
		transform.FindChild("valueLabel").GetComponent<UILabel> ().text = MallProperty.GemStonePrice.ToString ();
		if (MallProperty != null) {
			Debug.Log ("url: "+MallProperty.ImageUrl.ToString ());
			// No download starts when ImageUrl is empty, so the texture stays hidden.
			if (!string.IsNullOrEmpty (MallProperty.ImageUrl)) {
				string url = MallProperty.ImageUrl;
				StartCoroutine(WWWHelper.DownloadAndSaveFile(url, this.propertyImageUpdate));
			}
		}
	}

}
