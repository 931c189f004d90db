/*
 * Keeps per-level progress slots and a per-level settings table as static state. Awake creates the
 * 25 slots, fills them through Load from a player prefs string, then appends the table in play
 * order. GetCurrentLevelConfig indexes that table by GameController's level index. SetLevelScore
 * improves a slot and calls Save, which rewrites the whole string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameConfig : MonoBehaviour {
	
	private const int _numLevels = 25;
	private static List<GameLevelConfig> _config = new List<GameLevelConfig>();
	private static GameLevelCompletedInfo[] _levelInfo = new GameLevelCompletedInfo[_numLevels];
	
	private const string _configID = "levels_cfg";
	
	private static int _lastCompletedLevelID = 0;
	
	private void Awake() {
		for (int i = 0; i < _numLevels; i++)
			_levelInfo[i] = new GameLevelCompletedInfo();
		
		Load();
		
		_config.Add(new GameLevelConfig(0, true));
		
		// BEGIN
		_config.Add(new GameLevelConfig(12, true)); 
		_config.Add(new GameLevelConfig(13, true)); 
		
		// FIRST DIFFICULT LEVEL
		_config.Add(new GameLevelConfig(17, true)); 
		
		// NORMAL
		_config.Add(new GameLevelConfig(14, true)); 
		_config.Add(new GameLevelConfig(18, true)); 
		_config.Add(new GameLevelConfig(18, true)); 
		
		// SECOND DIFFICULT LEVEL
		_config.Add(new GameLevelConfig(16, true));
		
		// NORMAL
		_config.Add(new GameLevelConfig(15, true));
		_config.Add(new GameLevelConfig(13, true));
		_config.Add(new GameLevelConfig(15, true));
		_config.Add(new GameLevelConfig(11, true));
		
		// THIRD DIFFICULT LEVEL
		_config.Add(new GameLevelConfig(19, true));
		
		// MIDDLE
		_config.Add(new GameLevelConfig(14, true));
		_config.Add(new GameLevelConfig(17, true));
		
		// NORMAL
		_config.Add(new GameLevelConfig(13, true));
		_config.Add(new GameLevelConfig(16, true));
		_config.Add(new GameLevelConfig(14, true));
		_config.Add(new GameLevelConfig(17, true));
		
		// NORMAL
		_config.Add(new GameLevelConfig(14, true));
		_config.Add(new GameLevelConfig(16, true));
		
		// FOURTH DIFFICULT LEVEL?
		_config.Add(new GameLevelConfig(16, true));
		_config.Add(new GameLevelConfig(18, true));
		
		// END
		_config.Add(new GameLevelConfig(27, true));
		
		// FINAL CARROT TEST
		_config.Add(new GameLevelConfig(17, true));
	}
	
	public static GameLevelConfig GetCurrentLevelConfig() {
		int levelID = GameController.GetLevelIndex();
		if (levelID < 0 || levelID >= _config.Count)
			return new GameLevelConfig(120, true);
		return _config[levelID];
	}
	
	public static void Load() {
		string config = PlayerPrefs.GetString(_configID);
		if (config == null)
			return;
		
		using (StringReader reader = new StringReader(config)) {
			string line;
			int i = 0;
			// Line n fills slot n, because i advances on every line, even a malformed one. For
			// example, the line "1,3" marks slot i completed with 3 stars.
			while ((line = reader.ReadLine()) != null) {
				string[] values = line.Split(',');
				if (values.Length == 2) {
					_levelInfo[i].Set(Convert.ToBoolean(int.Parse(values[0])), int.Parse(values[1]));
				}
				i++;
			}
		}
		
		_lastCompletedLevelID = 0;
		
		foreach (GameLevelCompletedInfo info in _levelInfo) {
			if (info.completed == true)
				_lastCompletedLevelID++;
		}
	}
	
	public static void Save() {
		string config = string.Empty;
		
		foreach (GameLevelCompletedInfo info in _levelInfo) {
			// Writes "completed,stars" with completed as 0 or 1, one line for each of the 25
			// slots, in the shape Load parses.
			string line = string.Format("{0},{1}\n", Convert.ToInt32(info.completed), info.numStars);
			config += line;
		}
		
		PlayerPrefs.SetString(_configID, config);
	}
	
	public static GameLevelCompletedInfo GetLevelCompletedInfo(int _levelID) {
		if (_levelID < 0 || _levelID >= _levelInfo.Length)
			return null;
		return _levelInfo[_levelID];
	}
	
	public static void SetLevelScore(int _numStars, bool _completed) {
		// The score goes to the slot one below the current level index, so index 5 writes slot 4.
		// Index 0 falls out of range and nothing is stored.
		int levelID = GameController.GetLevelIndex() - 1;
		if (levelID < 0 || levelID >= _numLevels)
			return;
		// Only a strictly higher star count replaces the slot and saves, so replaying with equal
		// or fewer stars leaves prefs untouched.
		if (_numStars > _levelInfo[levelID].numStars) {
			_levelInfo[levelID].Set(_completed, _numStars);
			Save();
		}
	}
	
	public static int GetLastCompletedLevel() {
		return _lastCompletedLevelID;
	}
}
