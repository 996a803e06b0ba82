/*
 * Static helpers that mark a showdown result on card objects. One toggles a card's win-shadow
 * sprite; the other two dim or restore a hand card or a public card through UIUtils.TuneDark,
 * skipping any object or component that is missing.
 */
using UnityEngine;

public class WinCard : MonoBehaviour {
	public UISprite winShadowSprite;
	// Use this for initialization
	void Start () {
	
	}
	
	public static void ShowWinShadow(GameObject winCard, bool bShow){
		if(winCard != null){
			WinCard wincard = winCard.GetComponent<WinCard>();
			if(wincard != null && wincard.winShadowSprite != null){
				wincard.winShadowSprite.gameObject.SetActive(bShow);
			}
		}
	}
	
	public static void DarkHandCard(UIWidget handCard, bool bDark){
		if(handCard != null){
			UIUtils.TuneDark(handCard, bDark);
			PlayerMainHandCard handcard = handCard.GetComponent<PlayerMainHandCard>();
			// The face sprite is a separate widget, so it is dimmed as well as the card widget
			// itself.
			if(handcard != null && handcard){
				UIUtils.TuneDark(handcard.cardFaceSprite, bDark);
			}
		}
	}
	
	public static void DarkPublicCard(GameObject publicCard, bool bDark){
		if(publicCard != null)	{
			FlipCard flipCard = publicCard.GetComponent<FlipCard>();
			if(flipCard != null){
				UIUtils.TuneDark(flipCard.cardFront, bDark);
				UIUtils.TuneDark(flipCard.cardNum, bDark);
				UIUtils.TuneDark(flipCard.cardType, bDark);
			}
		}
	}
}
