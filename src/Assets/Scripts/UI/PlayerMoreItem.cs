/*
 * A "more" cell that asks the PlayerSearchPanel on baseRoot's friends_seek child to request more
 * players; without setBaseRoot a click only logs.
 */
using UnityEngine;

public class PlayerMoreItem : MonoBehaviour {

	GameObject baseRoot;
	// Use this for initialization
	void Start () {
	
	}
	
	public void setBaseRoot(GameObject baseroot)
	{
		baseRoot = baseroot;
	}

	public void ClickMoreButton(){
		if (baseRoot != null) {
			Debug.Log("name"+baseRoot.name);
			baseRoot.transform.FindChild("friends_seek").GetComponent<PlayerSearchPanel>().ReuqestMorePlayer();
		} else {
			Debug.Log ("need a baseroot.baseroot is null");
		}
	}
}
