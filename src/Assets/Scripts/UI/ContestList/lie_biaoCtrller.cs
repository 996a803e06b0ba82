/*
 * Fills a contest ranking row's two labels with ready-made text and shows the row.
 */
using UnityEngine;

//比赛排名列表中的一行：排名和昵称、筹码
public class lie_biaoCtrller : MonoBehaviour
{
	public UILabel rankLabel;	//排名 昵称
	public UILabel chipLabel;	//筹码

	public void SetContent(string rank, string chip)
	{
		gameObject.SetActive(true);
		rankLabel.text = rank;
		chipLabel.text = chip;
	}
}
