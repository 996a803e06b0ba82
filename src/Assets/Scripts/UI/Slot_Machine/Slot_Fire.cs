/*
 * Plays a fire effect for the slot machine UI. Five particle systems start one after another, with
 * a camera shake and a sound. The tex_red sprites turn red and fade back to white, and when the
 * fade ends the particles are hidden and the colours restored.
 */
using UnityEngine;
using System.Collections;

public class Slot_Fire : MonoBehaviour {

	/// <summary>
	/// While true, Update calls showRedGround every frame to run the red fade.
	/// </summary>
	public bool b_play;//是否播放
	public ParticleSystem ps_1;
	public ParticleSystem ps_2;
	public ParticleSystem ps_3;
	public ParticleSystem ps_4;
	public ParticleSystem ps_5;
	public Transform[] tex_red;//哪些要變紅色
	public float fire_step_time = 0.2f;
	public float m_Red_speed = 0.1f;
	private float colA = 1;
	/// <summary>
	/// Only a gate for the fade: colA drops while timer is above zero. It is set to 4 on each start
	/// and to 0 when the fade ends, and nothing here counts it down.
	/// </summary>
	private float timer = 4;//播放時間
	//出火條件
	public bool b_Check_Play_frie;//判斷要不要放火舌
	private Slot_Machine sm;
	void Start () {
		sm = UICamera.mainCamera.GetComponent<Slot_Machine>();
	}
	void Update () {
		// While this flag stays set, every frame shakes the camera, starts another PlayEffects
		// coroutine and re-arms the fade.
		if (b_Check_Play_frie) {
			slot_shakeCamera.shakeCamera ();
			StartCoroutine(PlayEffects());
			b_play = true;
			timer = 4;
		}
		if (b_play) {
			showRedGround ();
		} else {
		}
	}
	/// <summary>
	/// Turns on the five systems fire_step_time apart, so with the default 0.2 s the fifth starts
	/// 0.8 s after the first. A sound plays only for a system that was not already playing.
	/// </summary>
	IEnumerator PlayEffects(){
		slot_shakeCamera.shakeCamera ();
		ps_1.gameObject.SetActive(true);
		if(!ps_1.isPlaying){
			ps_1.Play();
			MTexasPokerUI.SoundPresenter.PlaySoundEffect("sound/slot_huo", gameObject);
		}
		yield return new WaitForSeconds (fire_step_time);
		ps_2.gameObject.SetActive(true);
		if(!ps_2.isPlaying){
			ps_2.Play();
			MTexasPokerUI.SoundPresenter.PlaySoundEffect("sound/slot_huo", gameObject);
		}
		yield return new WaitForSeconds (fire_step_time);
		ps_3.gameObject.SetActive(true);
		if(!ps_3.isPlaying){
			ps_3.Play();
			MTexasPokerUI.SoundPresenter.PlaySoundEffect("sound/slot_huo", gameObject);
		}
		yield return new WaitForSeconds (fire_step_time);
		ps_4.gameObject.SetActive(true);
		if(!ps_4.isPlaying){
			ps_4.Play();
			MTexasPokerUI.SoundPresenter.PlaySoundEffect("sound/slot_huo", gameObject);
		}
		yield return new WaitForSeconds (fire_step_time);
		ps_5.gameObject.SetActive(true);
		if(!ps_5.isPlaying){
			ps_5.Play();
			MTexasPokerUI.SoundPresenter.PlaySoundEffect("sound/slot_huo", gameObject);
		}
	}
	/// <summary>
	/// Green and blue are 1 - colA, so the sprites start pure red and whiten as colA falls. At
	/// m_Red_speed 0.1 this takes about 10 seconds.
	/// </summary>
	public void showRedGround(){
		//亮紅
		if (timer > 0)
			colA -= Time.deltaTime * m_Red_speed;
		for (int i = 0; i < tex_red.Length; i++) {
			tex_red[i].gameObject.SetActive(true);
			if(tex_red[i].GetComponent<UI2DSprite>()){
				tex_red[i].GetComponent<UI2DSprite>().color = new Color(1,(1-colA)*1,(1-colA)*1);
			}else if(tex_red[i].GetComponent<UISprite>()){
				tex_red[i].GetComponent<UISprite>().color = new Color(1,(1-colA)*1,(1-colA)*1);
			}
		}
		// Once fully white, the fade resets its state and hides the particles. If the fire flag is
		// still set and the machine reports the spin done, the flag is cleared and one more run
		// starts.
		if (colA<=0) {
			b_play = false;
			ps_1.gameObject.SetActive(false);
			ps_2.gameObject.SetActive(false);
			ps_3.gameObject.SetActive(false);
			ps_4.gameObject.SetActive(false);
			ps_5.gameObject.SetActive(false);
			for (int i = 0; i < tex_red.Length; i++) {
				if(tex_red[i].GetComponent<UI2DSprite>()){
					tex_red[i].GetComponent<UI2DSprite>().color = new Color(1,1,1);
				}else if(tex_red[i].GetComponent<UISprite>()){
					tex_red[i].GetComponent<UISprite>().color = new Color(1,1,1);
				}
			}
			colA = 1;
			timer = 0;
			if(b_Check_Play_frie && sm.IsSlotDone()){
				b_Check_Play_frie=false;
				ShowShake();
			}
		}
	}
	public void ShowShake(){
		slot_shakeCamera.shakeCamera ();
		StartCoroutine(PlayEffects());
		b_play = true;
		timer = 4;
	}
	void WaitRedTex(){
		foreach (var item in tex_red) {
			if(item.GetComponent<UI2DSprite>()){
				item.GetComponent<UI2DSprite>().color = new Color(1,0.5f,0.5f);
			}else if(item.GetComponent<UISprite>()){
				item.GetComponent<UISprite>().color = new Color(1,0.5f,0.5f);
			}
		}
	}
}
