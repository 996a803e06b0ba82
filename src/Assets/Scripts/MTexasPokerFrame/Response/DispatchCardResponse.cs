/*
 * Reads dealt cards: each CARDS element becomes a Card, the count comes from CARD_NUMBER, and
 * CARD_TYPE becomes a TexasPokerCardType through CTexasPokerCardType.fromInt.
 */
using UnityEngine;
using LitJson;

namespace MTexasPokerFrame
{
    public class DispatchCardResponse : BaseResponse
    {
        public DispatchCardResponse() :
            base()
        {
        }

        public Card[] getCards()
        {
            // Returns null if reading CARDS throws before the array is built; the array length
            // comes from the Count of CARDS.
            Card[] cards = null;
            try
            {
                var j = getBodyDataValue("CARDS");
                cards = new Card[j.Count];
                for (int i = 0; i < cards.Length; i++)
                {
                    cards[i] = new Card(j[i]);
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return cards;
        }
        public int getCardCount()
        {
            // Falls back to 0 when the CARD_NUMBER data is null or reading it throws a
            // JsonException.
            try
            {
                if (getBodyDataValue("CARD_NUMBER") != null)
                {
                    return getIntValue(this.Body, "CARD_NUMBER");
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return 0;
        }

        public TexasPokerCardType getCardType()
        {
            return CTexasPokerCardType.fromInt(getBodyIntValue("CARD_TYPE"));
        }

        public override int getWaitTimeout()
        {
            return 0;
        }
    }
}
