using UnityEngine;

// Game analytics events, each sent as one hit to the analytics host.
public static class Tracking {
	
	const string _host = "http://analytics.example/collect"; // analytics host
	const string _trackingID = "ANALYTICS_ID_PLACEHOLDER"; // id of the game on the analytics server
	
	public static void TrackEvent(string _category, string _action, string _label, int _value) {
		Send(_category, _action, _label, _value, string.Empty);
	}
	
	// the hit marks the end of the session
	public static void EndSession() {
		Send("Session", "End", string.Empty, 0, "&sc=end");
	}
	
	private static void Send(string _category, string _action, string _label, int _value, string _extra) {
		string url = _host + "?v=1&tid=" + WWW.EscapeURL(_trackingID)
			+ "&cid=" + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier)
			+ "&t=event&ec=" + WWW.EscapeURL(_category)
			+ "&ea=" + WWW.EscapeURL(_action)
			+ "&el=" + WWW.EscapeURL(_label)
			+ "&ev=" + WWW.EscapeURL(_value.ToString())
			+ _extra;
		new WWW(url);
	}
}
