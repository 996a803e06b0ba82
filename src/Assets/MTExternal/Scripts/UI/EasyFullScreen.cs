/*
 * At Start, anchors this object's UIRect to the camera that draws its layer, with zero offsets on
 * every side. If there is no camera or no UIRect, it does nothing.
 */
using UnityEngine;

public class EasyFullScreen : MonoBehaviour {

	void Start ()
    {
        Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        if (uiCamera == null)
        {
            return;
        }
        UIRect rect = gameObject.GetComponent<UIRect>();
        if (rect == null)
        {
            return;
        }
        rect.SetAnchor(uiCamera.gameObject, 0, 0, 0, 0);
	}
}
