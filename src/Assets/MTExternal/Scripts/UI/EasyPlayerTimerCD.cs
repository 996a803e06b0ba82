/*
 * Drives a player's countdown ring. StartTimerCD checks the times and switches the background
 * sprite, then RestartTimerCD sets the fill and restarts a colour tween from the matching point.
 * Update shrinks fillAmount to remain/all and copies the ring's colour onto the balance label.
 * When time runs out, StopTimerCD clears the fill, resets the tween, and restores the label colour
 * and normal background.
 */
using UnityEngine;

public class EasyPlayerTimerCD : EasyAction
{
	public UILabel playerBalanceLabel;
	public UISprite playerTimerCDSprite;
    public bool balanceBGAutoFillOut = true;
    public string normalBalanceBG;
    public string filloutBalanceBG;

	private bool started = false;
    private float remain = 0;
    private float all = 0;

	private Color playerBalanceLabelOrgColor = new Color();
	private Color tweenOrgFrom = new Color();
	private bool tweenOrgFromSaved = false;
	

	void Start()
	{
		if (playerBalanceLabel != null)
		{
			// The label's starting colour is kept so StopTimerCD can restore it after Update has
			// overwritten it.
			playerBalanceLabelOrgColor = playerBalanceLabel.color;
		}
	}

	void Update()
	{
		if (!started)
		{
			return;
		}
        remain -= Time.deltaTime;
        if (remain <= 0 || all <= 0)
        {
            StopTimerCD();
        }
        else
        {
			if (playerTimerCDSprite != null)
			{
				playerTimerCDSprite.fillAmount = remain / all;
				if (playerBalanceLabel != null)
				{
					playerBalanceLabel.color = playerTimerCDSprite.color;
				}
			}
		}
	}

    public void StartTimerCD(float remainTime, float allTime)
    {
        // A non-positive time stops any running countdown instead of starting one. Remain is
        // clamped to all, so the fill never exceeds 1.
        if (remainTime <= 0 || allTime <= 0)
        {
            StopTimerCD();
            return;
        }
        if (remainTime > allTime)
        {
            remainTime = allTime;
        }
        remain = remainTime;
        all = allTime;

        if (balanceBGAutoFillOut && !string.IsNullOrEmpty(filloutBalanceBG))
        {
            var sprite = gameObject.GetComponent<UISprite>();
            if (sprite)
            {
                sprite.spriteName = filloutBalanceBG;
                sprite.MakePixelPerfect();
            }
        }

        RestartTimerCD();
    }
	
    public void RestartTimerCD()
    {
		if (playerTimerCDSprite != null)
		{
			playerTimerCDSprite.fillAmount = remain / all;
			
		}
        // start tween
        TweenColor tween = playerTimerCDSprite != null ? playerTimerCDSprite.GetComponent<TweenColor>() : null;
        if (tween != null)
        {
            tween.enabled = false;
            tween.ResetToBeginning();

            // tween.from is overwritten on every restart, so its first value is saved once and
            // each restart interpolates from it.
            if (!tweenOrgFromSaved)
            {
                tweenOrgFrom = tween.from;
                tweenOrgFromSaved = true;
            }
            // Starts the colour where it would be at this point. With remain 5 of all 20, it
            // starts three quarters of the way to 'to'. Duration remain makes it reach 'to' just
            // as the countdown ends.
            Color from = tweenOrgFrom;
            Color to = tween.to;

            // play the animation from the current fade color
            from = from + ((to - from) * (1.0f - remain / all));
            tween.from = from;
            tween.duration = remain;
            tween.enabled = true;
        }
        started = true;
    }

	public void StopTimerCD()
	{
		started = false;

        // play normal sprite
		if (playerTimerCDSprite != null && playerTimerCDSprite.type == UISprite.Type.Filled)
		{
            playerTimerCDSprite.fillAmount = 0;
		}
        TweenColor tween = playerTimerCDSprite != null ? playerTimerCDSprite.GetComponent<TweenColor>() : null;
        if (tween != null)
        {
            tween.enabled = false;
            tween.ResetToBeginning();
        }
		if (playerBalanceLabel != null)
		{
			playerBalanceLabel.color = playerBalanceLabelOrgColor;
		}
        if (balanceBGAutoFillOut && !string.IsNullOrEmpty(normalBalanceBG))
        {
            var sprite = gameObject.GetComponent<UISprite>();
            if (sprite)
            {
                sprite.spriteName = normalBalanceBG;
                sprite.MakePixelPerfect();
            }
        }
	}

	public new static EasyPlayerTimerCD EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyPlayerTimerCD>(go);
	}

}
