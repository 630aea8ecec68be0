// Stands in for the JsonFx.Json library (JsonWriter.Serialize / JsonReader.Deserialize), handing on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json {
	public static class JsonWriter {
		internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter(), new PlainObjectConverter() }
		};
		public static string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Options);
	}

	public static class JsonReader {
		public static T Deserialize<T>(string value) => JsonSerializer.Deserialize<T>(value, JsonWriter.Options);
	}

	// Values typed object come back as bool, int, float (double when a float would lose digits), string,
	// List<object> or Dictionary<string, object>, as JsonFx gives them, rather than JsonElement.
	sealed class PlainObjectConverter : JsonConverter<object> {
		public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) {
			switch (reader.TokenType) {
				case JsonTokenType.True: return true;
				case JsonTokenType.False: return false;
				case JsonTokenType.Null: return null;
				case JsonTokenType.String: return reader.GetString();
				case JsonTokenType.Number:
					if (reader.TryGetInt32(out int i)) return i;
					if (reader.TryGetInt64(out long l)) return l;
					double d = reader.GetDouble();
					float f = (float)d;
					return double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) == d ? (object)f : d;
				case JsonTokenType.StartArray:
					var list = new List<object>();
					while (reader.Read() && reader.TokenType != JsonTokenType.EndArray) list.Add(Read(ref reader, typeToConvert, options));
					return list;
				default:
					var dict = new Dictionary<string, object>();
					while (reader.Read() && reader.TokenType != JsonTokenType.EndObject) {
						string key = reader.GetString();
						reader.Read();
						dict[key] = Read(ref reader, typeToConvert, options);
					}
					return dict;
			}
		}
		public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options) {
			if (value == null || value.GetType() == typeof(object)) { writer.WriteNullValue(); return; }
			JsonSerializer.Serialize(writer, value, value.GetType(), options);
		}
	}
}
