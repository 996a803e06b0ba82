/*
 * Reads pot totals: the whole pot, the main pot, and a side pot list built from the SIDE_AMOUNT of
 * each SIDE_POOL_LIST entry.
 */
using System;
using UnityEngine;
using LitJson;

namespace MTexasPokerFrame
{
    public class CalculatePotResponse : BaseResponse
    {
        public CalculatePotResponse() :
            base()
        {
        }

        public long[] getSidePoolList()
        {
            // Returns null when SIDE_POOL_LIST is not a JSON array or the lookup throws. If an
            // element throws mid-loop, the array is already allocated, so the later slots stay 0.
            long[] sidePool = null;
            try
            {
                var root = getBodyDataValue("SIDE_POOL_LIST");
                if (root.GetJsonType() == JsonType.Array)
                {
                    sidePool = new long[root.Count];
                    for (int i = 0; i < sidePool.Length; i++)
                    {
                        JsonData jData = root[i];
                        sidePool[i] = getLongValue(jData, "SIDE_AMOUNT");
                    }
                }
            }
            catch (JsonException e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            return sidePool;
        }

        public long getPotAmount()
        {
            return getBodyLongValue("POT_AMOUNT");
        }

        public long getMainPotAmount()
        {
            return getBodyLongValue("MAIN_POT_AMOUNT");
        }

        public override int getWaitTimeout()
        {
            return 0;
        }
    }
}
