/*
 * Tints the line under a slot cube and plays a short lightning frame sequence. Whenever the flag
 * is on and the child sprite shows the resting frame "001", it cycles through three frames at
 * 0.05-second steps and then returns to "001".
 */
using UnityEngine;
using System.Collections;

public class Slot_Cube : MonoBehaviour {
    public UISprite slotLines;//下落底部的线条
    public GameObject slotEffetcs;
    public bool isShowLightning = false;//是否显示闪电效果

	// Use this for initialization
	void Start () {
        if (slotLines != null)
        {
            // Color takes 0 to 1 components, so byte values are divided by 255.
            slotLines.color = new Color(0, 76 / 255f, 191 / 255f);
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (isShowLightning)
        {
            // GetComponentInChildren also checks this object, so the first UISprite found is the
            // one being read and changed.
            if (gameObject.GetComponentInChildren<UISprite>().spriteName == "001")
            {
                StartCoroutine(this.ShowLightning(0.05f));
            }
        }
	}

    IEnumerator ShowLightning(float timer)
    {
        yield return new WaitForSeconds(timer);
        gameObject.GetComponentInChildren<UISprite>().spriteName = "dian_yan2";
        yield return new WaitForSeconds(timer);
        gameObject.GetComponentInChildren<UISprite>().spriteName = "dian_yan3";
        yield return new WaitForSeconds(timer);
        gameObject.GetComponentInChildren<UISprite>().spriteName = "dian_yan4";
        yield return new WaitForSeconds(timer);
        gameObject.GetComponentInChildren<UISprite>().spriteName = "001";
    }
}
