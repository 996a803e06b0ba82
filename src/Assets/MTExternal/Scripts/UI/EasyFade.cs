/*
 * Fades this object's UIWidget alpha over a set duration. BeginFadeOut or BeginFadeIn sets the
 * starting alpha and arms the timer, and Update recomputes alpha from the remaining time each
 * frame.
 */
using UnityEngine;

public class EasyFade : EasyAction
{
    public float fadeDuration;
    public float fadeTime;
    public bool fadeOut = false;
    public bool started;

	void Start()
	{
	}

	void Update()
	{
        if (!started)
        {
            return;
        }

        fadeTime -= Time.deltaTime;
        // Stops once time runs out without a final alpha write. A zero duration therefore ends on
        // the first frame and never divides by zero.
        if (fadeTime < 0)
        {
            started = false;
            return;
        }

        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget == null)
        {
            return;
        }

        if (fadeOut)
        {
            // With duration 2 and 0.5s elapsed, fadeTime is 1.5, giving alpha 0.75 when fading out
            // or 0.25 when fading in.
            widget.alpha = fadeTime / fadeDuration;
        }
        else
        {
            widget.alpha = 1 - (fadeTime / fadeDuration);
        }
	}

	new public static EasyFade EnsureEasyAction(GameObject go)
	{
		return EasyAction.EnsureEasyAction<EasyFade>(go);
	}

    public void BeginFadeOut(float duration)
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = 1.0f;
        }
        fadeDuration = fadeTime = duration;
        fadeOut = true;
        started = true;
    }

    public void BeginFadeIn(float duration)
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.alpha = 0.0f;
        }
        fadeDuration = fadeTime = duration;
        fadeOut = false;
        started = true;
    }
}
