// Stand-in for Facebook.MiniJSON.Json, handing on to Newtonsoft.Json: Deserialize gives
// Dictionary<string, object> for objects, List<object> for arrays, and long, double, string, bool or null
// for values (null for text that is not JSON); Serialize writes such trees (and plain values) as JSON.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					JToken token = JToken.ReadFrom(reader);
					return Plain(token);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Plain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
				{
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
					{
						d[p.Name] = Plain(p.Value);
					}
					return d;
				}
				case JTokenType.Array:
				{
					List<object> list = new List<object>();
					foreach (JToken t in (JArray)token)
					{
						list.Add(Plain(t));
					}
					return list;
				}
				case JTokenType.Integer:
				{
					object v = ((JValue)token).Value;
					return v is long ? v : (object)System.Convert.ToDouble(v);
				}
				case JTokenType.Float:
					return System.Convert.ToDouble(((JValue)token).Value);
				case JTokenType.Boolean:
					return (bool)((JValue)token).Value;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
				{
					JValue v = token as JValue;
					return v != null && v.Value != null ? System.Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : token.ToString();
				}
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, Formatting.None);
		}
	}
}
