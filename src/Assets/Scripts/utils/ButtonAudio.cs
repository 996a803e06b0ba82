/*
 * Plays the AudioSource on the same object, fetched once in Awake, through SoundPresenter whenever
 * ClickButton is called.
 */
using UnityEngine;
using MTexasPokerUI;
public class ButtonAudio : MonoBehaviour {
	private AudioSource effect;
	
	void Awake()
	{
		effect=transform.GetComponent<AudioSource>();
		
	}

	// Use this for initialization
	void Start () {
	
	}
	void Update()
	{
	
	}
	public void ClickButton()
	{
		SoundPresenter .PlayEffect(effect);
	}

}
