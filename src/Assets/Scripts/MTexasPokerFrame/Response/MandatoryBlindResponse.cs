/*
 * Reads the blind postings listed under BLIND_LIST in a server message and turns them into a map
 * from player ID to blind amount. getBlindList builds the map from the message body through the
 * base class accessors. getWaitTimeout overrides the inherited timeout with 0.
 */
using System.Collections.Generic;

namespace MTexasPokerFrame
{
    public class MandatoryBlindResponse : BaseResponse
    {
        /*
        {
            "BLIND_LIST":[
            {
                "PLAYER_ID": 123456,
                "BIG_BLIND_AMOUNT": 4000
            },
            {
                "PLAYER_ID": 234567,
                "BIG_BLIND_AMOUNT": 8000
            }
            ]
        }
        */
        public MandatoryBlindResponse()
            : base()
        {
        }

        public Dictionary<long, long> getBlindList()
        {
            // Stays null when BLIND_LIST is absent, so callers must tell "no list" (null) apart
            // from "empty list" (an empty map).
            Dictionary<long, long> list = null;
            if (this.getBodyDataValue("BLIND_LIST") != null)
            {
                try
                {
                    // Created before the loop, so a JsonException partway through still returns
                    // the entries added so far.
                    list = new Dictionary<long, long>();
                    LitJson.JsonData blinds = this.getBodyDataValue("BLIND_LIST");
                    for (int i = 0; i < blinds.Count; i++)
                    {
                        LitJson.JsonData data = blinds[i];
                        // Keys are player IDs; with the sample, 123456 maps to 4000 and 234567 to
                        // 8000. A repeated PLAYER_ID makes Dictionary.Add throw ArgumentException,
                        // which passes to the caller because only JsonException is caught here.
                        list.Add(this.getLongValue(data, "PLAYER_ID"), this.getLongValue(data, "BIG_BLIND_AMOUNT"));
                    }
                }
                catch (LitJson.JsonException ex)
                {
                    UnityEngine.Debug.Log(ex.ToString());
                }
            }
            return list;
        }

        public override int getWaitTimeout() { return 0; }
    }
}
