/*
 * Downloads a key/value config once at start, with the system language name appended to the URL.
 * Lines of the form "key":"value" are parsed into a static dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

// configuration is downloaded from the network
public class NetworkConfig : MonoBehaviour {
	private static Dictionary<string, string> _dictionary = new Dictionary<string, string>();
	
	private const string _cfgURL = "http://config.example/app/cfg.php?app=savethesnail&buildType=webunity&lang=";
	
	public static string GetConfigURL() {
		return _cfgURL;
	}
	
	private void Start() {
		StartCoroutine(Download());
	}
	
	private IEnumerator Download() {
		WWW www = new WWW(_cfgURL + Application.systemLanguage);
		yield return www;
		if (www != null) {
			if (www.error != null) {
				Debug.Log("Error, cannot download NetwConfig!");
			}
			else {
				Regex keyValuePattern = new Regex("^\"(?<name>[^\"]+)\":\"(?<value>[^\"]+)\"$");
				string key;
				string value;
				
				/* foreach line in file get the KEY:VALUE pair */
				using (StringReader reader = new StringReader(www.text)) {
					string line;
					while ((line = reader.ReadLine()) != null) {
						Match keyValuePair = keyValuePattern.Match(line);
						if (keyValuePair.Success) {
							key = keyValuePair.Groups["name"].Value;
							value = keyValuePair.Groups["value"].Value;
							// Uses indexer assignment, so a repeated key keeps its last value
							// instead of throwing.
							_dictionary[key] = value;
						}
					}
				}
			}
		}
		
		// Reached on both success and error, so the trailer is initialised once the request
		// finishes either way.
		Trailer t = GameMenu.GetTrailer();
		if (t != null)
			t.Init();
	}
	
	public static string GetValue(string _name) {
		if (_dictionary.ContainsKey(_name))
			return _dictionary[_name];
		// Unknown keys, and every key before the download completes, give null.
		return null;
	}
}
