/*
 * Holds one level's result record and turns it into a JSON object. Serialize writes levelID,
 * reloads, levelStars and timeStar, and leaves id out.
 */
using UnityEngine;

public class TrackInfo
{
	public int id;
	public int levelID;
	public int reloads;
	public int levelStars;
	public int timeStar;
	
	public TrackInfo(int _id, int _levelID, int _reloads, int _levelStars, int _timeStar)
	{
		id = _id;
		
		levelID = _levelID;
		
		reloads = _reloads;
		
		levelStars = _levelStars;
		
		timeStar = _timeStar;
	}
	
	public JSONObject Serialize()
	{
		JSONObject _js = new JSONObject(JSONObject.Type.OBJECT);
		
		_js.AddField("levelID", levelID);
		_js.AddField("reloads", reloads);
		_js.AddField("levelStars", levelStars);
		_js.AddField("timeStar", timeStar);
		
		return _js;
	}
}
