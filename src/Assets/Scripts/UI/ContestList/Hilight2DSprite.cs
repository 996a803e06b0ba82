/*
 * Highlights a UI2DSprite on the same object by swapping in hilightSprite, or by tinting with
 * hilightColor when no sprite is set. Normal puts back the sprite and colour saved by Hilight.
 */
using UnityEngine;

//图片高亮：Hilight 换成高亮图片（没有高亮图片时换成高亮颜色），Normal 恢复
public class Hilight2DSprite : MonoBehaviour
{
	public Sprite hilightSprite = null;
	public Color hilightColor = Color.yellow;

	/// <summary>
	/// Stops a second Hilight from saving the highlight look as the normal one.
	/// </summary>
	private bool bHilight = false;
	private Sprite normalSprite = null;
	private Color normalColor = Color.white;

	public void Hilight()
	{
		UI2DSprite sprite = GetComponent<UI2DSprite>();
		if (bHilight || sprite == null)
		{
			return;
		}
		normalSprite = sprite.sprite2D;
		normalColor = sprite.color;
		if (hilightSprite != null)
		{
			sprite.sprite2D = hilightSprite;
		}
		else
		{
			sprite.color = hilightColor;
		}
		bHilight = true;
	}

	public void Normal()
	{
		UI2DSprite sprite = GetComponent<UI2DSprite>();
		if (!bHilight || sprite == null)
		{
			return;
		}
		sprite.sprite2D = normalSprite;
		sprite.color = normalColor;
		bHilight = false;
	}
}
