/*
 * Parses the showdown FINAL_CARDS list into a map from player ID to that player's cards, building
 * each Card from its JSON element.
 */
using System.Collections.Generic;
using LitJson;

namespace MTexasPokerFrame
{
    public class ShowFinalResponse : BaseResponse
    {
        /*
         * {"R":0,"REQ_PROTOCOL":5060,"EVENT":"show","BODY":{"FINAL_CARDS":[{"CARDS":[-20,-14,-1,5,7],"PLAYER_ID":35625},{"CARDS":[-19,-16,-7,3,8],"PLAYER_ID":21090}]}}
        */
        public ShowFinalResponse()
            : base()
        {
        }

        /*
         * 取得玩家底牌
         */
        public Dictionary<long,Card[]> getFinalCards()
        {
            // Null is returned both when FINAL_CARDS is absent and when a JsonException occurs,
            // because the partly built map is only returned on success.
            if (this.getBodyDataValue("FINAL_CARDS") != null)
            {
                try
                {
                    Dictionary<long, Card[]> _CardDic= new Dictionary<long,Card[]>();
                    LitJson.JsonData finalCards = this.getBodyDataValue("FINAL_CARDS");
                    for (int i = 0; i < finalCards.Count;++i )
                    {
                        LitJson.JsonData final_card = finalCards[i];
                        LitJson.JsonData cards_data = final_card["CARDS"];
                        Card[] cards_data_array = new Card[cards_data.Count];
                        for (int j = 0; j < cards_data_array.Length; ++j)
                        {
                            cards_data_array[j] = new Card(cards_data[j]);
                        }
                        // With the sample body, 35625 maps to five cards and 21090 maps to five
                        // more. A repeated PLAYER_ID makes Add throw ArgumentException, which the
                        // JsonException catch does not stop.
                        _CardDic.Add(this.getLongValue(final_card, "PLAYER_ID"), cards_data_array);
                    }
                    return _CardDic;
                }
                catch (LitJson.JsonException ex)
                {
                    UnityEngine.Debug.Log(ex.ToString());
                }

            }
            return null;
        }
    }
}
