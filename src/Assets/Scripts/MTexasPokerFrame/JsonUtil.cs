/*
 * Reads values from LitJson data without letting errors escape. The get* methods index the data by
 * key and pass the result to the matching ConvertTo* method. If the lookup throws, they return 0,
 * false, an empty string or null. The ConvertTo* methods branch on GetJsonType, cast numbers, and
 * convert strings with Convert. They log any exception through Debug.Log and fall back to the same
 * defaults, and JSON types a method does not handle also give the default.
 */
using System;

using LitJson;

namespace MTexasPokerFrame
{ 
    public class JsonUtil
    {
        /// <summary>
        /// Any exception during the lookup, such as a missing key or data that is not an object,
        /// gives false. A key whose stored value is null also counts as absent.
        /// </summary>
        public static bool hasKey(JsonData data, String key)
        {
            try
            {
                JsonData obj = data[key];
                if (obj == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // No op
                return false;
            }
        }

        /// <summary>
        /// A missing key and a stored 0 both return 0, so use hasKey when the difference matters.
        /// Lookup exceptions here are swallowed without logging, whereas conversion failures in
        /// ConvertToLong are logged.
        /// </summary>
        public static Int64 getLongValue(JsonData jsonData, String key)
        {
            Int64 retValue = 0;
            try
            {
                JsonData obj = jsonData[key];
                retValue = ConvertToLong(obj);
            }
            catch (Exception)
            {
                // No op
            }

            return retValue;
        }

        /// <summary>
        /// Follows the getLongValue pattern, converting with ConvertToULong and returning 0 on a
        /// failed lookup.
        /// </summary>
        public static UInt64 getULongValue(JsonData jsonData, String key)
        {
            UInt64 retValue = 0;
            try
            {
                JsonData obj = jsonData[key];
                retValue = ConvertToULong(obj);
            }
            catch (Exception)
            {
                // No op
            }

            return retValue;
        }

        /// <summary>
        /// Follows the getLongValue pattern, converting with ConvertToInt and returning 0 on a
        /// failed lookup.
        /// </summary>
        public static Int32 getIntValue(JsonData jsonData, String key)
        {
            Int32 retValue = 0;
            try
            {
                JsonData obj = jsonData[key];
                retValue = ConvertToInt(obj);
            }
            catch (Exception)
            {
                // No op
            }
            return retValue;
        }

        /// <summary>
        /// Follows the getLongValue pattern, converting with ConvertToUInt and returning 0 on a
        /// failed lookup.
        /// </summary>
        public static UInt32 getUIntValue(JsonData jsonData, String key)
        {
            UInt32 retValue = 0;
            try
            {
                JsonData obj = jsonData[key];
                retValue = ConvertToUInt(obj);
            }
            catch (Exception)
            {
                // No op
            }

            return retValue;
        }

        /// <summary>
        /// A missing key gives false, the same as a stored false.
        /// </summary>
        public static bool getBoolValue(JsonData jsonData, String key)
        {
            bool retValue = false;
            try
            {
                JsonData obj = jsonData[key];
                retValue = ConvertToBool(obj);
            }
            catch (Exception)
            {
                // No op
            }

            return retValue;
        }

        /// <summary>
        /// A missing key gives an empty string, never null.
        /// </summary>
        public static String getStringValue(JsonData jsonData, String key)
        {
            string retValue = String.Empty;
            try
            {
                retValue = ConvertToString(jsonData[key]);
            }
            catch (Exception)
            {
                // No op
            }
            return retValue;
        }

        /// <summary>
        /// Returns the raw node, or null when the lookup throws.
        /// </summary>
        public static JsonData getDataValue(JsonData jsonData, String key)
        {
            JsonData retValue = null;
            try { retValue = jsonData[key]; }
            catch (Exception)
            {
            }
            return retValue;
        }



        /// <summary>
        /// Int values widen, Long values pass through, and strings are parsed with Convert.ToInt64.
        /// So "123" gives 123, while "abc" is logged and gives 0. Double and Boolean match no
        /// branch and return 0 without logging. A null jsonData throws inside the try, is logged,
        /// and gives 0.
        /// </summary>
        public static Int64 ConvertToLong(JsonData jsonData)
        {
            Int64 retValue = 0;
            try
            {
                if (jsonData.GetJsonType() == JsonType.Int)
                {
                    retValue = (int)jsonData;
                }
                else if (jsonData.GetJsonType() == JsonType.Long)
                {
                    retValue = (Int64)jsonData;
                }
                else if (jsonData.GetJsonType() == JsonType.String)
                {
                    retValue = Convert.ToInt64(jsonData.ToString());
                }
                else if (jsonData.GetJsonType() == JsonType.None)
                {
                    retValue = 0;
                }
            }
            catch (Exception err) { UnityEngine.Debug.Log(err); }

            return retValue;
        }

        /// <summary>
        /// Negative numbers are cast, not rejected: in the default unchecked context, -1 becomes
        /// 18446744073709551615. The string "-1" instead makes Convert.ToUInt64 throw, which is
        /// logged and gives 0.
        /// </summary>
        public static UInt64 ConvertToULong(JsonData jsonData)
        {
            UInt64 retValue = 0;
            try
            {
                if (jsonData.GetJsonType() == JsonType.Int)
                {
                    retValue = (UInt64)((int)jsonData);
                }
                else if (jsonData.GetJsonType() == JsonType.Long)
                {
                    retValue = (UInt64)((Int64)jsonData);
                }
                else if (jsonData.GetJsonType() == JsonType.String)
                {
                    retValue = Convert.ToUInt64(jsonData.ToString());
                }
                else if (jsonData.GetJsonType() == JsonType.None)
                {
                    retValue = 0;
                }
            }
            catch (Exception err) { UnityEngine.Debug.Log(err); }

            return retValue;
        }

        /// <summary>
        /// A Long is cut to its low 32 bits in an unchecked context, so 4294967296 gives 0 and
        /// 2147483648 gives -2147483648. Strings outside the Int32 range make Convert.ToInt32
        /// throw, which is logged and gives 0.
        /// </summary>
        public static Int32 ConvertToInt(JsonData jsonData)
        {
            Int32 retValue = 0;
            try
            {
                if (jsonData.GetJsonType() == JsonType.Int)
                {
                    retValue = (int)jsonData;
                }
                else if (jsonData.GetJsonType() == JsonType.Long)
                {
                    retValue = (int)((Int64)jsonData);
                }
                else if (jsonData.GetJsonType() == JsonType.String)
                {
                    retValue = Convert.ToInt32(jsonData.ToString());
                }
                else if (jsonData.GetJsonType() == JsonType.None)
                {
                    retValue = 0;
                }
            }
            catch (Exception err) { UnityEngine.Debug.Log(err); }
            return retValue;
        }

        /// <summary>
        /// A negative Int or Long wraps in an unchecked context, so -1 gives 4294967295. A negative
        /// string throws in Convert.ToUInt32, is logged, and gives 0.
        /// </summary>
        public static UInt32 ConvertToUInt(JsonData jsonData)
        {
            UInt32 retValue = 0;
            try
            {
                if (jsonData.GetJsonType() == JsonType.Int)
                {
                    retValue = (uint)((int)jsonData);
                }
                else if (jsonData.GetJsonType() == JsonType.Long)
                {
                    retValue = (uint)((Int64)jsonData);
                }
                else if (jsonData.GetJsonType() == JsonType.String)
                {
                    retValue = Convert.ToUInt32(jsonData.ToString());
                }
                else if (jsonData.GetJsonType() == JsonType.None)
                {
                    retValue = 0;
                }
            }
            catch (Exception err) { UnityEngine.Debug.Log(err); }

            return retValue;
        }

        /// <summary>
        /// Any nonzero Int or Long counts as true. Strings, "true" included, and Doubles match no
        /// branch and give false.
        /// </summary>
        public static bool ConvertToBool(JsonData jsonData)
        {
            bool retValue = false;
            try
            {
                if (jsonData.GetJsonType() == JsonType.Boolean)
                {
                    retValue = (Boolean)jsonData;
                }
                else if (jsonData.GetJsonType() == JsonType.Int)
                {
                    retValue = ((int)jsonData != 0);
                }
                else if (jsonData.GetJsonType() == JsonType.Long)
                {
                    retValue = ((Int64)jsonData != 0);
                }
                else if (jsonData.GetJsonType() == JsonType.None)
                {
                    retValue = false;
                }
            }
            catch (Exception err)
            {
                UnityEngine.Debug.Log(err);
            }
            return retValue;
        }

        /// <summary>
        /// Strings pass through unchanged. Int, Long and Double are formatted with ToString, so 42
        /// gives "42", and a Double follows the current culture's format. Booleans, objects and
        /// arrays give an empty string.
        /// </summary>
        public static String ConvertToString(JsonData jsonData)
        {
            string retValue = String.Empty;
            try
            {
                if (jsonData.GetJsonType() == JsonType.String)
                {
                    retValue = (String)jsonData;
                }
                else if (jsonData.GetJsonType() == JsonType.None)
                {
                    retValue = string.Empty;
                }
                else if (jsonData.IsInt)
                {
                    retValue = ((int)(jsonData)).ToString();
                }
                else if (jsonData.IsLong)
                {
                    retValue = ((Int64)(jsonData)).ToString();
                }
                else if (jsonData.IsDouble)
                {
                    retValue = ((Double)(jsonData)).ToString();
                }
            }
            catch (Exception err)
            {
                UnityEngine.Debug.Log(err);
            }
            return retValue;
        }
    }
}
