/*
 * Emits rising, fading bubble sprites around this object while the bubble flag is on. Update
 * spawns bubblesOneTime bubbles every bubblesWaitTime seconds. Each bubble is taken from the free
 * pool or created as a child UISprite, placed at a random offset, faded out by EasyFade and moved
 * up by TweenPosition over bubblesDuration. An EasyDelay on each bubble then calls
 * MoveOneBubbleFromUseToFree, which returns a bubble to the free pool for reuse. StopBubble clears
 * the flag and destroys all pooled bubbles.
 */
using System.Collections.Generic;
using UnityEngine;

public class EasyBubble : EasyAction
{
    // bubble to the sky
    // bubble to the right 

    public bool bubble;
    public float radius;
    public int bubblesOneTime;    // 多少个气泡一起冒
    public float bubblesWaitTime;  // 冒气泡操作要等待多长时间
    public float bubblesDuration;  // 每个气泡要飘动多少时间
    public float bubblesFlowMinHeight; // 气泡起码要飘动的高度
    public string bubbleAtlasName;
    public string smallBubbleSpriteName;
    public string bigBubbleSpriteName;
    [HideInInspector]
    public UIAtlas bubbleAtlas;

    float curTime = 0.0f;
    /// <summary>
    /// A bubble moves from the free pool to the in-use pool when launched, and back when its delay
    /// ends. Each bubble created here enters the in-use pool at once.
    /// </summary>
    List <GameObject> bubblesFreePool = new List <GameObject>() ;
    List <GameObject> bubblesUsePool = new List <GameObject>() ;

    public bool Bubble { get { return bubble; } set { bubble = value; } }
    public float Radius { get { return radius;  } set { radius = value;  } }
    public int BubblesOneTime { get { return bubblesOneTime;  } set { bubblesOneTime = value;  } }
    public float BubblesWaitTime { get { return bubblesWaitTime; } set { bubblesWaitTime = value; } }
    public float BubblesDuration { get { return bubblesDuration; } set { bubblesDuration = value; } }
    public float BubblesFlowMinHeight { get { return bubblesFlowMinHeight; } set { bubblesFlowMinHeight = value; } }
    public string BubbleAtlasName { get { return bubbleAtlasName; } set { bubbleAtlasName = value; } }
    public string SmallBubbleSpriteName { get { return smallBubbleSpriteName; } set { smallBubbleSpriteName = value; } }
    public string BigBubbleSpriteName { get { return bigBubbleSpriteName; } set { bigBubbleSpriteName = value; } }

    void Start ()
    {
        Resources.Load("li_zi/effects", typeof(UIAtlas));
        // A null or empty name falls back to a default here, so these inspector fields may be left
        // blank.
        if (bubbleAtlasName == null || (bubbleAtlasName != null && bubbleAtlasName == string.Empty))
        {
            bubbleAtlasName = LanraVio.ScriptVariable.Atlas_TableList_ContestList;
        }
        bubbleAtlas = UIUtils.GetAtlasByName(bubbleAtlasName);
        if (smallBubbleSpriteName == null || (smallBubbleSpriteName != null && smallBubbleSpriteName == string.Empty))
        {
            Debug.Log("smallBubbleSpriteName is not valid!");
            smallBubbleSpriteName = "dong_mia";
        }
        else
        {
            Debug.Log("smallBubbleSpriteName is valid!");
        }
        if (bigBubbleSpriteName == null || (bigBubbleSpriteName != null && bigBubbleSpriteName == string.Empty))
        {
            bigBubbleSpriteName = "dong_max";
        }
    }
	
	void Update ()
    {
        // Turning bubble off resets the timer, so the next BeginBubble spawns a batch on its first
        // frame.
        if (!bubble)
        {
            curTime = 0.0f;
            return;
        }
        if (curTime <= 0.0f)
        {
            CreateBubbles(bubblesOneTime);
            curTime = bubblesWaitTime;
        }
        else
        {
            curTime -= Time.deltaTime;
        }
	}

    GameObject CreateOneBubble()
    {
        GameObject newBubbleGo = new GameObject("bubble");
        newBubbleGo.transform.parent = gameObject.transform;
        newBubbleGo.layer = gameObject.layer;

        UISprite bubbleSprite = newBubbleGo.AddComponent<UISprite>();
        // The sprite is chosen by the parity of getRandomInt: even gives the big sprite, odd the
        // small one.
        bubbleSprite.atlas = bubbleAtlas;
        // here choose a sprite randomly.
        bubbleSprite.spriteName = (MTexasPokerFrame.Util.getRandomInt() % 2 == 0) ? bigBubbleSpriteName : smallBubbleSpriteName;
        bubbleSprite.MakePixelPerfect();

        return newBubbleGo;
    }

