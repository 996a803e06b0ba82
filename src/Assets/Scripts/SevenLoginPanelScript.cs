/*
 * Marks a row of day items against the current day index, using each item's three-state look.
 */
using UnityEngine;

public class SevenLoginPanelScript : MonoBehaviour 
{
    public GameObject[] DaysArray;
    
	// Use this for initialization
	void Start () 
    {
	}
    
    /// <summary>
    /// 更新七天登录
    /// </summary>
    /// <param name="dayindex"></param>
    public void UpdateSevenLoginAt(int dayindex)
    {
        int count = DaysArray.Length;
        for (int i = 0; i < count; ++i)
        {
            GameObject obj = DaysArray[i];
            // For dayindex 2, days 0 and 1 show done, day 2 is highlighted, and the rest are
            // normal. A negative index leaves all days normal, and an index past the end marks all
            // days done.
            if(i < dayindex)
            {
                obj.GetComponent<SevenLoginItemScript>().UpdateLogin(2);
            }
            else if(i == dayindex)
            {
                 obj.GetComponent<SevenLoginItemScript>().UpdateLogin(1);
            }
            else
            {
                 obj.GetComponent<SevenLoginItemScript>().UpdateLogin(0);
            }
        }
    }
	
}
