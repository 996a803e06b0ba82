/*
 * Shows one arena as a card in a list and joins that arena on click. Each updateData call gives
 * the card the next value of a static counter, which resetStartIndex sets back to zero. doFlipCard
 * uses that index to delay each card's flip, so the cards turn one after another. The all-in mode
 * left by the last flip is sent with the join request.
 */
using UnityEngine;
using System.Collections;
using MTexasPokerUI;
using MTexasPokerFrame;

//牌桌列表中的一张场次卡片：显示场次名、盲注、带入范围，点击加入该场次
public class ArenaItem : MonoBehaviour
{
    private static int startIndex = 0;      //本次刷新中卡片的序号，翻牌时依次翻转

    public UISprite cardSprite;             //卡片底图
    public UILabel nameLabel;               //场次名
    public UILabel blindLabel;              //盲注
    public UILabel buyInLabel;              //带入范围

    public string normalSpriteName = "pai_yuan0";
    public string allInSpriteName = "pai_yuan1";
    public float flipInterval = 0.05f;      //相邻卡片翻转的间隔

    private GameArena arena = null;
    private bool allInMode = false;
    private int cardIndex = 0;

    public static void resetStartIndex()
    {
        startIndex = 0;
    }

    public void updateData(GameArena data, bool isAllInMode)
    {
        arena = data;
        // The index is taken even when data is null, so later cards keep their place in the flip
        // order.
        cardIndex = startIndex++;
        if (arena == null)
        {
            return;
        }
        nameLabel.text = arena.Name;
        blindLabel.text = Util.numberToStringChar(arena.SB) + "/" + Util.numberToStringChar(arena.BB);
        buyInLabel.text = Util.numberToStringChar(arena.MinMoney) + "-" + Util.numberToStringChar(arena.MaxMoney);
        setAllInMode(isAllInMode);
    }

    //翻转卡片：当前是全下模式则翻回普通模式，反之亦然
    public void doFlipCard(bool isAllInMode)
    {
        // Stores the opposite mode at once but shows it only after cardIndex * flipInterval
        // seconds; the card at index 3 turns at 0.15 s. CancelInvoke drops a flip that is still
        // pending.
        allInMode = !isAllInMode;
        CancelInvoke("flipCard");
        Invoke("flipCard", cardIndex * flipInterval);
    }

    private void flipCard()
    {
        setAllInMode(allInMode);
    }

    private void setAllInMode(bool isAllInMode)
    {
        allInMode = isAllInMode;
        if (cardSprite != null)
        {
            cardSprite.spriteName = allInMode ? allInSpriteName : normalSpriteName;
        }
    }

    //点击卡片：连接场次所在服务器并加入场次
    public void OnClick()
    {
        if (arena == null)
        {
            return;
        }
        Scene_ArenaList scene = TablePresenter.Instance.TableListScene;
        if (scene != null)
        {
            scene.showLoading();
        }
        TablePresenter.Instance.Connect(arena.IP, (short)arena.Port);
        TablePresenter.Instance.sendJoinArena(arena.ArenaID, arena.Type, allInMode);
    }
}
