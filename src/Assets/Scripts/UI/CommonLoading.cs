/*
 * Shows a full-screen loading overlay by instantiating the LoadingFullScreen prefab under a
 * parent; overloads add a label and a timed auto-close. startLoading and stopLoading keep one
 * shared overlay in static fields, tied to the transform it was shown on. Close releases the modal
 * background, destroys the overlay and unloads unused assets.
 */
using UnityEngine;

public class CommonLoading : MonoBehaviour {
	private static CommonLoading loadingDialog;
	
	public CommonLoading()
	{
	}

	private static Transform loadingTrm = null;
	public static CommonLoading ShowCommonLoading(Transform parent, string label)
	{
		CommonLoading dialog = ShowCommonLoading (parent);
		if (dialog != null) {
			dialog.setLabel(label);
		}
		return dialog;
	}

	public static CommonLoading ShowCommonLoading(Transform parent, float closeTime, string label)
	{
		CommonLoading dialog = ShowCommonLoading (parent);
		if (dialog != null) {
			dialog.setCloseTime(closeTime);
			dialog.setLabel(label);
		}
		return dialog;
	}
	
	public static CommonLoading ShowCommonLoading(Transform parent, float closeTime)
	{
		CommonLoading dialog = ShowCommonLoading (parent);
		if (dialog != null) {
			dialog.setCloseTime(closeTime);
		}
		return dialog;
	}
	
	public static CommonLoading ShowCommonLoading(Transform parent)
	{

		Object prefab = Resources.Load("prefabs/LoadingFullScreen");
		GameObject go = prefab as GameObject;
		if (go == null) {
			Debug.LogError("LoadingFullScreen is null");
			return null;
		}

		GameObject loading = NGUITools.AddChild(parent.gameObject, go);
		if (loading != null){
			CommonLoading dialog = loading.GetComponent<CommonLoading>();
			if(dialog != null)
			{
				// Places the overlay at the world origin with unit scale, on the parent's layer so
				// the same camera draws it.
				dialog.transform.position = new Vector3(0, 0, 0);
				dialog.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				dialog.gameObject.layer = parent.gameObject.layer;
			}
			else {
				Debug.LogError("dialog == null");
			}
			return dialog;
		}
		return null;
	}

	public void setCloseTime(float time)
	{	
		// Calls Close by name after the given number of seconds through MonoBehaviour.Invoke.
		this.Invoke("Close",time);
	}

	public void Close()
	{
		if (gameObject.transform != null) {
			UIUtils.ReleaseModalBack (gameObject);
			Destroy (gameObject);
		} else {
			Debug.Log(" parent is null");
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void setLabel(string label){
		Transform loadingLabel = gameObject.transform.FindChild ("loadingLabel");
		if(loadingLabel)
		{
			UILabel lable = loadingLabel.GetComponent<UILabel> ();
			if(lable)
			{
				lable.text = label;
			}
		}
	}

	
	// Use this for initialization
	void Start () {
	}

	public static void startLoading(Transform tr)
	{
		// Asking again for the same transform keeps the current overlay. A different transform
		// closes the old overlay before showing a new one.
		if (loadingTrm == tr)
		{
			return;
		}
		if (loadingTrm != null)
		{
			stopLoading();
		}
		loadingTrm = tr;
		loadingDialog = ShowCommonLoading(tr);
	}

	public static void stopLoading()
	{
		if (loadingDialog != null)
		{
			loadingDialog.Close();
			loadingDialog = null;
		}
		loadingTrm = null;
	}
}
