// Stand-in for I2 Localization's LocalizationManager: the game's terms come from the data file
// Resources/I2Languages.json (a flat JSON object term -> English text) in the app's folder. An unknown
// term gives an empty string.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc {
	public static class LocalizationManager {
		static Dictionary<string, string> terms;

		public static string CurrentLanguage { get; set; }

		public static string GetTermTranslation(string Term, bool FixForRTL) {
			if (terms == null) {
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
				terms = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
			}
			string s;
			return Term != null && terms.TryGetValue(Term, out s) ? s : string.Empty;
		}
	}
}
