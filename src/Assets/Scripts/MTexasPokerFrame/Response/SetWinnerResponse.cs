/*
 * Parses the WINNERS list of a showdown result into Winner objects holding rank, player ID, hand
 * type and, when sent, the positions of the cards that make the hand. getWinner rebuilds the array
 * from the body on every call, stores it in the winners field and returns that field.
 */
using LitJson;

namespace MTexasPokerFrame
{
    public class SetWinnerResponse : BaseResponse
    {
        /*
            "WINNERS":[
	        {
	            "RANK":0,
		        "PLAYER_ID":123456,
		        "CARD_TYPE":3,
		        "CARD_POSITION":[0,1,2,3,4] //可选，赞不处理
	        },
	        {
	            "RANK":0,
		        "PLAYER_ID":234567,
		        "CARD_TYPE":3,
		        "CARD_POSITION":[0,1,2,3,4]
	        }
	        ]
        */

        public class Winner
        {
            public int rank;
            public int playerID;
            public int cardType = -1;           //牌型
            public int[] cardPosition = null;   //牌的位置
        }
        /// <summary>
        /// Holds the array from the last parse. If WINNERS is absent, getWinner returns whatever
        /// this already held, which is null on the first call.
        /// </summary>
        private Winner[] winners;
        public SetWinnerResponse(): base()
        {

        }

        public Winner[] getWinner()
        {
            // A JsonException is swallowed without logging, and the array built so far is returned
            // with its later slots still null.
            try{
            LitJson.JsonData winnerArr = this.getBodyDataValue("WINNERS");
                if (winnerArr != null)
                {

                    winners = new Winner[winnerArr.Count];
                    for (int i = 0; i < winners.Length; i++)
                    {
                        LitJson.JsonData winnerJson = winnerArr[i];
                        winners[i] = new Winner();
                        
                        winners[i].cardType = JsonUtil.getIntValue(winnerJson, "CARD_TYPE");
                        winners[i].rank = JsonUtil.getIntValue(winnerJson, "RANK");
                        winners[i].playerID = this.getIntValue(winnerJson,"PLAYER_ID");
                                                
                        // CARD_POSITION is optional, so cardPosition stays null when the key is
                        // missing; with [0,1,2,3,4] it becomes a five-element int array.
                        if (JsonUtil.hasKey(winnerJson, "CARD_POSITION"))
                        {
                            LitJson.JsonData card_position = winnerJson["CARD_POSITION"];
                            int[] positions = new int[card_position.Count];
                            for (int j = 0; j < positions.Length; j++)
                            {
                                positions[j] = (int)card_position[j];
                            }
                            winners[i].cardPosition = positions;
                        }
                   }
                }
            }catch(LitJson.JsonException){
                
            }
          
            return this.winners;
        }

    }
}
