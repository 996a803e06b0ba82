/*
 * Cross-fades a list of NGUI widgets one at a time. Start shows only the first widget, and Update
 * counts down waitTime. When it runs out, the current widget fades out and the next one fades in
 * through EasyFade, each over timeInterval. nextIndex picks the next widget, either cycling
 * forward or, when pingpong is set, bouncing back and forth.
 */
using UnityEngine;

/**
 * sample:
 * 
 *   1   | fadeOut2 | fadein2 | fadeOut2 |
 *   2   |  fadeIn1 | fadeOut1|  fadeIn1 |
 *          interval     interval   interval
 *      |----------||--------------||--------------||-----------
 *                wait    interval   interval  interval
 *                        time
 *      
 */
public class EasyBackgroundFade : EasyAction
{
    public bool pingpong;
    public UIWidget[] backgrounds;
    public float timeInterval;

    private int curIndex = 0;
    private float waitTime;

    /**
     * 是增加
     * 还是减少
     */
    private bool increasing = true;

	private void Start()
	{
		for (int i = 0; i < backgrounds.Length; i++)
		{
			if (i == 0)
			{
				backgrounds[i].alpha = 1.0f;
			}
			else
			{
				backgrounds[i].alpha = 0.0f;
			}
		}


        curIndex = 0;
        // The first swap comes after half an interval and later swaps are two intervals apart, so
        // a widget stays fully opaque for one interval between its fades. With timeInterval 2,
        // swaps fall at 1s, 5s and 9s.
        waitTime = timeInterval / 2.0f;
        increasing = true;
	}

	void Update()
	{
        if (backgrounds.Length == 0)
        {
            return;
        }
        waitTime -= Time.deltaTime;
        if (waitTime <= 0)
        {
            fadeOut();
            nextIndex();
            fadeIn();
            waitTime = timeInterval * 2.0f;
        }		
	}

    // only fade out
    void fadeOut()
    {
        if (curIndex < 0 || curIndex >= backgrounds.Length)
        {
            return;
        }
        EasyFade fade = EasyFade.EnsureEasyAction(backgrounds[curIndex].gameObject);
        fade.BeginFadeOut(timeInterval);
    }
    // only fade in
    void fadeIn()
    {
        if (curIndex < 0 || curIndex >= backgrounds.Length)
        {
            return;
        }
        EasyFade fade = EasyFade.EnsureEasyAction(backgrounds[curIndex].gameObject);
        fade.BeginFadeIn(timeInterval);
    }
    void nextIndex()
    {
        // With one widget, the same widget fades out and straight back in. With two widgets they
        // alternate, whatever pingpong says.
        if (backgrounds.Length == 1)
        {
            curIndex = 0;
            return;
        }
        else if(backgrounds.Length == 2)
        {
            if (curIndex == 0)
            {
                curIndex = 1;
            }
            else if (curIndex == 1)
            {
                curIndex = 0;
            }
        }
        else
        { 
            if (!pingpong)
            {
                curIndex++;
                if (curIndex >= backgrounds.Length)
                {
                    curIndex = 0;
                }
            }
            else
            {
                // Bounces without repeating the end widgets: four widgets give 0,1,2,3,2,1,0,1.
                // Overshooting either end jumps to the second index from that end and flips
                // direction.
                if (increasing)
                {
                    curIndex ++;
                    if (curIndex >= backgrounds.Length)
                    {
                        curIndex = backgrounds.Length - 2;
                        increasing = false;
                    }
                }
                else
                {
                    curIndex--;
                    if (curIndex < 0)
                    {
                        curIndex = 1;
                        increasing = true;
                    }
                }
            }
        }
    }

    public new static EasyBackgroundFade EnsureEasyAction(GameObject go)
    {
        return EasyAction.EnsureEasyAction<EasyBackgroundFade>(go);
    }
}
