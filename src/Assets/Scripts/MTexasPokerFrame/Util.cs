/*
 * Static helpers for display and input checks. They trim nicknames, format numbers with commas or
 * K and M suffixes, pick enum members by position, and draw from a shared Random. They also cache
 * a locale code, check usernames and passwords by returning an error message or null, and give
 * labels for card patterns.
 */
using System;
using System.Text;
using System.Linq;
using System.Net.Sockets;

namespace MTexasPokerFrame
{
    public class Util
    {
        public Util()
        {
        }

        private static System.Random random = new System.Random();

        /// <summary>
        /// 去掉后台返回昵称字符串中 '@' 后的内容
        /// </summary>
        public static String disposeUserNick(String nick)
        {
            // Cuts at the last '@', so "abc@x@y" gives "abc@x". Text with no '@' is returned
            // unchanged, and null is returned as null.
            int atPos = -1;
            if (nick != null)
            {
                atPos = nick.LastIndexOf("@");
                if (atPos != -1) { nick = nick.Substring(0, nick.LastIndexOf("@")); }
            }
            return nick;
        }

        /// <summary>
        /// Inserts a comma every three digits, counting from the right. For 1234567 the length is
        /// 7: a comma at index 4 gives "1234,567", then one at index 1 gives "1,234,567". Negative
        /// numbers fail the &gt; 999 test and get no commas.
        /// </summary>
        public static string numberToString(long number)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(number);
            if (number > 999)
            {
                for (int idx = sb.Length - 3; idx > 0; idx -= 3)
                {
                    sb.Insert(idx, ',');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Abbreviates only exact multiples: 2000000 gives "2M", 5000 gives "5K" and 3000000000
        /// gives "3,000M". Values such as 1500 or -5000 come back as plain digits without commas.
        /// </summary>
        public static string numberToStringChar(long number)
        {
            long toConvert = 0;
            if (number > 999)
            {
                if (number % 1000000 == 0)
                {
                    toConvert = number / 1000000;
                    return numberToString(toConvert) + "M";
                }
                else if (number % 1000 == 0)
                {
                    toConvert = number / 1000;
                    return numberToString(toConvert) + "K";
                }
            }
            return number.ToString();
        }

        /// <summary>
        /// Truncates instead of requiring exact multiples: 1999 gives "1K", 2500000 gives "2M", and
        /// 999 stays "999".
        /// </summary>
        public static String numberToStringCharShrink(long number)
        {
            long toConvert = 0;
            if (number > 999)
            {
                if (number >= 1000000)
                {
                    toConvert = number / 1000000;
                    return numberToString(toConvert) + "M";
                }
                else if (number >= 1000)
                {
                    toConvert = number / 1000;
                    return numberToString(toConvert) + "K";
                }
            }
            return number.ToString();
        }

        /// <summary>
        /// value is a position in the Enum.GetValues array, which lists members sorted by their
        /// unsigned binary value, not by the value itself. For an enum with members 0, 5 and 9,
        /// value 1 returns the member equal to 5. Positions outside the array return defaultValue.
        /// </summary>
        public static object EnumParse(Type type, int value, object defaultValue)
        {
            Array arrEl = Enum.GetValues(type);
            if (value >= 0 && value < arrEl.Length)
            {
                return arrEl.GetValue(value);
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns a non-negative int below int.MaxValue from the shared instance.
        /// </summary>
        public static int getRandomInt()
        {
            return random.Next();
        }

        private static String locale;

        /// <summary>
        /// Computed once and then cached for the process, based on the OS install culture. Names
        /// that start with "zh" and contain "tw" in any case, such as "zh-TW", give zh_TW. Other
        /// Chinese names, such as "zh-CN" or "zh-HK", give zh_CN. Everything else, including
        /// "en-GB", gives en_US.
        /// </summary>
        public static String GetLocale()
        {
            if (locale != null)
            {
                return locale;
            }
            String curCultureName = System.Globalization.CultureInfo.InstalledUICulture.Name;
            if (curCultureName.StartsWith("zh"))
            {
                if (curCultureName.ToLower().IndexOf("tw") >= 0)
                {
                    locale = "zh_TW";
                }
                else
                {
                    locale = "zh_CN";
                }
            }
            else if (curCultureName.StartsWith("en"))
            {
                locale = "en_US";
            }
            else
            {
                // default
                locale = "en_US";
            }
            return locale;
        }


        public static String checkMTUsername(String name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "用户名不能为空";
            }
            int atPos = name.IndexOf('@');
            if (atPos > 0)
            {
                int dotPos = name.IndexOf('.', atPos);
                if (dotPos < 0)
                {
                    return "用户名不符合要求，请使用邮箱地址";
                }
            }
            else
            {
                return "用户名不符合要求，请使用邮箱地址";
            }

            return null;
        }

        /// <summary>
        /// 检查MT密码是否合法 
        /// </summary>
        public static String checkMTPassword(String pwd)
        {
            // Returns null when valid. Lengths 6 through 30 inclusive pass, and null or empty
            // input gets its own message.
            if (string.IsNullOrEmpty(pwd))
            {
                return "密码不能为空";
            }
            if (pwd.Length < 6 || pwd.Length > 30)
            {
                return "密码长度必须大于等于6，小于等于30";
            }

            return null;
        }

        /// <summary>
        /// Returns a label for each listed pattern and an empty string for any other value.
        /// </summary>
        public static string CardPatternToString(CardPattern card)
        {
            switch (card)
            {
                case CardPattern.RoyalFlush: return "皇家同花顺"; break;
                case CardPattern.StraightFlush: return "同花顺"; break;
                case CardPattern.Quads: return "四条"; break;
                case CardPattern.FullHouse: return "葫芦"; break;
                case CardPattern.Flush: return "同花"; break;
                case CardPattern.Straight: return "顺子"; break;
                case CardPattern.Triplets: return "三条"; break;
                case CardPattern.TwoPairs: return "两对"; break;
                case CardPattern.OnePair: return "对子"; break;
                case CardPattern.HighCard: return "高牌"; break;
                default: return string.Empty;
            }
        }

    }
}
