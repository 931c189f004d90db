/*
 * Lists per-level timed bubble lines and picks one whose trigger time matches a running timer.
 * Each BubbleTimed stores the text for its key, the bubble type, the level index it belongs to,
 * how long to show it, the rounded timer value that triggers it and a show chance. Bubble calls
 * GetRandomMessageByTime every frame with its slow timer. Only entries for the current
 * GameController level whose _time equals the rounded timer qualify.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BubbleTimed
{
	public string _id;
	public BubbleTypes _type;
	public float _duration;
	
	public  string _text;
	public int _levelId;
	public float _time;
	
	public int _relevance; // out of 100
	
	public BubbleTimed(string _id, BubbleTypes _type, int _levelId, float _duration = 1.5f, float _time = 1.0f, int _relevance = 100)
	{
		this._id = _id;
		this._type = _type;
		this._duration = _duration;
		
		this._text = Localization.GetValue(_id);
		this._levelId = _levelId;
		this._time = _time;
		this._relevance = _relevance;
	}
}

public class BubblesTimed : MonoBehaviour 
{
	private static List<BubbleTimed> _bubbles = new List<BubbleTimed>();
	
	/// <summary>
	/// Reused result buffer: each GetMessagesByTime call clears and refills it, so a list returned
	/// earlier changes on the next call.
	/// </summary>
	private static List<BubbleTimed> _sorted = new List<BubbleTimed>();	
	void Start()
	{				
		_bubbles.Clear(); // the lines of an earlier scene's component
		_bubbles.Add(new BubbleTimed("timedBubble0", BubbleTypes.Speech, 9, 2.5f, 1.0f, 50));
		_bubbles.Add(new BubbleTimed("timedBubble4", BubbleTypes.Speech, 9, 2.5f, 1.0f, 50));
		_bubbles.Add(new BubbleTimed("timedBubble5", BubbleTypes.Speech, 9, 2.5f, 1.0f, 50));
		_bubbles.Add(new BubbleTimed("timedBubble6", BubbleTypes.Idea, 9, 2.5f, 1.0f, 50));
		_bubbles.Add(new BubbleTimed("timedBubble9", BubbleTypes.Speech, 5, 2.5f, 1.0f, 50));
		_bubbles.Add(new BubbleTimed("timedBubble7", BubbleTypes.Idea, 24, 2.5f, 1.0f, 100));
		_bubbles.Add(new BubbleTimed("timedBubble1", BubbleTypes.Speech, 8, 2f, 1.0f, 50));
		_bubbles.Add(new BubbleTimed("timedBubble2", BubbleTypes.Speech, 2, 2f, 1.0f, 50));
		
		_bubbles.Add(new BubbleTimed("timedBubble3", BubbleTypes.Speech, 20, 2f, 1.0f, 100));
		_bubbles.Add(new BubbleTimed("timedBubble4", BubbleTypes.Speech, 20, 2f, 1.0f, 100));
	}            
	
	public static BubbleTimed GetRandomMessageByTime(float _time)
	{
		List<BubbleTimed> _list = GetMessagesByTime(_time);
		
		if (_list == null || _list.Count < 1)
			return null;
		
		return _list[UnityEngine.Random.Range(0, _list.Count)];
	}
	
	public static List<BubbleTimed> GetMessagesByTime(float _time)
	{
		_sorted.Clear();
		
		foreach(BubbleTimed _message in _bubbles)
		{
			// Exact equality works because Mathf.Round returns a whole number and the entries hold
			// whole values; a timer of 1.3 rounds to 1 and matches every _time 1 entry for the
			// level.
			if (_message._time == Mathf.Round(_time) && _message._levelId == GameController.GetLevelIndex())
			{
				
				_sorted.Add(_message);
			}
		}
		
		
		return _sorted;
	}
	
	
}
