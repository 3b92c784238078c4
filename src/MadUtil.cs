/*
 * A lazily created singleton with Json.NET helpers, a device id and a string hash.
 * jsonObjToJsonStr parses and jsonStrToJsonObj serializes. Parsing into Dictionary<string, object>
 * goes through ToObject, which turns objects, arrays and integers into plain dictionaries, lists
 * and int or long values instead of JToken types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mad
{
	public class MadUtil
	{
		private static MadUtil _instance;
		public static MadUtil instance
		{
			get
			{
				if (_instance == null)
					_instance = new MadUtil();
				return _instance;
			}
		}

		public string getDeviceUniqueId()
		{
			return UnityEngine.SystemInfo.deviceUniqueIdentifier;
		}

		public int getHash(string str)
		{
			int hash = 0;
			foreach (char c in str)
				hash = unchecked(hash * 31 + c);
			return hash;
		}

		//json 문자열 -> 객체
		public T jsonObjToJsonStr<T>(string json)
		{
			try
			{
				if (typeof(T) == typeof(Dictionary<string, object>))
					return (T)ToObject(JToken.Parse(json));
				return JsonConvert.DeserializeObject<T>(json);
			}
			catch (System.Exception)
			{
				// Malformed or null JSON, or a type mismatch, gives default(T), which is null for
				// the dictionary.
				return default(T);
			}
		}

		//객체 -> json 문자열
		public string jsonStrToJsonObj(IDictionary<string, object> obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		static object ToObject(JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				Dictionary<string, object> dic = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties())
					dic[p.Name] = ToObject(p.Value);
				return dic;
			case JTokenType.Array:
				List<object> list = new List<object>();
				foreach (JToken t in (JArray)token)
					list.Add(ToObject(t));
				return list;
			case JTokenType.Integer:
				long l = token.Value<long>();
				if (l >= int.MinValue && l <= int.MaxValue)
					return (int)l;
				return l;
			default:
				return ((JValue)token).Value;
			}
		}
	}
}
