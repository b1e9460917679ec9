// Stand-in for ALTMiniJSON.Json, the studio's copy of Calvin Rien's MiniJSON: Serialize hands on to
// System.Text.Json (enums written by name, as MiniJSON does).
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ALTMiniJSON {
	public static class Json {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

		public static string Serialize(object obj) {
			return JsonSerializer.Serialize(obj, options);
		}
	}
}
