/*
 * Shows one day of a login-reward strip in one of three looks by switching exactly one of three
 * child objects on.
 */
using UnityEngine;

public class SevenLoginItemScript : MonoBehaviour {

    public GameObject normalObject;
    public GameObject highlightObject;
    public GameObject DoneObject;
    
    // Use this for initialization
    void Start () 
    {
        // Start puts the item back to the normal look, so a state set before its first frame is
        // overwritten.
        UpdateLogin(0);
	}
    
    /// <summary>
    /// 界面状态 ：0为普通状态，1为高亮状态，2为完成状态; default = 0:普通状态; 
    /// </summary>
    /// <param name="state"></param>
    public void UpdateLogin(int state)
    {
       switch (state)
       {
           case 0:
		            normalObject.SetActive(true);
                    highlightObject.SetActive(false);
                    DoneObject.SetActive(false);
			    break;
           case 1:
                    normalObject.SetActive(false);
                    highlightObject.SetActive(true);
                    DoneObject.SetActive(false);
			    break;
           case 2:
                    normalObject.SetActive(false);
                    highlightObject.SetActive(false);
                    DoneObject.SetActive(true);
			    break;

		   // Other values leave all three objects as they are.
		   default:
			    break;
       }
    }
}
