/*
 * Drives one selectable item cell in the property-sending panel. It shows either a MyProperty or a
 * StoneProperty, downloads its image, and keeps a send count that the player adjusts with the add
 * and subtract buttons. Selecting a cell first asks PropertySendPanel to unselect every item and
 * then highlights this one, so only one cell is marked at a time. The image callback uses
 * PropertySprite, which is looked up in Start.
 */
using UnityEngine;
using MTexasPokerFrame;
public class MyPropertyItemAddSubScript : MonoBehaviour {

	public MyProperty MyPropertyItem {
		get;
		set;
	}
	public StoneProperty StonePropertyItem {
		get;
		set;
	}

	GameObject baseRoot = null;
	
	Transform PropertySprite;
	public GameObject countLabel;
	public bool bSelected = false;

	/// <summary>
	/// count is the amount chosen to send and totalCount the amount owned; updateData sets
	/// totalCount from the item's count.
	/// </summary>
	long count =1L;
	long totalCount=1L;
	// Use this for initialization
	void Start () {
		PropertySprite = transform.FindChild ("Texture");
		PropertySprite.gameObject.SetActive (false);
		setUnSelected ();
	}

	public long getCount(){
		return count;
	}

	public void setBaseRoot(GameObject baseroot)
	{
		baseRoot = baseroot;
	}

	public void setSelected()
	{
		//道具赠送面板
		PropertySendPanel ppm = GameObject.Find("UI Root/friend_inf_1").transform.GetComponent< PropertySendPanel>();
		if(ppm != null)
		{	
			ppm.UnSelectedAllMyPropertyItem();
		}
		else
		{
			Debug.LogError ("PropertyMallPanel");
		}
		
		bSelected = true;
		transform.FindChild ("Background").gameObject.SetActive (false);
		transform.FindChild ("front").gameObject.SetActive (true);
		transform.FindChild ("Sprite").gameObject.SetActive (true);
		PropertySendPanel.SelectedMyPropertyItem ();
	}

	public void setUnSelected()
	{
		bSelected = false;
		transform.FindChild ("Background").gameObject.SetActive (true);
		transform.FindChild ("front").gameObject.SetActive (false);
		transform.FindChild ("Sprite").gameObject.SetActive (false);
	}
	
	public void clickMyProperty()
	{
		setSelected ();
	}

	void propertyImageUpdate (string e, string texturePath)
	{

		UIUtils.updateUserPortrait (e, texturePath, PropertySprite, new Vector2 (126, 126),false);
		PropertySprite.gameObject.SetActive (true);
	}
	public void updateData(){
		if (MyPropertyItem != null) {
			transform.FindChild ("Container/Sprite/countlabel").GetComponent<UILabel> ().text = "1";
			// When both item kinds are set, the stone block runs second and its values overwrite
			// the labels and totalCount.
			transform.FindChild ("valueLabel").GetComponent<UILabel> ().text = MyPropertyItem.PropertyCount.ToString ();
			totalCount = MyPropertyItem.PropertyCount;
		
			Debug.Log ("url: " + MyPropertyItem.ImageUrl);
			if (!string.IsNullOrEmpty (MyPropertyItem.ImageUrl)) {
			
				string url = MyPropertyItem.ImageUrl;
				StartCoroutine (WWWHelper.DownloadAndSaveFile (url, propertyImageUpdate));
			}
		}
		
		if (StonePropertyItem != null) {
			transform.FindChild ("Container/Sprite/countlabel").GetComponent<UILabel> ().text = "1";
			transform.FindChild ("valueLabel").GetComponent<UILabel> ().text = StonePropertyItem.Count.ToString ();
			totalCount = StonePropertyItem.Count;
			Debug.Log ("url: " + StonePropertyItem.ImageUrl);
			if (!string.IsNullOrEmpty (StonePropertyItem.ImageUrl)) {
				
				string url = StonePropertyItem.ImageUrl;
				StartCoroutine (WWWHelper.DownloadAndSaveFile (url, propertyImageUpdate));
			}
		}
	}
	public void OnclickAddButton(){
		count+=1;
		Debug.Log ("count: " + count.ToString ());

		// Adding clamps at totalCount: with totalCount 3, pressing add when count is 3 leaves
		// count at 3.
		if (count >= totalCount) {
			count=totalCount;
		}
		updateCount ();
	}

	public void OnclickSubButton(){
		count -= 1;
		// Subtracting never takes count below 1.
		if (count <1L) {
			count = 1L;
		}
		updateCount ();
	}

	void updateCount ()
	{
		countLabel.GetComponent<UILabel>().text = count.ToString();
	}
}
