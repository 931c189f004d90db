/*
 * Keeps a static catalogue of status bubble messages, filled in Start, and picks one at random for
 * a given game status. GetMessagesByType builds a new filtered list on every call.
 * GetRandomMessageByType draws from that list uniformly and returns null when nothing matches,
 * which Bubble.UseBubble then ignores.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BubbleMessages : MonoBehaviour 
{
	static List<BubbleMessage> _messages = new List<BubbleMessage>();
	
	void Start()
	{
		// Entries with relevance 100 always pass Bubble's roll, while those with 50 pass on about
		// half the draws.
		_messages.Add(new BubbleMessage("hiMsg", GameStatuses.Start, BubbleTypes.Speech, 1.5f, 100));			
		_messages.Add(new BubbleMessage("hihiMsg", GameStatuses.Start, BubbleTypes.Speech, 1.4f, 100));


		_messages.Add(new BubbleMessage("thxMsg", GameStatuses.Rescued, BubbleTypes.Speech, 3.0f, 50));
		
		_messages.Add(new BubbleMessage("closeMsg", GameStatuses.Rescued, BubbleTypes.Idea, 3.0f, 50));
		
		_messages.Add(new BubbleMessage("deathMsg", GameStatuses.Death, BubbleTypes.Speech, 3.0f, 50));
		
		_messages.Add(new BubbleMessage("omgMsg", GameStatuses.Death, BubbleTypes.Idea, 3.0f, 50));
		
		_messages.Add(new BubbleMessage("wtfMsg", GameStatuses.FirstObject, BubbleTypes.Idea, 3.0f, 50));

		_messages.Add(new BubbleMessage("starMsg", GameStatuses.StarCollected, BubbleTypes.Speech, 1.2f, 100));
		

		_messages.Add(new BubbleMessage("starMsg2", GameStatuses.StarCollected, BubbleTypes.Speech, 1.2f, 100));
		
		_messages.Add(new BubbleMessage("foodMsg", GameStatuses.FoodFound, BubbleTypes.Idea, 1.2f, 50));
		

		_messages.Add(new BubbleMessage("hurryUpMsg", GameStatuses.HurryUp, BubbleTypes.Speech, 1.2f, 100));		
	}
	
	
	public static BubbleMessage GetRandomMessageByType(GameStatuses _status)
	{
		List<BubbleMessage> _list = GetMessagesByType(_status);
		
		if (_list == null || _list.Count < 1)
			return null;
		
		// Integer Random.Range excludes its upper bound, so every index from 0 to Count - 1 can be
		// picked.
		BubbleMessage _message = _list[UnityEngine.Random.Range(0, _list.Count)];
		
		return _message;
	}
	
	public static List<BubbleMessage> GetMessagesByType(GameStatuses _status)
	{
		List<BubbleMessage> _byType = new List<BubbleMessage>();
		
		foreach(BubbleMessage _message in _messages)
		{
			if (_message._status == _status)
				_byType.Add(_message);
		}
		
		
		return _byType;
	}
	
	public static List<BubbleMessage> GetMessages()
	{
		// Returns the shared list itself, so any change a caller makes alters the catalogue.
		return _messages;
	}
	
}
