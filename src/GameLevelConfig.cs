// Settings of one level: its countdown in seconds and the flag given with it.
public class GameLevelConfig {
	
	public float _maxTime;
	public bool _enabled;
	
	public GameLevelConfig(float _maxTime, bool _enabled) {
		this._maxTime = _maxTime;
		this._enabled = _enabled;
	}
}
