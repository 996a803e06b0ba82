/*
 * Fills a ticket recharge entry from its PayItem. UpdateData shows the title and a whole-number
 * price. InitTicketsAndCount then chooses the item sprite and an optional gift line by looking for
 * card names inside PayItem.PriceName. Without a PayItem, only the buy button is hidden.
 */
using UnityEngine;
using System;
using LitJson;
using MTexasPokerFrame;

public class RechargeItemTicket : RechargeItem
{
    public GameObject titleObject;
    public UILabel priceLabel;
    public GameObject ticketSendObject;
    public UILabel SendCountLabel;
    public UISprite itemSprite;

    // Use this for initialization
    void Awake()
    {
        titleObject.SetActive(false);
        ticketSendObject.SetActive(false);

    }
    public void UpdateData()
    {
        if (PayItem == null)
        {
            transform.FindChild("button").gameObject.SetActive(false);
            return;
        }
        titleObject.SetActive(true);
        // Formatted with no decimals, so trimPriceZero finds no '.' and leaves the text unchanged.
        string s = string.Format("{0:0}",PayItem.Price);

        priceLabel.text = trimPriceZero(s);

        InitTicketsAndCount();
    }
    void InitTicketsAndCount() {

        string sendTip ="";
        bool sendTicket = false;
        string itemName = "";
        string priceName = PayItem.PriceName;
        // The first name contained in PriceName wins, and only the first two monthly cards get a
        // gift line. A name matching none of them leaves an empty sprite and hides the gift
        // object.
        if(priceName.Contains("初级周卡")){
            sendTicket = false;
            itemName = "recharge_ticket_week_1";
        }
        else if(priceName.Contains("初级月卡")){
            sendTip = "  送中级比赛券X3";
            sendTicket = true;
            itemName = "recharge_ticket_month_1";
        }
        else if(priceName.Contains("中级周卡")){
            sendTicket = false;
            itemName = "recharge_ticket_week_2";
        }
        else if(priceName.Contains("中级月卡")){
            sendTip = "  送高级比赛券X3";
            sendTicket = true;    
            itemName = "recharge_ticket_month_2";
        }
        else if(priceName.Contains("高级周卡")){
            sendTicket = false;    
            itemName = "recharge_ticket_week_3";
        }
        else if(priceName.Contains("高级月卡")){
            sendTicket = false;    
            itemName = "recharge_ticket_month_3";
        }        
        ticketSendObject.SetActive(sendTicket);
        SendCountLabel.text= sendTip;
        itemSprite.spriteName=itemName;
    }

    void Start()
    {

    }
}
