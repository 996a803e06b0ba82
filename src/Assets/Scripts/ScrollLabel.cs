/*
 * Scrolls a title as an endless marquee. It uses two labels with the same text, placed one label
 * width apart. setTitleContent sets the text and positions and starts the motion. Update then
 * moves both labels left, and a label that has fully left the view is placed just behind the
 * other.
 */
using UnityEngine;

public class ScrollLabel : MonoBehaviour {

    public UILabel titleLabel;
    public UILabel copiedTitleLabel;
    /// <summary>
    /// Starts true; Update moves the labels only after setTitleContent sets it to false.
    /// </summary>
    private bool isDoUpdate = true;
    /// <summary>
    /// Scroll speed in local units per second.
    /// </summary>
    private float speed = 30;
    private float distance;
    private Vector3 tmp;

	// Use this for initialization
	void Start () 
    {
	}

    public void setTitleContent(string content)
    {
        // The trailing spaces leave a gap between the end of one copy and the start of the next.
        titleLabel.text = content + "    ";
        copiedTitleLabel.text = content + "    ";
        titleLabel.transform.localPosition = Vector3.zero;
        tmp = Vector3.zero;
        tmp.x = titleLabel.width;
        copiedTitleLabel.transform.localPosition = tmp;
        isDoUpdate = false;
    }

	// Update is called once per frame
	void Update () {
        if (isDoUpdate)
            return;
        distance = speed * Time.deltaTime;
        tmp = titleLabel.transform.localPosition;
        tmp.x -= distance;
        // With a width of 200, a label that reaches x = -201 moves to the other label's x plus
        // 200, directly after it.
        if (tmp.x < -titleLabel.width)
        {
            tmp.x = copiedTitleLabel.transform.localPosition.x + titleLabel.width;
        }
        titleLabel.transform.localPosition = tmp;
        tmp = copiedTitleLabel.transform.localPosition;
        tmp.x -= distance;
        if (tmp.x < -titleLabel.width)
        {
            tmp.x = titleLabel.transform.localPosition.x + titleLabel.width;
        }
        copiedTitleLabel.transform.localPosition = tmp;
	}
}
