/*
 * Plain stand-in for the Unity 4 engine (not Unity itself): input, screen, application, saved
 * preferences, device information, resources, assets and the WWW download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum KeyCode { None = 0, R = 114 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Input
	{
		internal static Vector3 _mouse;
		internal static bool _held, _down, _up;
		internal static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return _mouse; } }
		/// <summary>
		/// Only button 0 can ever read as pressed, unlike Unity, which also reports buttons 1 and 2
		/// for the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }

		internal static void EndFrame()
		{
			_down = _up = false;
			_keysDown.Clear();
			_keysUp.Clear();
		}
	}

	public static class Screen
	{
		internal static int _width = 1024, _height = 768;
		internal static float _dpi = 96;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static float dpi { get { return _dpi; } }
	}

	public static class Application
	{
		internal static int _loadedLevel;
		internal static string _absoluteURL = "";

		public static int levelCount { get { return Engine._scenes.Count; } }
		public static int loadedLevel { get { return _loadedLevel; } }
		public static string absoluteURL { get { return _absoluteURL; } }

		public static void LoadLevel(int index) { Engine._levelToLoad = index; }
		/// <summary>
		/// The URL is only printed to the console, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		// The machine's culture, as LANG names it (cs_CZ.UTF-8 is Czech).
		public static SystemLanguage systemLanguage
		{
			get
			{
				string _lang = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(_lang))
					_lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				string[] _codes = { "af", "ar", "eu", "be", "bg", "ca", "zh", "cs", "da", "nl", "en", "et", "fo", "fi", "fr",
					"de", "el", "he", "hu", "is", "id", "it", "ja", "ko", "lv", "lt", "no", "pl", "pt", "ro", "ru", "sh", "sk",
					"sl", "es", "sv", "th", "tr", "uk", "vi" };
				int _index = Array.IndexOf(_codes, _lang.Length >= 2 ? _lang.Substring(0, 2).ToLowerInvariant() : "");
				return _index < 0 ? (_lang == "" || _lang == "C" || _lang.StartsWith("C.") || _lang == "POSIX" ? SystemLanguage.English : SystemLanguage.Unknown) : (SystemLanguage)_index;
			}
		}
	}

	// Kept in a JSON file between runs; its path is the PLAYERPREFS setting (environment).
	public static class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> _values;

		private static string FilePath
		{
			get
			{
				string _path = Environment.GetEnvironmentVariable("PLAYERPREFS");
				return string.IsNullOrEmpty(_path) ? Path.Combine(AppContext.BaseDirectory, "playerprefs.json") : _path;
			}
		}

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (_values == null)
					_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return _values;
			}
		}

		private static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			// The whole file is rewritten on every set, unlike Unity, which writes preferences to
			// disk on quit or on PlayerPrefs.Save.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static int GetInt(string key)
		{
			JsonElement _v;
			return Values.TryGetValue(key, out _v) && _v.ValueKind == JsonValueKind.Number ? _v.GetInt32() : 0;
		}

		public static string GetString(string key)
		{
			JsonElement _v;
			return Values.TryGetValue(key, out _v) && _v.ValueKind == JsonValueKind.String ? _v.GetString() : "";
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
		}

		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }

		public static string deviceModel
		{
			get
			{
				string _path = "/sys/devices/virtual/dmi/id/product_name";
				return File.Exists(_path) ? File.ReadAllText(_path).Trim() : Environment.MachineName;
			}
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		// Width and height from a PNG header; anything else is Unity's 8x8 stand-in picture.
		internal static Texture2D FromBytes(string name, byte[] data)
		{
			bool _png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			return new Texture2D
			{
				name = name,
				width = _png ? (data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19]) : 8,
				height = _png ? (data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23]) : 8
			};
		}
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }

		// The length from a WAV header: the data chunk's size over the bytes per second.
		internal static AudioClip FromWav(string name, byte[] data)
		{
			float _length = 0;
			int _byteRate = data.Length >= 32 ? BitConverter.ToInt32(data, 28) : 0;
			for (int i = 12; i + 8 <= data.Length && _byteRate > 0; i += 8 + BitConverter.ToInt32(data, i + 4))
				if (Encoding.ASCII.GetString(data, i, 4) == "data")
				{
					_length = BitConverter.ToInt32(data, i + 4) / (float)_byteRate;
					break;
				}
			return new AudioClip { name = name, length = _length };
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		// A prefab the host registered, or a file under the game's Resources folder beside the program.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object _asset;
			if (!_assets.TryGetValue(path, out _asset))
			{
				string _base = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				string _file = new[] { ".txt", ".png", ".ttf", ".otf", ".wav" }.Select(e => _base + e).FirstOrDefault(File.Exists);
				if (_file == null)
					return null;
				string _ext = Path.GetExtension(_file);
				if (_ext == ".txt")
					_asset = new TextAsset { name = path, text = File.ReadAllText(_file) };
				else if (_ext == ".png")
					_asset = Texture2D.FromBytes(path, File.ReadAllBytes(_file));
				else if (_ext == ".wav")
					_asset = AudioClip.FromWav(path, File.ReadAllBytes(_file));
				else
					_asset = new Font { name = path };
				_assets[path] = _asset;
			}
			return systemTypeInstance.IsInstanceOfType(_asset) ? _asset : null;
		}
	}

	// A real HTTP GET through HttpClient, which follows the http_proxy setting; it completes in its
	// constructor, so the simulated clock stays repeatable.
	public class WWW
	{
		private static HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private byte[] _bytes = new byte[0];
		private string _url;

		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
		public Texture2D texture { get { return Texture2D.FromBytes(_url, _bytes); } }

		public WWW(string url)
		{
			_url = url;
			try
			{
				using (HttpResponseMessage _response = _client.GetAsync(url).GetAwaiter().GetResult())
				{
					_bytes = _response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!_response.IsSuccessStatusCode)
						error = (int)_response.StatusCode + " " + _response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
