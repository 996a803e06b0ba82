/*
 * Drives one seat's widgets at a poker table: the occupant's name, balance, portrait, bet chips,
 * hole cards, small face-down card backs, action and chat bubbles, and the winning hand label.
 * Assigning Player refreshes most of the seat at once. It chains into setPlayerTexture, BetAmount
 * and LastAction, and clears CardType. For the main seat, the hole-card widget slides between a
 * resting position and a lowered one. Start must run before PlayerMainSeat or drawHandCards use
 * those positions. reset() returns the seat to empty by calling the same setters and helpers in a
 * fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LanraVio;
using MTexasPokerUI;
using MTexasPokerFrame;

public class Table_SeatInfo : MonoBehaviour
{
    private Player player = null;
    private bool playerMainSeat = false;

    private long balance = 0;

    public int Site { get; set; }

    private CardPattern cardType = CardPattern.Null;
 
    /// <summary>
    /// Fold and AllIn stored here change how the seat is drawn (see LastAction), and isFold/isAllIn
    /// read this field.
    /// </summary>
    private TexasPokerAction lastAction = TexasPokerAction.TexasPokerAction_Invalid;

    /// <summary>
    /// Added to the sprite index when a non-main seat draws or highlights its hole cards; the
    /// HandsCards setter sets it back to 0 on every deal.
    /// </summary>
    private int handCardsOffset = 0;
    private Card[] handsCards = null;

    private long betAmount = 0;

    public UISprite playerNameSprite;
    public UILabel playerNameLabel;
    public UISprite playerBalanceSprite;
    public UILabel playerBalanceLabel;

    public UISprite playerTimerCDSprite;
    public UI2DSprite playerPortraitTexture;
    public UIButton playerAddButton;

    public UISprite betAmountSprite;
    public UILabel betAmountLabel;

    public UISprite hilightSprite;

    public UIWidget smallCardsWidget;
    public UISprite[] smallCards;

    public UIWidget dealerWidget;
    public UIWidget chipsWidget;

    public UIWidget handsCardsWidget;
    public UISprite[] handsCardsSprites;
    public UISprite handSprite;

    public GameObject bubbleChat;
    private GameObject bubbleAction;
    private UISprite bubbleActionName;

    public GameObject WinCardType;

    /// <summary>
    /// Built in Start and attached as the finish callback of the main seat's slide-down tween, so
    /// hand cards are cleared only once the slide ends.
    /// </summary>
    private EventDelegate clearHandsCardDel = null;

    /// <summary>
    /// Tracks whether the main seat's cards are in the raised position, so drawHandCards only
    /// tweens when the state actually changes.
    /// </summary>
    bool playerMainHandsCardsUp = true;
    Vector3 playerMainHandsCardsPosition = new Vector3();
    Vector3 playerMainHandsCardsPositionDown = new Vector3();

    /// <summary>
    /// Caches the widget's resting position and a position half a screen lower; for example, with
    /// Screen.height 720 the lowered position is 360 units below the resting one.
    /// </summary>
    void Start()
    {
        if (handsCardsWidget != null)
        {
            playerMainHandsCardsPosition = handsCardsWidget.transform.localPosition;
            playerMainHandsCardsPositionDown = playerMainHandsCardsPosition - new Vector3(0.0f, Screen.height / 2.0f);
            handsCardsWidget.gameObject.SetActive(true);
        }

        // Binds the delegate by method name, so renaming clearHandCards stops the slide-down tween
        // from clearing cards.
        clearHandsCardDel = new EventDelegate(this, "clearHandCards");
    }

    /// <summary>
    /// Negative ids and a missing portrait widget skip everything. The portrait loads
    /// asynchronously and is shown in the callback. The hand sprite is set only when the
    /// presenter's dictionary holds the id.
    /// </summary>
    void setPlayerTexture(int avatarID)
    {
        if (avatarID < 0)
        {
            return;
        }

        if (playerPortraitTexture == null)
        {
            return;
        }

        // Id 0 is replaced by a random id from 30 to 38 (the int Range excludes 9) and written
        // back to the player, so later calls such as PlaySoundEffect use the same avatar.
        if (avatarID == 0)
        {
            avatarID = UnityEngine.Random.Range(0, 9) + 30;
            player.AvatarID = avatarID;
        }

        UnityEngine.Debug.Log(GetType().Name + ">>> site="+Site+"; avatarid=" + avatarID);


        AVATAR_PORTRAIT avatarPortrait = getKeyNameByPosition();
        PortraitPresenter.Instance.UpdatePortrait(avatarID, avatarPortrait, playerPortraitTexture,
                () =>
                {
                    playerPortraitTexture.gameObject.SetActive(true);
                }
            );

        if (!PortraitPresenter.Instance.DictPortrait.ContainsKey(avatarID))
        {
            return;
        }

        PortraitItem item = PortraitPresenter.Instance.DictPortrait[avatarID];

        if (handSprite != null)
        {
            handSprite.spriteName = item.handPic;
        } 
        
    } 

    /// <summary>
    /// Maps the seat index to a portrait orientation: seats 0 and 3 face the table, 1 and 5 use
    /// TABLE_LEFT_B, 2 and 4 use TABLE_LEFT, and any other index keeps TABLE_FACE.
    /// </summary>
    AVATAR_PORTRAIT getKeyNameByPosition()
    {
        AVATAR_PORTRAIT avatarPortrait = AVATAR_PORTRAIT.TABLE_FACE;

        switch (Site)
        {
            case 0:
            case 3:
                avatarPortrait = AVATAR_PORTRAIT.TABLE_FACE;
                break;
            case 1:
            case 5:
                avatarPortrait = AVATAR_PORTRAIT.TABLE_LEFT_B;
                break;
            case 2:
            case 4:
                avatarPortrait = AVATAR_PORTRAIT.TABLE_LEFT;
                break;
        }

        return avatarPortrait;
    }

    /// <summary>
    /// Plays a random sound from the avatar's list; for example, a sound id of 12 becomes
    /// "sound/skill_strHitSound_0012" through the D4 format. Avatars not in the dictionary play
    /// nothing.
    /// </summary>
    public void PlaySoundEffect()
    {
        if (PortraitPresenter.Instance.DictPortrait.ContainsKey(player.AvatarID))
        {
            PortraitItem item = PortraitPresenter.Instance.DictPortrait[player.AvatarID];
            int soundName = (int)item.sounds[UnityEngine.Random.Range(0, item.sounds.Count)];
            PlaySoundEffect(string.Format("sound/skill_strHitSound_{0:D4}", soundName));
        }
    }

    public void PlaySoundEffect(string soundPath)
    {
        SoundPresenter.PlaySoundEffect(soundPath, this.gameObject);
    }

    /// <summary>
    /// The setter shows the seat only while a player is assigned, and refreshes labels, bet and
    /// action from that player. It always resets CardType to Null.
    /// </summary>
    public Player Player
    {
        get { return player; }
        set 
        {
            Player oldPlayer = player;
            
            player = value;

            gameObject.SetActive(player != null);

            if (player != null)
            {
                // The portrait is reloaded only when the seat gets a different player id, so
                // routine refreshes of the same player don't refetch it.
                if (oldPlayer == null || oldPlayer.getID() != player.getID())
                {
                    setPlayerTexture(player.AvatarID);
                }
                
                string name = (player == null) ? string.Empty : Util.disposeUserNick(player.getNick());
                // Nicknames longer than six characters are cut; an eight-character name keeps its
                // first six characters plus "...".
                if (name.Length > 6)
                {
                    name = name.Substring(0, 6) + "...";
                }

                if (playerNameLabel != null)
                {
                    playerNameLabel.text = name;
                    playerNameLabel.gameObject.SetActive(true);
                }

                if (playerNameSprite != null)
                {
                    playerNameSprite.gameObject.SetActive(true);
                }
        
                balance = player.getBalance();
                // Non-positive balances show "0". The checks below then replace the amount, in
                // order: status 2 first, then not in game, then all-in, each with its own fixed
                // text.
                string balanceText = (balance > 0) ? Util.numberToString(balance) : "0";
                if (!IsInSeat())
                {
                    balanceText = " ";
                }
                else if (player.getStatus() == 2)
                {
                    balanceText = "暂时离座";
                }
                else if (!player.isInGame())
                {
                    balanceText = "下轮加入";
                }
                else if (isAllIn())
                {
                    balanceText = "ALL IN";
                }


                if (playerBalanceLabel != null)
                {
                    playerBalanceLabel.text = balanceText;
                    playerBalanceSprite.gameObject.SetActive(true);
                }


                // Going through the properties rather than the fields also refreshes the chip
                // widget and bet label, and applies the fold darkening or all-in text.
                BetAmount = player.getBetAmount();
                LastAction = player.getAction();
        
            }
            else
            {
                if (playerNameLabel != null)
                {                
                    playerNameLabel.text = string.Empty;
                    playerNameLabel.gameObject.SetActive(false);
                }

                if (playerNameSprite != null)
                {               
                    playerNameSprite.gameObject.SetActive(true);
                }

                if (playerBalanceLabel != null)
                {
                    playerBalanceLabel.text = string.Empty;
                    playerBalanceSprite.gameObject.SetActive(false);
                }

                if (playerPortraitTexture != null)
                {
                    playerPortraitTexture.sprite2D = null;
                }
            }

            CardType = CardPattern.Null;
        }
    }

    /// <summary>
    /// Setting true drops the hole-card widget to the lowered position computed in Start, ready for
    /// drawHandCards to slide it up.
    /// </summary>
    public bool PlayerMainSeat
    {
        get { return playerMainSeat; }
        set
        {
            playerMainSeat = value;
            if (playerMainSeat)
            {
                handsCardsWidget.transform.localPosition = playerMainHandsCardsPositionDown;
                handsCardsWidget.gameObject.SetActive(true);
            }
        }
    }

    void loadPlayerImage()
    {
        if (CachedPlayImageLoaded)
        {
            return;
        }

        if (CachedPlayImage != null)
        {
            return;
        }

        updateDefaultImage();

        string thumbnailUrl = player.getPlayerThumbnailUrl();
        if (thumbnailUrl != null)
        {
            CachedPlayImageLoaded = true;
            StartCoroutine(WWWHelper.DownloadFile(thumbnailUrl, updatePlayerImage));
        }
    }

    void updateDefaultImage()
    {
        player.getGender();
    }

    void updatePlayerImage(string path, byte[] data)
    {
    }

    public bool IsInSeat()
    {
        return (player != null);
    }

    /// <summary>
    /// Updates only the label text: zero or negative values, including the -1 that reset() assigns,
    /// show "0".
    /// </summary>
    public long Balance
    {
        get { return balance; }
        set
        {
            balance = value;
            string stringBalance = (balance > 0) ? Util.numberToString(balance) : "0";

            if (playerBalanceLabel != null)
            {
                playerBalanceLabel.text = stringBalance;
            }
        }
    }

    public int[] WinCardPosition
    {
        get;
        set;
    }

    public CardPattern CardType
    {
        get { return cardType; }
        set 
        {
            cardType = value;
        }
    }

    public long WinAmount { get; set; }

    public int ProIndex { get; set; }

    public bool IsTempAway { get; set; }

    /// <summary>
    /// Only Fold and AllIn have side effects: Fold darkens the portrait, hand sprite and all hand
    /// cards, and AllIn overwrites the balance label. Other values are just stored.
    /// </summary>
    public TexasPokerAction LastAction
    {
        get { return lastAction; }
        set 
        {
            lastAction = value;
            if (lastAction == TexasPokerAction.TexasPokerAction_Fold)
            {
                darkPlayerTexture(true);
            }

            else if (lastAction == TexasPokerAction.TexasPokerAction_AllIn)
            {
                playerBalanceLabel.text = "全下";
            }

        }
    }

    public void darkPlayerTexture(bool bDark)
    {
        UIUtils.TuneDark(playerPortraitTexture, bDark);
        UIUtils.TuneDark(handSprite, bDark);

        darkAllHandCards(bDark);
    }

    /// <summary>
    /// True when exactly two hole cards are held, as in Texas Hold'em.
    /// </summary>
    public bool isTexasPoker()
    {
        return (handsCards != null && handsCards.Length == 2);
    }

    /// <summary>
    /// Non-null arrays are drawn up to the shorter of the card and sprite counts. For example, four
    /// cards with two sprites shows only the first two. Sprites beyond the new count keep their
    /// previous state. Null hides every hand sprite and the hand graphic.
    /// </summary>
    public Card[] HandsCards
    {
        get { return handsCards; }
        set 
        { 
            handsCards = value;
            if (handsCards != null)
            {
                handCardsOffset = 0;
                for (int i = 0; i < handsCards.Length && i < handsCardsSprites.Length; ++ i)
                {
                    // The main seat draws through the PlayerMainHandCard face sprite; other seats
                    // set the sprite directly, shifted by handCardsOffset.
                    if (PlayerMainSeat)
                    {
                        PlayerMainHandCard scriptPlayerMainHandCard = handsCardsSprites[i].GetComponent<PlayerMainHandCard>();
                        if (scriptPlayerMainHandCard != null && scriptPlayerMainHandCard.cardFaceSprite != null)
                        {
                            UIUtils.SetPlayerMainHandCardSprite(scriptPlayerMainHandCard.cardFaceSprite, handsCards[i]);
                        }
                        handsCardsSprites[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        UIUtils.SetCardSprite(handsCardsSprites[i + handCardsOffset], handsCards[i]);
                        handsCardsSprites[i + handCardsOffset].gameObject.SetActive(true);
                    }
                }
                if (handSprite != null)
                {
                    handSprite.gameObject.SetActive(true);
                }
            } 
            else
            {
                for (int i = 0; i < handsCardsSprites.Length; i ++)
                {
                    handsCardsSprites[i].gameObject.SetActive(false);
                }
                if (handSprite != null)
                {
                    handSprite.gameObject.SetActive(false);
                }
            }

                  
        }
    }

    /// <summary>
    /// Kept apart from BetAmount; changing it has no effect on the chip display.
    /// </summary>
    public long CurrentBetAmount
    {
        get;
        set;
    }

    /// <summary>
    /// Pushes the amount to the chips widget and label; the label background is shown only for bets
    /// above zero.
    /// </summary>
    public long BetAmount
    {
        get { return betAmount; }
        set 
        { 
            betAmount = value;

            if (chipsWidget != null)
            {
                Chips_Widget scriptChips_Widget = chipsWidget.GetComponent<Chips_Widget>();
                if (scriptChips_Widget != null)
                {
                    scriptChips_Widget.SetChips(betAmount);
                }
            }               

            if (betAmountLabel != null)
            {
                betAmountLabel.text = Util.numberToString(betAmount);
                betAmountSprite.gameObject.SetActive(betAmount > 0);
            }
        }
    }

    public void ResetBetAmount()
    {
        CurrentBetAmount = 0;
        BetAmount = 0;
    }

    public long CachedPlayerID { get; set; }
    public int getPlayerID()
    {
        // An empty seat reports id 0.
        return (player == null) ? 0 : player.getID();
    }

    public bool CachedPlayImageLoaded { get; set; }
    public Texture2D CachedPlayImage { get; set; }

    private List<UISprite> cardImageViewList = new List<UISprite>();
    public List<UISprite> CardImageViewList
    {
        get { return cardImageViewList; }
        set { cardImageViewList = value; }
    }

 
    public bool IsContest { get; set; }

    public bool isInGame()
    {
        return (player == null) ? false : player.isInGame();
    }

    public bool isFold()
    {
        return (LastAction == TexasPokerAction.TexasPokerAction_Fold);
    }

    public bool isAllIn()
    {
        return (LastAction == TexasPokerAction.TexasPokerAction_AllIn);
    }

    /// <summary>
    /// Messages longer than eight characters are cut to eight plus "...". The bubble prefab is
    /// instantiated only when the container has no children, so it is created once and reused.
    /// </summary>
    public void showBubbleChat(string msg)
    {
        if (bubbleChat == null)
        {
            Debug.Log("showBubbleChat >> bubbleChat = null");
            return;
        }

        if (msg == null)
        {
            Debug.Log("showBubbleChat >> msg = null");
            return;
        }       

        if (msg.Length > 8)
        {
            msg = msg.Substring(0, 8) + "...";           
        }

        if (bubbleChat.transform.childCount == 0)
        {
            GameObject qiPaoPrefab = Resources.Load("prefabs/qi_pao") as GameObject;
            if (qiPaoPrefab != null)
            {
                GameObject objQiPao = NGUITools.AddChild(bubbleChat.gameObject, qiPaoPrefab);
                objQiPao.transform.localPosition = new Vector3(0, 0, 0);
                objQiPao.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                Debug.Log("Resources.Load [prefabs/qi_pao] is null !!!");
            }
        }
        
        UILabel lblChat = bubbleChat.GetComponentInChildren<UILabel>();
          
        if (lblChat != null)
        {
            lblChat.text = msg;
        }
        else
        {
            Debug.Log("showBubbleChat >> label = null");
        }

        // Restarting every alpha tween from the beginning makes a new message fade in again, even
        // if the previous fade was still running.
        TweenAlpha[] anims = bubbleChat.GetComponentsInChildren<TweenAlpha>();

        for (int i = 0; i < anims.Length; i++)
        {
            if (anims[i] != null)
            {         
                anims[i].ResetToBeginning();
                anims[i].PlayForward();
            }
        } 
    }

    /// <summary>
    /// The bubble is created once under the balance background, 10 units below it. Its text sprite
    /// is the last child sprite not named after the frame. If the prefab fails to load, nothing is
    /// shown or played.
    /// </summary>
    public void showBubbleAction(TexasPokerAction action)
    {
        if (bubbleAction == null)
        {
            GameObject actionBubblePrefab = Resources.Load("prefabs/tong_yong_kuang") as GameObject;
            if (actionBubblePrefab != null)
            {
                GameObject objBubble = NGUITools.AddChild(playerBalanceSprite.gameObject, actionBubblePrefab);
                objBubble.transform.localPosition = new Vector3(0, -10, 0);
                objBubble.transform.localScale = new Vector3(1, 1, 1);
                bubbleAction = objBubble;

                UISprite[] sprites = bubbleAction.GetComponentsInChildren<UISprite>();

                for (int i = 0; i < sprites.Length; i++)
                {
                    if (!sprites[i].spriteName.Equals("tong_yong_kuang"))
                    {
                        bubbleActionName = sprites[i];
                    }
                }
            }
            else
            {
                Debug.Log("Resources.Load [prefabs/tong_yong_kuang] is null !!!");

                return;
            }
        }

        string spriteName = string.Empty;
        // Each action picks a bubble sprite and a sound; Raise reuses the bet sound. Actions not
        // listed leave spriteName empty, so no animation and no sound play.
        switch (action)
        {
            case TexasPokerAction.TexasPokerAction_AllIn:
                spriteName = "all_pao";
                PlaySoundEffect("sound/table_allin");
                break;
            case TexasPokerAction.TexasPokerAction_Bet:
                spriteName = "xia_zhu_pao";
                PlaySoundEffect("sound/table_bet");
                break;
            case TexasPokerAction.TexasPokerAction_Call:
                spriteName = "gen_zhu_pao";
                PlaySoundEffect("sound/table_call");
                break;
            case TexasPokerAction.TexasPokerAction_Check:
                spriteName = "guo_pai_pao";
                PlaySoundEffect("sound/table_check");
                break;
            case TexasPokerAction.TexasPokerAction_Fold:
                spriteName = "qi_pai_pao";
                PlaySoundEffect("sound/table_fold");
                break;
            case TexasPokerAction.TexasPokerAction_Raise:
                spriteName = "jia_zhu_pao";
                PlaySoundEffect("sound/table_bet");
                break;
        }

        if (!string.IsNullOrEmpty(spriteName))
        {
            if (bubbleActionName != null)
            {
                bubbleActionName.spriteName = spriteName;
            }

            TweenAlpha[] anims = bubbleAction.GetComponentsInChildren<TweenAlpha>();

            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i] != null)
                {
                    anims[i].ResetToBeginning();
                    anims[i].PlayForward();
                }
            }
        }
    }

    public void onAddButtonClicked()
    {
        Debug.Log("onAddButtonClicked ->> playerID=" + player.getID());
        
        TablePresenter.Instance.TableScene.showFriendInfo(player);
    }

    /// <summary>
    /// Clears the seat in dependency order. Player = null hides the object and clears the labels.
    /// Balance -1 leaves "0" in the label. Cards, small cards, win shadows, win label, highlight,
    /// action and enlarged title are then undone. drawHandCards(null, false) snaps the main seat's
    /// cards down without a tween.
    /// </summary>
    public void reset()
    {
        BetAmount = 0;
        Player = null;
        Balance = -1;
        HandsCards = null;
        clearSmallCards();
        drawHandCards(null, false);
        hideAllHandCardsWin();
        showWinCardType(false);
        ShowPlayerHilight(false);
        LastAction = TexasPokerAction.TexasPokerAction_Invalid;

        ResetPlayerTitle();
    }

    public void clearSmallCards()
    {
        foreach (UISprite sprite in smallCards)
        {
            if (sprite != null)
            {
                sprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Texas Hold'em uses small-card slots 0 and 1, and Omaha uses all four, so smallCards needs at
    /// least four entries for either type. Without dispatch the slots are shown at once; with
    /// dispatch the first two or four slots tween in from dispatchFrom. Other game types change
    /// nothing.
    /// </summary>
    public void drawSmallCard(GameType gameType, bool bDispatch, Transform dispatchFrom, float duration, float delayTime)
    {
        if (smallCards == null)
        {
            return;
        }

        if (gameType == GameType.GameType_TexasHD)
        {
            smallCards[2].gameObject.SetActive(false);
            smallCards[3].gameObject.SetActive(false);
        }
        else if (gameType == GameType.GameType_Omaha)
        {
            smallCards[2].gameObject.SetActive(true);
            smallCards[3].gameObject.SetActive(true);
        }

        if (!bDispatch)
        {
            if (gameType == GameType.GameType_TexasHD)
            {
                smallCards[0].gameObject.SetActive(true);
                smallCards[1].gameObject.SetActive(true);
            }
            else if (gameType == GameType.GameType_Omaha)
            {
                foreach (UISprite sprite in smallCards)
                {
                    sprite.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            int count = (gameType == GameType.GameType_TexasHD) ? 2 : (gameType == GameType.GameType_Omaha) ? 4 : 0;
            if (count == 0 || dispatchFrom == null)
            {
                return;
            }

            for (int i = 0; i < count; i++)
            {
                UIUtils.MoveFrom(smallCards[i].transform, dispatchFrom, new Vector3(0.0f, 0.0f), duration, delayTime, UITweener.Method.Linear, null);
            }
        }
    }

    /// <summary>
    /// Dealt cards are set first. The main seat's widget then slides up only if it was down,
    /// delayed by the card-move duration so the deal animation plays first. Null cards slide a
    /// raised main-seat widget down and clear the cards when the tween finishes. All other cases
    /// clear at once.
    /// </summary>
    public void drawHandCards(Card[] handCards, bool bDispatch)
    {
        if (handCards != null)
        {
            HandsCards = handCards;

            if (PlayerMainSeat && handsCardsWidget != null)
            {
                if (!playerMainHandsCardsUp)
                {
                    playerMainHandsCardsUp = true;
                    if (bDispatch)
                    {
                        TweenPosition tw = TweenPosition.Begin(handsCardsWidget.gameObject, ScriptVariable.main_card_move_up_down_duration, playerMainHandsCardsPosition);
                        // Clearing onFinished keeps an earlier slide-down callback on this tweener
                        // from wiping the newly dealt cards when the slide-up ends.
                        tw.onFinished.Clear();
                        tw.delay = ScriptVariable.card_move_duration;
                        tw.method = UITweener.Method.Linear;
                        tw.PlayForward();
                    }
                    else
                    {
                        handsCardsWidget.transform.localPosition = playerMainHandsCardsPosition;
                    }
                }
            }
        }
        else
        {
            if (PlayerMainSeat && handsCardsWidget != null && playerMainHandsCardsUp)
            {
                playerMainHandsCardsUp = false;
                if (bDispatch)
                {
                    TweenPosition tw = TweenPosition.Begin(handsCardsWidget.gameObject, ScriptVariable.main_card_move_up_down_duration, playerMainHandsCardsPositionDown);
                    tw.method = UITweener.Method.Linear;
                    tw.onFinished.Clear();
                    tw.AddOnFinished(clearHandsCardDel);
                    tw.PlayForward();
                }
                else
                {
                    // Without dispatch the widget snaps down, and the cards are not cleared here,
                    // unlike the tweened path.
                    handsCardsWidget.transform.localPosition = playerMainHandsCardsPositionDown;
                }
            }
            else
            {
                clearHandCards();
            }
        }
    }

    public void clearHandCards()
    {
        HandsCards = null;
    }

    /// <summary>
    /// Indexes outside the sprite array are ignored.
    /// </summary>
    public void darkHandCard(int cardIndex, bool bDark)
    {
        if (handsCardsSprites != null && cardIndex >= 0 && cardIndex < handsCardsSprites.Length)
        {
            WinCard.DarkHandCard(handsCardsSprites[cardIndex], bDark);
        }
    }

    public void darkAllHandCards(bool bDark)
    {
        for (int i = 0; i < handsCardsSprites.Length; ++ i)
        {
            darkHandCard(i, bDark);
        }
    }

    /// <summary>
    /// Non-main seats shift the index by handCardsOffset to match how HandsCards placed their
    /// sprites.
    /// </summary>
    public void showHandCardsWin(int cardIndex)
    {
        if (!PlayerMainSeat)
        {
            cardIndex += handCardsOffset;
        }

        if (handsCardsSprites != null && handsCardsSprites[cardIndex] != null)
        {
            WinCard.ShowWinShadow(handsCardsSprites[cardIndex].gameObject, true);
        }
    }

    public void hideAllHandCardsWin()
    {
        for (int i = 0; i < handsCardsSprites.Length; ++ i )
        {
            WinCard.ShowWinShadow(handsCardsSprites[i].gameObject, false);
        }
    }

    /// <summary>
    /// Shows the label for the current cardType. Null or unlisted patterns return without changing
    /// visibility, and nothing is shown if the "Sprite" child is missing. Passing false hides the
    /// label.
    /// </summary>
    public void showWinCardType(bool active)
    {
        if (WinCardType == null)
        {
            return;
        }

        if (active)
        {
            string sprCardTypeName = string.Empty;
            switch (cardType)
            {
                case CardPattern.RoyalFlush:
                    sprCardTypeName = "huang_jia";
                    break;
                case CardPattern.StraightFlush:
                    sprCardTypeName = "tong_hua_shun";
                    break;
                case CardPattern.Quads:
                    sprCardTypeName = "4_tiao";
                    break;
                case CardPattern.FullHouse:
                    sprCardTypeName = "hu_lu";
                    break;
                case CardPattern.Flush:
                    sprCardTypeName = "tong_hua";
                    break;
                case CardPattern.Straight:
                    sprCardTypeName = "shun_zi";
                    break;
                case CardPattern.Triplets:
                    sprCardTypeName = "3_tiao";
                    break;
                case CardPattern.TwoPairs:
                    sprCardTypeName = "2_dui";
                    break;
                case CardPattern.OnePair:
                    sprCardTypeName = "dui_zi";
                    break;
                case CardPattern.HighCard:
                    sprCardTypeName = "gao_pai";
                    break;
                default:
                    return;
            }

            if (string.IsNullOrEmpty(sprCardTypeName))
            {
                return;
            }

            Transform tran = WinCardType.transform.FindChild("Sprite");

            if (tran != null)
            {
                WinCardType.SetActive(true);
                UISprite winCardTypeSprite = tran.GetComponent<UISprite>();
                winCardTypeSprite.spriteName = sprCardTypeName;
            }
        }
        else
        {
            WinCardType.SetActive(false);
        }
    }

    public void ShowPlayerHilight(bool bHilight)
    {
        if (hilightSprite != null)
        {
            hilightSprite.gameObject.SetActive(bHilight);
        }
    }

    /// <summary>
    /// Switches between the two balance background sprites.
    /// </summary>
    public void ShowPlayerBalanceHilight(bool bHilight)
    {
        if (playerBalanceSprite != null)
        {
            playerBalanceSprite.spriteName = bHilight ? "biao_ti_back_hei1" : "biao_ti_back_hei";
        }
    }

    bool isBigPlayerTitle = false;

    /// <summary>
    /// The flag makes enlargement apply once; for example, a 20-point balance font becomes 26 and
    /// stays there on repeated calls. The label shows the raw balance digits rather than the
    /// formatted amount.
    /// </summary>
    public void ShowBigPlayerTitle(long amount)
    {
        if(isBigPlayerTitle)
        {
            return;
        }
        isBigPlayerTitle = true;

        if (playerBalanceLabel != null)
        {
            playerBalanceLabel.fontSize = playerBalanceLabel.fontSize + 6;
            playerBalanceLabel.text = balance.ToString();
        }

        if (playerNameLabel != null)
        {
            playerNameLabel.fontSize = playerNameLabel.fontSize + 3;
        }
    }

    /// <summary>
    /// Undoes ShowBigPlayerTitle's exact size changes only when the flag is set, so a 26-point font
    /// returns to 20 and repeated calls can't shrink it further.
    /// </summary>
    public void ResetPlayerTitle()
    {
        if(!isBigPlayerTitle)
        {
            return;
        }
        isBigPlayerTitle = false;

        if (playerBalanceLabel != null)
        {
            playerBalanceLabel.fontSize = playerBalanceLabel.fontSize - 6;
        }

        if (playerNameLabel != null)
        {
            playerNameLabel.fontSize = playerNameLabel.fontSize - 3;
        }
    }
}
