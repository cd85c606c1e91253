// Stand-in for the Smart Localization plug-in's LanguageManager and SmartCultureInfo: reads the game's
// language files, Resources/Language.<code>.resx beside the program; English is loaded at first use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SmartLocalization {

	public class SmartCultureInfo {
		public string languageCode;

		public SmartCultureInfo(string languageCode) {
			this.languageCode = languageCode;
		}
	}

	public class LanguageManager {
		static LanguageManager instance;
		Dictionary<string, string> texts;

		public static LanguageManager Instance {
			get {
				if(instance == null) {
					instance = new LanguageManager();
					instance.ChangeLanguage(new SmartCultureInfo("en"));
				}
				return instance;
			}
		}

		static string FileOf(SmartCultureInfo culture) {
			return Path.Combine(AppContext.BaseDirectory, "Resources", "Language." + culture.languageCode + ".resx");
		}

		// The language of the current UI culture.
		public SmartCultureInfo GetSupportedSystemLanguage() {
			return new SmartCultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
		}

		public bool IsLanguageSupported(SmartCultureInfo culture) {
			return File.Exists(FileOf(culture));
		}

		public void ChangeLanguage(SmartCultureInfo culture) {
			texts = XDocument.Load(FileOf(culture)).Root.Elements("data")
				.ToDictionary(data => (string)data.Attribute("name"), data => (string)data.Element("value"));
		}

		// null for a key the language file lacks.
		public string GetTextValue(string key) {
			return texts.TryGetValue(key, out string value) ? value : null;
		}
	}
}
