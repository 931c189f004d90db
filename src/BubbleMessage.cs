/*
 * Holds one status-triggered bubble line: its text, looked up once at construction, the status and
 * bubble type it belongs to, its display time and its show chance.
 */
using UnityEngine;

public class BubbleMessage
{
	public string _id;
	public string _text;		
	public GameStatuses _status;
	public BubbleTypes _type;
	public float _time;
	
	public int _relevance; // out of 100
	
	public BubbleMessage(string _id, GameStatuses _status, BubbleTypes _type, float _time = 3.0f, int _relevance = 100)
	{
		this._id = _id;
		this._text = Localization.GetValue(_id);
		this._status = _status;
		
		this._type = _type;
		this._time = _time;
		this._relevance = _relevance;
	}
	
}
