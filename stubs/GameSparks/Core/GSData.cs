// Stand-in for GameSparks.Core GSData, GSRequestData and GSObject: JSON objects as dictionaries, read and written by the SDK and the game.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    public class GSData
    {
        public GSData() : this(new Dictionary<string, object>())
        {
        }

        public GSData(IDictionary<string, object> data)
        {
            BaseData = data ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> BaseData { get; }

        public string JSON
        {
            get { return GSJson.Write(BaseData); }
        }

        public string GetString(string name)
        {
            if (!BaseData.TryGetValue(name, out object value) || value == null) return null;
            return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public long? GetNumber(string name)
        {
            if (!BaseData.TryGetValue(name, out object value) || value == null) return null;
            return value is string s ? long.Parse(s, CultureInfo.InvariantCulture) : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public GSData GetGSData(string name)
        {
            return BaseData.TryGetValue(name, out object value) ? Wrap(value) : null;
        }

        public List<GSData> GetObjectList(string name)
        {
            if (!BaseData.TryGetValue(name, out object value) || !(value is IEnumerable list) || value is string) return null;
            return list.Cast<object>().Select(Wrap).ToList();
        }

        public override string ToString()
        {
            return JSON;
        }

        private static GSData Wrap(object value)
        {
            if (value is GSData data) return data;
            return value is IDictionary<string, object> dictionary ? new GSData(dictionary) : null;
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData()
        {
        }

        public GSRequestData(IDictionary<string, object> data) : base(data)
        {
        }

        public GSRequestData AddString(string name, string value)
        {
            return Add(name, value);
        }

        public GSRequestData AddNumber(string name, long value)
        {
            return Add(name, value);
        }

        public GSRequestData AddNumber(string name, double value)
        {
            return Add(name, value);
        }

        public GSRequestData AddBoolean(string name, bool value)
        {
            return Add(name, value);
        }

        public GSRequestData AddDate(string name, DateTime value)
        {
            return Add(name, value.ToUniversalTime());
        }

        public GSRequestData AddObject(string name, GSData value)
        {
            return Add(name, value);
        }

        public GSRequestData AddStringList(string name, List<string> value)
        {
            return Add(name, value);
        }

        public GSRequestData AddNumberList<T>(string name, List<T> value) where T : struct
        {
            return Add(name, value);
        }

        public GSRequestData AddObjectList(string name, List<GSData> value)
        {
            return Add(name, value);
        }

        private GSRequestData Add(string name, object value)
        {
            BaseData[name] = value;
            return this;
        }
    }

    /// <summary>A message or response as it came from the server; "@class" names its kind.</summary>
    public class GSObject : GSData
    {
        public GSObject(IDictionary<string, object> data) : base(data)
        {
        }

        public string Type
        {
            get { return GetString("@class"); }
        }
    }

    /// <summary>JSON as the SDK writes and reads it: objects become dictionaries, arrays lists, numbers long or double.</summary>
    internal static class GSJson
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new GSDataConverter() }
        };

        public static string Write(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        public static Dictionary<string, object> Read(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return (Dictionary<string, object>)ToObject(JToken.ReadFrom(reader));
            }
        }

        private static object ToObject(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    return o.Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JArray a:
                    return a.Select(ToObject).ToList();
                case JValue v when v.Type == JTokenType.Integer:
                    return Convert.ToInt64(v.Value, CultureInfo.InvariantCulture);
                case JValue v:
                    return v.Value;
                default:
                    return null;
            }
        }

        private class GSDataConverter : JsonConverter
        {
            public override bool CanRead
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(GSData).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, ((GSData)value).BaseData);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
