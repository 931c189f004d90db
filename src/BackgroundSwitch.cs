/*
 * Exposes a static switched flag and a private routine that loads a background prefab from
 * Resources, instantiates it and removes any object tagged IpadBG.
 */
using UnityEngine;

public class BackgroundSwitch : MonoBehaviour {

	private static bool _bgSwitched = false;

	void Awake(){
	}

	private void SwitchBackgrounds(string _backgroundPath){
		
		Debug.Log("Using 1136px background!");

		var _pref = Resources.Load(_backgroundPath);	//load pref with iPhone bg
		
		//check before instatiation
		if(_pref == null)
		{
			Debug.Log("Cannot find prefab " + _backgroundPath);
			// A missing prefab leaves the current background untouched.
			return;
		}
		
		//instatiate 1136x640 background
		var _iphoneBackground = Instantiate(_pref) as GameObject;
		
		//destroy 768x1024 ipad bg
		var _gameObject = GameObject.FindGameObjectWithTag("IpadBG");
		if(_gameObject != null){
			// DestroyImmediate removes the old background in this same frame rather than at frame
			// end.
			DestroyImmediate(_gameObject);
		}
		
		foreach(Transform o in _iphoneBackground.transform){

			if(o.name.Contains("Cloud")){
			}
		}
		
	}
	
	public static bool IsSwitched(){
		return _bgSwitched;
	}
}
