/*
 * Maps role keys to lists of integer sound indices read from a plist. One shared instance,
 * obtained through Instance(), holds a PlistParser filled by initContent and a cache dictionary.
 * GetValue looks a key up in the cache first. On a miss it parses the comma-separated value from
 * the "SoundEffect" section and caches the parsed list. initContent must run before the first
 * uncached GetValue, because that parse goes through the parser field.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MTexasPokerFrame;

public class SoundEffectCenter
{
    /// <summary>
    /// ini文件名.
    /// </summary>
    private const string iniFileName = "MTSE.plist";
    
    /// <summary>
    /// Set only by initContent and stays null until it runs.
    /// </summary>
    private PlistParser parser = null;
    
	/// <summary>
	/// 声音字典.
	/// </summary>
	private Dictionary<string, ArrayList> soundDict = new Dictionary<string, ArrayList>();

	/// <summary>
	/// These are the key names used in the "SoundEffect" section. Role_Random builds the same
	/// strings from a number, so they must keep the "Role_" plus number pattern.
	/// </summary>
	public static string Role_1 = "Role_1";
    public static string Role_2 = "Role_2";
    public static string Role_3 = "Role_3";
    public static string Role_4 = "Role_4";
    public static string Role_5 = "Role_5";
    public static string Role_6 = "Role_6";
    public static string Role_7 = "Role_7";
    public static string Role_8 = "Role_8";
    public static string Role_9 = "Role_9";
    public static string Role_10 = "Role_10";
    public static string Role_11 = "Role_11";
    public static string Role_12 = "Role_12";
    public static string Role_13 = "Role_13";
    public static string Role_14 = "Role_14";
    public static string Role_15 = "Role_15";
    public static string Role_16 = "Role_16";
    public static string Role_17 = "Role_17";
    public static string Role_18 = "Role_18";
    public static string Role_19 = "Role_19";

    public static string Role_Random()
    {
        // For a non-negative random value the remainder is 0..19, and 0 is folded into 1. The
        // result is Role_1 to Role_19, with Role_1 coming from two of the twenty remainders.
        int roleNum = Util.getRandomInt() % 20;
        if (roleNum == 0)
            roleNum = 1;
        return "Role_" + roleNum;
    }

	/// <summary>
	/// 单例对象.
	/// </summary>
	private static SoundEffectCenter sec;

	/// <summary>
	/// 获取唯一实例.
	/// </summary>
	/// <returns></returns>
	public static SoundEffectCenter Instance()
	{
		if (sec == null)
		{
			sec = new SoundEffectCenter();
		}

		return sec;
	}   

    //从ab中载入plist
    public void initContent(string content)
    {
		parser = new PlistParser();
		parser.LoadContent(content);
    }
    
    /// <summary>
    /// 创建ini文件.
    /// </summary>
    private void createIniFile()
    {
		if(parser == null)
		{
			Debug.LogError("CreateIniFile error !!!");
			return;
		}

		// Writes the default index list for each of the nineteen roles and saves them under
		// iniFileName; GetValue parses these same strings.
		parser.Set("SoundEffect", Role_1, "24");
        parser.Set("SoundEffect", Role_2, "20");
        parser.Set("SoundEffect", Role_3, "23");
        parser.Set("SoundEffect", Role_4, "14,20");
        parser.Set("SoundEffect", Role_5, "10");
        parser.Set("SoundEffect", Role_6, "16");
        parser.Set("SoundEffect", Role_7, "18");
        parser.Set("SoundEffect", Role_8, "22");
        parser.Set("SoundEffect", Role_9, "8");
        parser.Set("SoundEffect", Role_10, "1");
        parser.Set("SoundEffect", Role_11, "2,9");
        parser.Set("SoundEffect", Role_12, "3,11,15");
        parser.Set("SoundEffect", Role_13, "5,7");
        parser.Set("SoundEffect", Role_14, "13,19");
        parser.Set("SoundEffect", Role_15, "20,3");
        parser.Set("SoundEffect", Role_16, "4,6");
        parser.Set("SoundEffect", Role_17, "12,26,22");
        parser.Set("SoundEffect", Role_18, "21,24");
        parser.Set("SoundEffect", Role_19, "14,25");
		parser.Save(iniFileName);
	}

	/// <summary>
	/// 获取声音对象的所有文件列表
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="key">Key.</param>
	public ArrayList GetValue(string key)
	{
		ArrayList list = null;
		try
		{
			// A missing key throws KeyNotFoundException, which is caught and logged so the code
			// below can load the key instead.
			list = soundDict[key];
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
		}
		
		// 如果字典不存在，初始化字典
		if (list == null)
		{
			list = new ArrayList();
			
			string value = parser.Get("SoundEffect", key);
			// An absent or empty value returns null without caching, so the parser is asked again
			// on every later call for that key.
			if (value == null || (value != null && value.Length == 0))
			{
				return null;
			}
			
			// For example "12,26,22" becomes the list 12, 26, 22. A part that is not a whole
			// number makes Convert.ToInt32 throw before anything is cached.
			string[] strs = value.Split(',');
			foreach (string str in strs)
			{
				list.Add(Convert.ToInt32(str));
            }

			soundDict.Add(key, list);
		}
	   
		return list;
	}
	
}