    void CreateBubbles(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject tempBubble = null;
            if (bubblesFreePool.Count > 0)
            {
                tempBubble = bubblesFreePool[0];
                bubblesFreePool.RemoveAt(0);
            }
            else
            {
                tempBubble = CreateOneBubble();
            }
            bubblesUsePool.Add(tempBubble);
            UISprite sprite = tempBubble.GetComponent<UISprite>();

            // can fluctuate to left up and left down and right down and right up
            // first root
            int fluctuateNegative = 1;
            fluctuateNegative = (MTexasPokerFrame.Util.getRandomInt() % 2 == 0) ? 1 : -1;
            // The start offset is radius in a random direction on each axis, plus a random step
            // from -49 to 49. With radius 100 and steps 20 and -30, a bubble can start at (120,
            // -130) or (-80, 70), depending on the signs drawn.
            float boundFluctuateX = radius * fluctuateNegative;
            fluctuateNegative = (MTexasPokerFrame.Util.getRandomInt() % 2 == 0) ? 1 : -1;
            float boundFluctuateHeight = radius * fluctuateNegative;
            // second step fluctuate
            fluctuateNegative = (MTexasPokerFrame.Util.getRandomInt() % 2 == 0) ? 1 : -1;
            float randomFluctuateStepX = MTexasPokerFrame.Util.getRandomInt() % 50 * fluctuateNegative;
            fluctuateNegative = (MTexasPokerFrame.Util.getRandomInt() % 2 == 0) ? 1 : -1;
            float randomFluctuateStepHeight = MTexasPokerFrame.Util.getRandomInt() % 50 * fluctuateNegative;

            float resultFluctuateX = boundFluctuateX + randomFluctuateStepX;
            float resultFluctuateHeight = boundFluctuateHeight + randomFluctuateStepHeight; 

            // set init position for fluctuate
            sprite.transform.localPosition = new Vector3(resultFluctuateX, resultFluctuateHeight, 0.0f);

            // set animation
            EasyFade fade = EasyFade.EnsureEasyAction(tempBubble.gameObject);
            fade.BeginFadeOut(bubblesDuration);
            Vector3 toPos = sprite.transform.localPosition;
            // The rise is bubblesFlowMinHeight plus getRandomInt() % 200. It is reached in the
            // same bubblesDuration as the fade, so the bubble is nearly transparent on arrival.
            toPos.y += (MTexasPokerFrame.Util.getRandomInt() % 200 + bubblesFlowMinHeight);

            // set animation
            TweenPosition.Begin(sprite.gameObject, bubblesDuration, toPos);

            // move the use item to free item
            EasyDelay delay = EasyDelay.EnsureEasyAction(tempBubble.gameObject);
            // Each launch adds one callback. EasyDelay swaps in a fresh list when it fires, so a
            // reused bubble does not keep callbacks from earlier launches.
            delay.AddOnFinished(new EventDelegate(this, "MoveOneBubbleFromUseToFree"));
            delay.DelayAction(bubblesDuration);
        }
    }

    public void MoveOneBubbleFromUseToFree()
    {
        // While bubble is off nothing is moved; StopBubble has already emptied both pools.
        if (!bubble)
        {
            // 达到停止产生气泡的状态了，不再需要这样的操作了
             return;
        }
        // 将使用池子里面的移动到空闲池子的
        if (bubblesUsePool.Count > 0)
        {
            // Moves the oldest in-use bubble, not necessarily the one whose delay fired. While
            // bubblesDuration is unchanged, bubbles finish in launch order, so the two are the
            // same.
            GameObject tempBubble = bubblesUsePool[0];
            bubblesFreePool.Add(tempBubble);
            bubblesUsePool.RemoveAt(0);
        }
    }

    new public static EasyBubble EnsureEasyAction(GameObject go)
    {
        return EasyAction.EnsureEasyAction<EasyBubble>(go);
    }

    public void BeginBubble()
    {
        bubble = true;
    }

    public void StopBubble()
    {
        bubble = false;

        // clear all game objects on the list
        for (int i = bubblesFreePool.Count - 1; i >= 0; i--)
        {
            // Destroys each pooled bubble, iterating backwards, then empties both lists; after
            // BeginBubble, new bubbles are created as needed.
            GameObject.Destroy(bubblesFreePool[i].gameObject);
        }
        for (int i = bubblesUsePool.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(bubblesUsePool[i].gameObject);
        }
        bubblesFreePool.Clear();
        bubblesUsePool.Clear();
    }
}
