using UnityEngine;

/// <summary>
/// Holds the card face sprite for the player's main hand card. It has no behaviour of its own.
/// </summary>
public class PlayerMainHandCard : MonoBehaviour {

	public UISprite cardFaceSprite;

	// Use this for initialization
	void Start () {
	
	}
}
