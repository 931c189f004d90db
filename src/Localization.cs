/*
 * Loads one language's strings from a Resources text file into a static dictionary and serves
 * lookups from it. The parameterless Load picks the file from the system language and falls back
 * to English if that file cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class Localization {
	
	/* dictionary */
	private static Dictionary<string, string> _dictionary = new Dictionary<string, string>();
	
	// system language
	public static bool Load() {
		string[] languages = { "en", "cs", "de", "ru", "es", "fr", "trad_cn", "simpl_cn" };
		
		// Languages not listed below keep index 0 and load English. Slovak shares Czech,
		// Portuguese shares Spanish, and Vietnamese selects index 7.
		int currLang = 0;
		switch (Application.systemLanguage) {
		case SystemLanguage.English:
			currLang = 0;
			break;
		case SystemLanguage.Czech:
		case SystemLanguage.Slovak:
			currLang = 1;
			break;
		case SystemLanguage.German:
			currLang = 2;
			break;
		case SystemLanguage.Russian:
			currLang = 3;
			break;
		case SystemLanguage.Portuguese:
		case SystemLanguage.Spanish:
			currLang = 4;
			break;
		case SystemLanguage.French:
			currLang = 5;
			break;
		case SystemLanguage.Chinese:
			currLang = 6;
			break;
		case SystemLanguage.Vietnamese:
			currLang = 7;
			break;
		}
		
		string lang = "lang/" + languages[currLang];
		string defaultLang = "lang/" + languages[0];
		
		Debug.Log("Settting language -" + lang);
		
		if (!Load(lang)) {
			Debug.Log("Error, cannot locate language " + lang + ", fallback to default EN language!");
			return Load(defaultLang);
		}
		return true;
	}
	
	// own language
	public static bool Load(string _defaultLangDictFile) {
		/* load dictionary */
		return LoadFile(_defaultLangDictFile);
	}
	
	// get dictionary string
	public static string GetValue(string _name) {
		if (_dictionary.ContainsKey(_name))
			return _dictionary[_name];
		// A missing key returns the literal text "not found" rather than null.
		return "not found";
	}
	
	// get formatted string and insert values
	public static string GetValue(string _name, System.Object _param) {
		if (_dictionary.ContainsKey(_name)) {
			string str = _dictionary[_name];
			// The stored text is used as a format string, so {0} in it is replaced by _param.
			return string.Format(str, _param);
		}
		return "not found";
	}
	
	/* load dictionary */
	public static bool LoadFile(string _langFile) {
		// Cleared first, so a failed load leaves the dictionary empty.
		_dictionary.Clear();
		
		TextAsset txt = (TextAsset)Resources.Load(_langFile, typeof(TextAsset));
		if (txt == null) {
			Debug.LogError("Error, file " + _langFile + " not found!");
			return false;
		}
		
		// A line must be exactly "key":"value" with non-empty parts that contain no quotes; any
		// other line is skipped.
		Regex keyValuePattern = new Regex("^\"(?<name>[^\"]+)\":\"(?<value>[^\"]+)\"$");
		
		/* foreach line in file get the KEY:VALUE pair */
		using (StringReader reader = new StringReader(txt.text)) {
			string line;
			while ((line = reader.ReadLine()) != null) {
				Match keyValuePair = keyValuePattern.Match(line);
				string key;
				string value;
				if (keyValuePair.Success) {
					key = keyValuePair.Groups["name"].Value;
					value = keyValuePair.Groups["value"].Value;
					// Add throws if a key appears twice in the file.
					_dictionary.Add(key, value);
				}
			}
		}
		
		return true;
	}
}
