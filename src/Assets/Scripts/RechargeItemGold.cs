/*
 * Fills a gold recharge entry from its PayItem. UpdateData formats the price and gold amount into
 * labels, then InitTicketsAndCount picks the item and bonus-ticket sprites by price band. Without
 * a PayItem, only the buy button is hidden.
 */
using UnityEngine;
using LitJson;
using MTexasPokerFrame;

public class RechargeItemGold : RechargeItem
{
    public GameObject titleObject;
    public UILabel goldLabel;
    public UILabel priceLabel;
    public GameObject ticketObject;
    public UILabel ticketCountLabel;
    public UISprite tickettypeSprite;
    public UISprite itemSprite;
    // Use this for initialization
    void Awake()
    {
        // Both start hidden. UpdateData shows the title for any assigned PayItem, and shows the
        // ticket badge only when the price is over 29.9.
        ticketObject.SetActive(false);
        titleObject.SetActive(false);
       
    }
    public void UpdateData(){
        if(PayItem == null)
        {
            transform.FindChild("button").gameObject.SetActive(false);
            return;
        }
        titleObject.SetActive(true);
        // Formatted to two decimals and then trimmed, so 6 shows as "6" and 6.5 as "6.5".
        string s = string.Format("{0:0.00}",PayItem.Price);
      
        priceLabel.text = trimPriceZero(s);
        // Points are shown in units of 10000, rounded to whole units: 120000 gives "12万". With no
        // '.' in it, the trim leaves the text as is.
        s = string.Format("{0:0}万",PayItem.Points*1.0/10000);
        goldLabel.text=trimPriceZero(s);
        if(PayItem.Price>29.9){
            ticketObject.SetActive(true);
        }
        InitTicketsAndCount();
        
    }
    void InitTicketsAndCount() {

        string ticket ="";
        int count=0;
        string itemName = "";
        // Bands are tested in order, so an overlapping edge goes to the earlier band: 30.05 gets
        // one ticket and 98.05 gets three of the first ticket type. A price matching no band, such
        // as exactly 6.1 or above 648.1, leaves empty sprite names and " X0".
        if(PayItem.Price<6.1){
            itemName = "recharge_gold_1";
            ticket = "";
            count =0;
        }else if(PayItem.Price>6.1 && PayItem.Price <30.1){
            itemName = "recharge_gold_2";
            ticket = "recharge_gold_ticket_1";
            count =1;
        }else if(PayItem.Price>30&&PayItem.Price <98.1){
            itemName = "recharge_gold_3";
            ticket = "recharge_gold_ticket_1";
            count = 3;
        }else if(PayItem.Price>98&&PayItem.Price<198.1){
            itemName = "recharge_gold_4";
            ticket = "recharge_gold_ticket_2";
            count = 3;
        }else if(PayItem.Price>198&&PayItem.Price<328.1){
            itemName = "recharge_gold_5";
            ticket = "recharge_gold_ticket_3";
            count=3;
        }else if(PayItem.Price>328&&PayItem.Price<648.1){
            itemName = "recharge_gold_6";
            ticket = "recharge_gold_ticket_3";
            count =6;
        }
        tickettypeSprite.spriteName = ticket;
        ticketCountLabel.text= " X"+count;
        itemSprite.spriteName=itemName;
    }

    void Start()
    {

    }
}
