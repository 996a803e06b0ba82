/*
 * Base class of every server response. ResponseFactory calls Load with the envelope fields and
 * BODY, then calls GenerateResponse. Subclasses either override GenerateResponse to parse BODY
 * once into fields, or parse lazily in their getters. The get* helpers delegate to JsonUtil,
 * either on Body or on a JsonData passed in.
 */
using System;
using LitJson;
namespace MTexasPokerFrame
{
	/// <summary>
	/// 所有响应消息的基类: 信封(CMD_ID, CMD_TYPE, CMD_STATUS)加上BODY
	/// </summary>
	public class BaseResponse
	{
		private int cmdID;
		private int cmdType;
		private int cmdStatus;

		public BaseResponse()
		{
		}

		public JsonData Body { get; private set; }

		/// <summary>
		/// 把收到的一行变成JSON文本, 空行(心跳)返回空串
		/// </summary>
		public static string decode(string raw)
		{
			// A null line becomes an empty string. Otherwise surrounding whitespace is trimmed,
			// including a leftover \r; for example "  {...}\r" becomes "{...}".
			return raw == null ? string.Empty : raw.Trim();
		}

		/// <summary>
		/// 由ResponseFactory填入信封和BODY
		/// </summary>
		internal void Load(int id, int type, int status, JsonData body)
		{
			cmdID = id;
			cmdType = type;
			cmdStatus = status;
			Body = body;
		}

		public virtual int GetCommandID()
		{
			return cmdID;
		}

		/// <summary>
		/// Only a CMD_STATUS of exactly 1 counts as success; every other value is treated as
		/// failure.
		/// </summary>
		public virtual bool IsCommandSuccess()
		{
			return cmdStatus == 1;
		}

		public int getCommandStatus()
		{
			return cmdStatus;
		}

		/// <summary>
		/// The default does nothing. ResponseFactory calls this once, right after Load, so
		/// overrides may rely on Body and the status being set.
		/// </summary>
		public virtual void GenerateResponse()
		{
		}

		public virtual int getWaitTimeout()
		{
			return 0;
		}

		public int getBodyIntValue(string key)
		{
			return JsonUtil.getIntValue(Body, key);
		}

		public long getBodyLongValue(string key)
		{
			return JsonUtil.getLongValue(Body, key);
		}

		public string getBodyStringValue(string key)
		{
			return JsonUtil.getStringValue(Body, key);
		}

		public bool getBodyBoolValue(string key)
		{
			return JsonUtil.getBoolValue(Body, key);
		}

		public JsonData getBodyDataValue(string key)
		{
			return JsonUtil.getDataValue(Body, key);
		}

		public int getIntValue(JsonData json, string key)
		{
			return JsonUtil.getIntValue(json, key);
		}

		public long getLongValue(JsonData json, string key)
		{
			return JsonUtil.getLongValue(json, key);
		}

		public string getStringValue(JsonData json, string key)
		{
			return JsonUtil.getStringValue(json, key);
		}

		public bool getBoolValue(JsonData json, string key)
		{
			return JsonUtil.getBoolValue(json, key);
		}

		public JsonData getDataValue(JsonData json, string key)
		{
			return JsonUtil.getDataValue(json, key);
		}
	}
}
