/*
 * Shows a community card face down, then flips it once the move time has passed: the back narrows
 * to nothing, then the face widens back to full size. UpdateCard restarts the flip only when the
 * suit or number changes. ResetFlipCard hides the card and undoes any flip in progress.
 */
using UnityEngine;
using LanraVio;

//公共牌：先显示牌背，再翻转显示牌面（花色、点数）
public class FlipCard : MonoBehaviour {
	public UISprite cardBack;
	public UISprite cardFront;
	public UISprite cardNum;
	public UISprite cardType;

	private MTexasPokerFrame.Card card = null;
	private bool bFlipping = false;
	private float flipTime = 0f;
	/// <summary>
	/// The scale to return to after a flip. It is taken only when no flip runs, so a card changed
	/// mid-flip doesn't keep the squeezed scale.
	/// </summary>
	private Vector3 cardScale = Vector3.one;

	public void UpdateCard(MTexasPokerFrame.Card newCard){
		// A null or invalid card is reset, which hides it, then shown again with its back up.
		if (newCard == null || !newCard.isCardValid()) {
			ResetFlipCard();
			gameObject.SetActive(true);
			return;
		}
		gameObject.SetActive(true);
		if (card != null && card.getColor() == newCard.getColor() && card.getNumber() == newCard.getNumber()) {
			return;
		}
		card = newCard;
		cardNum.spriteName = UIUtils.GetCardNumNameByCard(card);
		cardType.spriteName = UIUtils.GetCardTypeNameByCard(card);
		showFront(false);
		if (!bFlipping) {
			cardScale = transform.localScale;
		}
		flipTime = 0f;
		bFlipping = true;
	}

	public void ResetFlipCard(){
		card = null;
		if (bFlipping) {
			transform.localScale = cardScale;
		}
		bFlipping = false;
		UIUtils.TuneDark(cardFront, false);
		UIUtils.TuneDark(cardNum, false);
		UIUtils.TuneDark(cardType, false);
		showFront(false);
		gameObject.SetActive(false);
	}

	// 牌移到位后翻转：前半程收窄牌背，后半程展开牌面
	void Update () {
		if (!bFlipping) {
			return;
		}
		flipTime += Time.deltaTime;
		float half = ScriptVariable.card_flip_duration / 2f;
		float t = flipTime - ScriptVariable.card_move_duration;
		if (t < 0f) {
			return;
		}
		if (t < half) {
			// For example, if card_flip_duration is 0.4, half is 0.2. At t = 0.1 the width is half
			// of cardScale.x. At t = 0.3 the face shows, also at half width.
			transform.localScale = new Vector3(cardScale.x * (1f - t / half), cardScale.y, cardScale.z);
		} else if (t < 2f * half) {
			showFront(true);
			transform.localScale = new Vector3(cardScale.x * (t - half) / half, cardScale.y, cardScale.z);
		} else {
			showFront(true);
			transform.localScale = cardScale;
			bFlipping = false;
		}
	}

	private void showFront(bool bFront){
		cardBack.gameObject.SetActive(!bFront);
		cardFront.gameObject.SetActive(bFront);
		cardNum.gameObject.SetActive(bFront);
		cardType.gameObject.SetActive(bFront);
	}
}
