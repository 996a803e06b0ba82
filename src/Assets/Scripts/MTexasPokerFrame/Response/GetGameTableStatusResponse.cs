/*
 * Reads a snapshot of a table: stakes, identifiers, pot amounts, box settings, community cards,
 * side pots and seated players. Most getters read the body on each call. Only the player array is
 * kept in a field after its first successful parse.
 */
using System;
using UnityEngine;
using LitJson;

namespace MTexasPokerFrame
{
    public class GetGameTableStatusResponse : BaseResponse
    {
        /// <summary>
        /// getSitePlayer fills this on its first successful parse; it stays null while parsing
        /// fails, so later calls try again.
        /// </summary>
        private Player[] player;

        public GetGameTableStatusResponse() : 
		    base()
        {
        }

        public int getGameTableBetHigh()
        {
            return getBodyIntValue("GAME_TABLE_BET_HIGH");
        }

        public int getGameTableID()
        {
            return getBodyIntValue("TABLE_ID");
        }

        public int getContestID()
        {
            return getBodyIntValue("CONTEST_ID");
        }

        public long getTableSN()
        {
            return getBodyLongValue("TABLE_SN");
        }

        public int getContestFinalTable()
        {
            return getBodyIntValue("CONTEST_FINAL_TABLE");
        }

        public int getGameTableBetLow()
        {
            return getBodyIntValue("GAME_TABLE_BET_LOW");
        }

        public long getHandNo()
        {
            return 0;
        }

        public string getHand()
        {
            return getBodyStringValue("HAND");
        }

        public int getBoxTime()
        {
            return getBodyIntValue("BOXTIME");
        }

        public long getPotAmount()
        {
            return getBodyLongValue("POT_AMOUNT");
        }

        public long getMainPotAmount(){
            return getBodyLongValue("MAIN_POT_AMOUNT");
        }

        public int getOpenBox()
        {
            return getBodyIntValue("OPEN_BOX");
        }

        public int getBoxTimes()
        {
            return getBodyIntValue("BOXTIMES");
        }

        public Card[] getCards()
        {
            // Returns null when CARDS is absent or is not a JSON array; each element is passed to
            // the Card constructor.
            Card[] cards = null;
            try 
            {
                if (JsonUtil.hasKey(Body, "CARDS"))
                {
                    JsonData root = getBodyDataValue("CARDS");
                    if (root.GetJsonType() == JsonType.Array)
                    {
                        cards = new Card[root.Count];
                        for (int i = 0; i < cards.Length; i++)
                        {
                            cards[i] = new Card(root[i]);
                        }
                    }
                }
            }    
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return cards;
        }

        public long[] getSidePoolList()
        {
            // Null when SIDE_POOL_LIST is absent. If an element throws mid-loop, the allocated
            // array is returned with its later slots at 0; entries with SIDE_AMOUNT 300 and 120
            // give {300, 120}.
            long[] sidePool = null;
            if (JsonUtil.hasKey(Body, "SIDE_POOL_LIST"))
            {
                try 
                {
                    JsonData root = getBodyDataValue("SIDE_POOL_LIST");
                    sidePool = new long[root.Count];
                    for (int i = 0; i < sidePool.Length; i++)
                    {
                        JsonData jData = root[i];
                        sidePool[i] = getLongValue(jData, "SIDE_AMOUNT");
                    }
                }
                catch (JsonException e)
                {
                    UnityEngine.Debug.Log(e.ToString());
                }
            }
            return sidePool;
        }

        public Player[] getSitePlayer()
        {
            // Parses PLAYERS_STATUS into Player objects once and returns the cached array after
            // that; a non-array value or a JsonException leaves the result null.
            if (player == null)
            {
                try 
                {
                    var root = getBodyDataValue("PLAYERS_STATUS");
                    if (root.GetJsonType() == JsonType.Array)
                    {
                        player = new Player[root.Count];
                        for (int i = 0; i < player.Length; i++)
                        {
                            player[i] = new Player(root[i]);
                        }
                    }
                }
                catch (JsonException e)
                {
                    UnityEngine.Debug.Log(e.ToString());
                }
            }
            return player;
        }

        public int getActionTime()
        {
            // Maps SPEED_TYPE to an action time: 1 gives 10, 2 gives 15, 3 gives 20, and any other
            // value, 0 included, gives 10.
            int speedType = getBodyIntValue("SPEED_TYPE");
            if (speedType == 1)
                return 10;
            else if (speedType == 2)
                return 15;
            else if (speedType == 3)
                return 20;
            else
                return 10;
        }
    }
}
