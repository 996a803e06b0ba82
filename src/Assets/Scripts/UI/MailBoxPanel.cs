/*
 * Keeps the mailbox grid in step with MailPresenter.Instance.MailList, fetching pages of mail from
 * the server and giving each mail a MailItem row. UpdateMailBox, ReuqestMoreMail and the
 * delete-all path all end in UpdateMailItems. That method reuses existing rows, adds rows for
 * mails that lack one, and keeps one MailMoreItem row last while MailList holds fewer than
 * MailCount mails. Created rows receive baseRoot so they can reach this panel and the lobby again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MTexasPokerFrame;

public class MailBoxPanel : MonoBehaviour
{
	//邮件列表的容器
	private GameObject MailGrid;
	public GameObject baseRoot;

	void Awake()
	{
		MailGrid = transform.FindChild ("Scroll View/Grid").gameObject;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	public void CloseMailBox()
	{
		gameObject.SetActive (false);
	}

	//update maillist here.
	public void UpdateMailBox()
	{
		// Example: MailCount 10 with MailContainCount 4 rebuilds the grid from the cached mail,
		// while 10 with 10 requests another page first.
		if (MTexasPokerUI.MailPresenter.Instance.MailCount > MTexasPokerUI.MailPresenter.Instance.MailContainCount())
		{
			UpdateMailItems();
		}
		else
		{
			ReuqestMoreMail();
		}
	}

	//request more mail
	public void ReuqestMoreMail()
	{
		// The offset is the number of mails already held, so each call fetches the next PageSize
		// mails; a request error leaves the list and grid unchanged.
		StartCoroutine(WWWHelper.GetMailList(MTexasPokerUI.MailPresenter.Instance.MailContainCount()
				,MTexasPokerUI.MailPresenter.Instance.PageSize
				,delegate (string error,string response)
				{
						if (error == null)
						{
							Debug.Log(response);
							List< MTexasPokerFrame.Mail> tempMailList = HttpHelper.ParseMailList(response);
							if (tempMailList.Count > 0)
							{
								MTexasPokerUI.MailPresenter.Instance.MailList.AddRange(tempMailList);
							}
							// Runs for an empty page too, so the empty-state back and the more row
							// still get updated.
							UpdateMailItems();
						}
				}));
	}
	
	//delete al read mail
	public void deleteAllReadMail()
	{
		StartCoroutine(WWWHelper.DeleteAllMail(delegate (string error,string response)
		                                       {
			if (error == null)
			{
				bool bResult = HttpHelper.ParseResult(response);
				if (bResult)
				{
                    MTexasPokerUI.MailPresenter.Instance.PageNo = 0;
					// The list and grid are emptied before ReuqestMoreMail, so the reload builds
					// fresh rows instead of merging with old ones.
					MTexasPokerUI.MailPresenter.Instance.MailList.RemoveAll(item => true);
					UIUtils.removeAllChild(MailGrid.gameObject);
					updateGridPosition();

					//request new mail from the beginning.
					ReuqestMoreMail();
					// 更新全局红点
					Scene_Lobby.RefreshNewMail();
				}
				else
				{
					TipDialog("删除邮件你失败");
				}
			}
        }));
	}

	// update mail items
	private void UpdateMailItems()
	{
		Debug.Log ("UpdateMailItems");
		if (MailGrid != null)
		{			
			int MailCount = MTexasPokerUI.MailPresenter.Instance.MailContainCount();
			// With no mails the empty-state back is shown and the method returns before touching
			// any row or the layout.
			if (MailCount <= 0)
			{
				transform.FindChild ("back/nomaillback").gameObject.SetActive(true);
				return;
			}
			else
			{
				transform.FindChild ("back/nomaillback").gameObject.SetActive(false);
			}

			UIGrid uiGrid = MailGrid.GetComponent<UIGrid>();
			int gridChildCount = uiGrid.transform.childCount;

			// delete the more button.
			Transform moreButtonTrans = null;
			for (int i = 0; i < gridChildCount; i++) 
			{
				Transform child = uiGrid.transform.GetChild(i);
				MailMoreItem mmi = child.GetComponent<MailMoreItem>();
				if(mmi != null)
				{
					moreButtonTrans = child;
					break;
				}
			}
			if (moreButtonTrans != null) 
			{
				moreButtonTrans.parent = null;
				Debug.LogWarning("jdoe delete the more button.");
			}

			gridChildCount = uiGrid.transform.childCount;
            // Each mail that already has a row is removed from this copy, leaving only the mails
            // that need a new row; rows whose mail has left MailList are neither refreshed nor
            // removed here.
            ArrayList list = new ArrayList(MTexasPokerUI.MailPresenter.Instance.MailList);
			for (int i = 0; i < gridChildCount; i++)
			{
				MailItem mailItem = uiGrid.transform.GetChild(i).GetComponent<MailItem>();
				
				if (mailItem != null && MTexasPokerUI.MailPresenter.Instance.MailList.Contains(mailItem.mail))
				{
					mailItem.updateMailItem();
					list.Remove(mailItem.mail);
				}
			}

			int iShowItemNum = 0;
			foreach (MTexasPokerFrame.Mail mail in list)
			{
				var temp = Resources.Load("MailItem") as GameObject;
				// A missing prefab returns at once, before the more row and the layout are
				// handled.
				if(temp == null)
				{
					Debug.LogError("MailItem is null");
					return;
				}
				
				GameObject dialog=NGUITools.AddChild(MailGrid.gameObject,temp);				
				if (dialog != null)
				{
					dialog.transform.position = new Vector3(0,0,0);
					dialog.transform.localPosition = new Vector3(0,0,0);
					dialog.transform.localScale = new Vector3(1,1,1);
					dialog.layer=MailGrid.layer;
					MailItem item = dialog.GetComponent<MailItem>();
					if(item != null)
					{
						item.mail = mail;
						iShowItemNum++;
						item.setBaseRoot(baseRoot);
						item.updateMailItem();
					}
				}
				else
				{
					Debug.LogError("dialog == null");
				}
			}

			// A more row is kept only while MailList.Count is below MailCount, and the detached
			// one is reused when there was one.
			if (MTexasPokerUI.MailPresenter.Instance.MailList.Count < MTexasPokerUI.MailPresenter.Instance.MailCount)
			{
				if (moreButtonTrans != null) 
				{
					moreButtonTrans.parent = MailGrid.transform;
					Debug.LogWarning("jdoe delete the more button.");
				}
				else
				{
					var tempMailMoreItem = Resources.Load("MailMoreItem") as GameObject;
					if(tempMailMoreItem == null)
					{
						Debug.LogError("MailMoreItem is null");
						return;
					}

					GameObject moreDialog=NGUITools.AddChild(MailGrid.gameObject,tempMailMoreItem);				
					if (moreDialog != null)
					{
						moreDialog.transform.position = new Vector3(0,0,0);
						moreDialog.transform.localPosition = new Vector3(0,0,0);
						moreDialog.transform.localScale = new Vector3(1,1,1);
						moreDialog.layer=MailGrid.layer;
						MailMoreItem mailMore = moreDialog.GetComponent<MailMoreItem>();
						if(mailMore != null)
						{								
							mailMore.setBaseRoot(baseRoot);							
						}
					}
					else
					{
						Debug.LogError("MailMoreItem == null");
					}
				}
			}
			else
			{
				//remove more button or not show more button.
				if (moreButtonTrans != null) 
				{
					moreButtonTrans.parent = null;
					GameObject.Destroy(moreButtonTrans.gameObject);
				}
			}
			
			updateGridPosition();
			Debug.Log ("update ok");
		}
	}

	private void TipDialog(string tipStr)
	{
		CommonDialog dialog = CommonDialog.ShowCommonDialog(transform.parent, tipStr, string.Empty);
		
		if (dialog != null)
		{
			dialog.setButton(CommonDialog.CommonButton.ButtonMiddle, this, null, "关闭");

		}
	}

	/// <summary>
	/// 重新设置列表大小.
	/// </summary>
	private void updateGridPosition()
	{
		if (MailGrid != null)
		{
			UIGrid uiGrid = MailGrid.GetComponent<UIGrid>();
			if (uiGrid != null) 
			{
				uiGrid.repositionNow = true;
				uiGrid.Reposition();
			}
		}
	}
}
