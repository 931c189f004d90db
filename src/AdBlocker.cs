/*
 * Decides whether ads are suppressed by checking whether the page URL the game runs from contains
 * a blocked host, through one static instance.
 */
using UnityEngine;

public class AdBlocker {

	private static readonly AdBlocker _instance;

	static AdBlocker()
	{
		_instance = new AdBlocker();
	}
	
	public static AdBlocker GetInstance()
	{
		return _instance;
	}

	public bool ShouldBlockAd()
	{
		var _absoluteUrl = Application.absoluteURL;

		// Check if game is run on one of the blocked hosts.
		if (_absoluteUrl != null) {
			Debug.Log(_absoluteUrl);

			string[] _hosts = new string[] { "http://cdn.games-portal.example", "http://arcade-portal.example" };

			string _ignoreWebs = NetworkConfig.GetValue("ignoreWebs");
			if(_ignoreWebs != null)
			{
				// A non-null "ignoreWebs" value, split on semicolons, replaces the built-in list
				// entirely.
				_hosts = _ignoreWebs.Split(';');
			}

			foreach(string _host in _hosts)
			{
				if(_absoluteUrl.Contains(_host))
				{
					Debug.Log("Ad was blocked by host " + _host);
					return true;
				}
			}
		}

		return false;
	}
}
