/*
 * Models a playing card as a CardColor and a number. A card is built either directly or from a
 * JSON object's CARD_COLOR and CARD_NUMBER fields. It carries an open flag that callers set and
 * read, and it can check that both color and number fall in the valid range.
 */
using System;
using UnityEngine;
using LitJson;
namespace MTexasPokerFrame
{
    public class Card
    {
        /// <summary>
        /// Out-of-range numbers are still stored, and only a console line is written, so callers
        /// must rely on isCardValid to reject them.
        /// </summary>
        public Card(CardColor color,int number)
        {
            this.color = color;
            this.number = number;
            if ( number < 1 || number > 13)
            {
                Console.WriteLine( this.GetType().ToString() +"number=" + number );
            }
        }

        public Card(JsonData json)
        {
            int colorInt = JsonUtil.getIntValue(json, "CARD_COLOR");
            // The integer from JSON is turned into a CardColor with CardColor_Invaild passed as
            // the fallback, and isCardValid rejects that value.
            this.color = (CardColor) Util.EnumParse(typeof(CardColor), colorInt
                    , CardColor.CardColor_Invaild);
            this.number = JsonUtil.getIntValue(json, "CARD_NUMBER");
        }

        public CardColor getColor()
        {
            return this.color;
        }

        public int getNumber()
        {
            return this.number;
        }

        public bool isOpen()
        {
			return this.opened;
        }

        public void setOpen(bool isOpen)
        {
        	this.opened = isOpen;
        }

        public void setSelect(bool isSelect)
        {
        }

        /// <summary>
        /// Valid means a color strictly between CardColor_Invaild and CardColor_Joker in enum order
        /// and a number from 1 to 13 inclusive, so a Joker-colored card never passes.
        /// </summary>
        public bool isCardValid()
        {
            return ( this.color > CardColor.CardColor_Invaild
                    && this.color < CardColor.CardColor_Joker
                    && this.number >= 1 && number <= 13 );
        }
        CardColor color;

        int number;

        bool opened;
    };
}
