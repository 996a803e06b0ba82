/*
 * Drives one cell in the property mall panel. updateData fills its name and count labels from a
 * MyProperty or StoneProperty and downloads its image. setSelected highlights the cell and passes
 * the item to the PropertyLeftWindow on NotificationObject. Selection first tells the
 * PropertyMallPanel under baseRoot to unselect every item, so setBaseRoot must be called before a
 * cell is clicked.
 */
using UnityEngine;
using MTexasPokerFrame;
public class MyPropertyMallItemScript : MonoBehaviour {

	public MyProperty MyPropertyItem {
		get;
		set;
	}
	public StoneProperty StonePropertyItem {
		get;
		set;
	}

	public ulong UserId {
		get;
		set;
	}

	public GameObject NotificationObject;

	GameObject baseRoot = null;

	PropertyPopWindow.PopType propertyPopType;

	Transform PropertySprite;

	// Use this for initialization
	void Start () {
		// The image child stays hidden from Start until a download finishes in
		// propertyImageUpdate, so an item with an empty ImageUrl never shows one.
		PropertySprite = transform.FindChild ("Texture");
		PropertySprite.gameObject.SetActive (false);
	}

	public void setBaseRoot(GameObject baseroot)
	{
		baseRoot = baseroot;
	}

	public void setPopType(PropertyPopWindow.PopType pType){
		propertyPopType = pType;
	}

	public void setSelected()
	{
		//道具商城面板New
	PropertyMallPanel ppm = baseRoot.transform.FindChild("PropertyMallPanelNew").GetComponent< PropertyMallPanel>();
		if(ppm != null)
		{	
			ppm.UnSelectedAllMyPropertyItem();
		}
		else
		{
			Debug.LogError ("PropertyMallPanel");
		}

		transform.FindChild ("back").gameObject.SetActive (false);
		transform.FindChild ("front").gameObject.SetActive (true);
		// When both items are set, MyPropertyItem is the one passed on here, whereas updateData
		// writes the stone values last.
		if(NotificationObject != null){
			if(MyPropertyItem != null){
				NotificationObject.GetComponent<PropertyLeftWindow>().setSelectedItem(MyPropertyItem);
			}else if(StonePropertyItem != null){
				NotificationObject.GetComponent<PropertyLeftWindow>().setSelectedItem(StonePropertyItem);
			}
		}
	}
	
	public void setUnSelected()
	{
		transform.FindChild ("back").gameObject.SetActive (true);
		transform.FindChild ("front").gameObject.SetActive (false);
	}
	
	public void clickMyProperty()
	{
		setSelected ();
	}

	void propertyImageUpdate (string e, string texturePath)
	{

		// The downloaded image is fitted to 126 by 126 before the image child is made visible.
		UIUtils.updateUserPortrait (e, texturePath, PropertySprite, new Vector2 (126, 126),true);
		PropertySprite.gameObject.SetActive (true);
	}
	public void updateData(){
		if (MyPropertyItem != null) {
			transform.FindChild ("nameLabel").GetComponent<UILabel> ().text = MyPropertyItem.PropertyName.ToString ();
			transform.FindChild ("valueLabel").GetComponent<UILabel> ().text = MyPropertyItem.PropertyCount.ToString ();
		
			Debug.Log ("url: " + MyPropertyItem.ImageUrl);
			if (!string.IsNullOrEmpty (MyPropertyItem.ImageUrl)) {
			
				string url = MyPropertyItem.ImageUrl;
				StartCoroutine (WWWHelper.DownloadAndSaveFile (url, propertyImageUpdate));
			}
		}
		
		if (StonePropertyItem != null) {
			transform.FindChild ("nameLabel").GetComponent<UILabel> ().text = StonePropertyItem.Name;
			transform.FindChild ("valueLabel").GetComponent<UILabel> ().text = StonePropertyItem.Count.ToString ();
		
			Debug.Log ("url: " + StonePropertyItem.ImageUrl);
			if (!string.IsNullOrEmpty (StonePropertyItem.ImageUrl)) {
				
				string url = StonePropertyItem.ImageUrl;
				StartCoroutine (WWWHelper.DownloadAndSaveFile (url, propertyImageUpdate));
			}
		}
	}
}
