/*
 * Keeps the objects in Selected shown or hidden to match a UIToggle. Change copies the toggle's
 * state onto every non-null entry, and Reset hides them all and shows the toggle unchecked. Start
 * calls Reset, so the objects begin hidden.
 */
using UnityEngine;

public class AutoActionItem : MonoBehaviour
{
    public GameObject[] Selected;
    public UIToggle toggle;

    public bool IsSelected
    {
        // With no toggle assigned, this reads false, so Change hides the objects.
        get { return toggle != null ? toggle.value : false; }
    }

	void Start ()
    {
        Reset();
    }

    void Update()
    {

    }

    public void Change()
    {
        setSelected(IsSelected);
    }

    public void Reset()
    {
        setSelected(false);

        if (toggle != null)
        {
            toggle.gameObject.SetActive(true);
            toggle.value = false;
        }
    }

    void setSelected(bool selected)
    {
        if (Selected != null)
        {
            foreach (var s in Selected)
            {
                if (s != null)
                {
                    s.SetActive(selected);
                }
            }
        }
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }
}
