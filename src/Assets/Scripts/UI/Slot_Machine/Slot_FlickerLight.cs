/*
 * Flickers a UISprite by moving val back and forth between minVal and maxVal at speed units per
 * second. It writes val into the colour channels picked by the r, g, b and a flags.
 */
using UnityEngine;

public class Slot_FlickerLight : MonoBehaviour {

	public float speed;//速度
	public float minVal = 0;//最小值
	public float maxVal = 1;//最大值
	public float val;
	
	public bool r;
	public bool g;
	public bool b;
	public bool a;
	public bool isOnOff = true;

	private GameObject obj;
	bool startShader = true;
	void Start () {
		obj = this.gameObject;
		val = maxVal;
	}
	
	void Update () {
		shade ();
	}

	void shade(){
		if (obj.GetComponent<UISprite> ()) {
			Color c = obj.GetComponent<UISprite>().color;
			if(minVal<0) minVal = 0;
			if(maxVal>1) maxVal = 1;
			// When isOnOff is false, val is left unchanged but is still applied, so another script
			// can set it.
			if(isOnOff){
				if(startShader){
					val -= Time.deltaTime*speed;
					if(val <= minVal){
						val = minVal;
						startShader = false;
					}
				}else{
					val += Time.deltaTime*speed;
					if(val >= maxVal){
						val = maxVal;
						startShader = true;
					}
				}
			}
			// Each write is built from c, which is read before any write, so when several flags
			// are set only the last one keeps val.
			if(r){
				obj.GetComponent<UISprite>().color = new Color(val,c.g,c.b);
			}
			if(g){
				obj.GetComponent<UISprite>().color = new Color(c.r,val,c.b);
			}
			if(b){
				obj.GetComponent<UISprite>().color = new Color(c.r,c.g,val);
			}
			if(a){
				obj.GetComponent<UISprite>().color = new Color(c.r,c.g,c.b,val);
			}
		}
	}
}
