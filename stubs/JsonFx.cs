// Stands in for the JsonFx.Json library (JsonWriter.Serialize / JsonReader.Deserialize), handing on to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json {
	public static class JsonWriter {
		internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() }
		};
		public static string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Options);
	}

	public static class JsonReader {
		public static T Deserialize<T>(string value) => JsonSerializer.Deserialize<T>(value, JsonWriter.Options);
	}
}
