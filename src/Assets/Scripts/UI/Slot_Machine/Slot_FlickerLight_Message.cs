/*
 * Drives a row of Slot_FlickerLight sprites. With no result lines they all flicker freely.
 * Otherwise one light at a time is held at full and the lit spot moves back and forth along the
 * row.
 */
using UnityEngine;

public class Slot_FlickerLight_Message : MonoBehaviour {

	public Slot_FlickerLight[] sprit;
	public float speed = 3;//速度
	float timer = 5;
	private int index;
	bool gears = true;
	public bool isOrder = false;
	private Slot_Machine sm;
	void Start () {
		sm = UICamera.mainCamera.GetComponent<Slot_Machine>();
	}
	
	void Update () {
		if (sm && sm.slotResult != null) {
			if(sm.slotResult.Lines.Count > 0){
				isOrder = false;
			}else{
				isOrder = true;
			}
		}
		if(isOrder){
			for(int i = 0 ; i <sprit.Length ;i++){
				sprit[i].isOnOff = isOrder;
			}
		}else{
			OrderPlay();
		}
	}
	void OrderPlay(){
		// The timer starts at 5 and drops by speed per second, so at speed 3 it runs out about
		// every 1.67 s. Unlit sprites fade by one unit per second toward minVal.
		timer -= Time.deltaTime*speed;
		for(int i = 0 ; i <sprit.Length ;i++){
			sprit[i].isOnOff = isOrder;
			if(index == i){
				sprit[i].val = sprit[i].maxVal;
			}else{
				if(sprit[i].val > 0)
					sprit[i].val -= Time.deltaTime;
				if(sprit[i].val <= sprit[i].minVal){
					sprit[i].val = sprit[i].minVal;
				}
			}
			// Steps once per expiry, after the last sprite is updated, and bounces at the ends:
			// with four lights the index goes 0,1,2,3,2,1,0.
			if(timer <= 0 && i == sprit.Length-1){
				if(gears){
					index++;
					if(index == sprit.Length-1)
						gears = false;
				}else{
					index--;
					if(index == 0)
						gears = true;
				}
				timer = 5;
			}
		}
	}
}
