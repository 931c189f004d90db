/*
 * Shows one of two bubble prefabs, the idea bubble at index 0 and the speech bubble at index 1,
 * above the owning object with timed text. BubbleObject wraps one instantiated prefab together
 * with its sprite and its first child TextMesh. Bubble keeps two of these and shows only one at a
 * time. Messages come from game-status changes, a hurry-up warning and per-level timed entries;
 * each must pass a relevance roll before UseBubble(int, float) shows it. Update repositions and
 * counts down the active bubble through SetupBubble, and fades the previously active one out
 * before deactivating it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BubbleObject
{
	public GameObject _bubbleObject;
	public tk2dSprite _bubbleSprite;
	public TextMesh _bubbleText;
	
	public int _zIndex;

	/// <summary>
	/// Shared counter that gives each new bubble a depth step. Starting at 10, bubbles get 13, 16,
	/// up to 31, then wrap to 3.
	/// </summary>
	public static int _bubbleZindex = 10;
	
	public BubbleObject(string _bubblePath)
	{
		UnityEngine.Object _bubblePrefab = Resources.Load(_bubblePath);
		
		if (_bubblePrefab == null)
		{
			Debug.Log("Cannot find prefab " + _bubblePath);
			return;
		}
		
		_bubbleObject = UnityEngine.Object.Instantiate(_bubblePrefab) as GameObject;			
		_bubbleSprite = _bubbleObject.GetComponent<tk2dSprite>();	
		
		// Bubbles are enlarged 1.6 times on screens above 300 dpi.
		if(Screen.dpi>300.0f)
			_bubbleObject.transform.localScale*=1.6f;
		
		foreach (Transform childTrans in _bubbleObject.transform)
		{
			TextMesh _text = childTrans.GetComponent<TextMesh>();
			if (_text != null)
			{
				_bubbleText = _text;
				break;
			}
		}
		
		if (_bubbleText == null)
		{
			Debug.LogError("Error, bubble text not found in prefab " + _bubblePath);
			return;
		}
		
		// Text starts opaque black; SetAlpha later changes only its alpha.
		SetColor(new Color(0.0f, 0.0f, 0.0f, 1.0f));
		
		if( _bubbleZindex > 30)
			_bubbleZindex = 0;
		
		_bubbleZindex += 3;
		
		_zIndex = _bubbleZindex;
	}
	

	
	string WrapTextBySize(string input, int lineLength)
	{
	    // Splits on spaces and adds words greedily while the line stays within lineLength; a
	    // single word longer than the limit still gets its own line.
	    string[] words = input.Split(" "[0]);
	    string output = string.Empty;
	    string currentLine = string.Empty;
	    foreach (string s in words)
	    {
			string concat = currentLine + " " + s;
		
			if (concat.Length > lineLength)
			{
				output += currentLine + "\n";
				currentLine = s;
			}
			else
			{
				currentLine = concat;
			}
	    }

	    output += currentLine;

	    // Each line is built as currentLine + " " + word, so the output begins with a space that
	    // this drops. For example, "hello world" at 16 is built as " hello world" and returned as
	    // "hello world".
	    return output.Substring(1, output.Length - 1);   		
	}
	
	
	public void SetText(string _text)
	{
		if (_bubbleText == null)
			return;
		
		// Wraps at 16 characters per line.
		string wrappedtext= WrapTextBySize(_text, 16);
		
		_bubbleText.text = (wrappedtext == null) ? _text : wrappedtext;
	}
	
	public void SetColor(Color _color)
	{
		_bubbleText.renderer.material.color = _color;
	}
		
	public void SetAlpha(float _alpha)
	{
		Color _color = _bubbleText.renderer.material.color;
		_bubbleText.renderer.material.color = new Color(_color.r, _color.g, _color.b, _alpha);		
	}
	
}

public class Bubble : MonoBehaviour 
{
	private const int _numObjects = 2;
	private const float _bubbleShowTime = 3.0f;
	
	/// <summary>
	/// Indexed by a message's _type cast to int, so this order decides which prefab each
	/// BubbleTypes value uses; _bubbleOffset follows the same order.
	/// </summary>
	private string[] _bubblePath = { "sprites/bubbles/IdeaBubble", "sprites/bubbles/SpeechBubble" };
	private Vector2[] _bubbleOffset = { new Vector2(50.0f, 70.0f), new Vector2(20.0f, -17.0f)};
	
	public BubbleObject[] _bubbleObject = new BubbleObject[_numObjects];
	
	private GameObject _object;
	
	/// <summary>
	/// Index of the bubble now shown; _oldActiveBubbleId holds the one being faded out.
	/// </summary>
	private int _activeBubbleId = 0;
	
	private int _oldActiveBubbleId;
	
	private GameStatuses _oldStatus;
	private float _bubbleShowTimer = 0.0f;
	private bool _setBubble = false;
	
	private bool _fadeIn = false;
	private bool _fadeOut = false;
	
	private float _fadeTimer = 0.0f;
	
	private bool _updateBubble = true;
	
	private Snail _snail;
	
	private List<GameObject> _otherBubbles;	
	private float _timedBubblesTimer;
	
	private bool _hurryUpBubbleShown = false;
	
	private bool _blendOutOldBubble = false;
	private float _oldFadeTimer = 0.0f;
	
	/// <summary>
	/// Pause after a timed bubble so another one is not picked straight away; it shrinks by a tenth
	/// of FPS.deltaTime per frame.
	/// </summary>
	private float _bubbleTimedWait = 0.0f;
	
	
	
	void Start() 
	{
		_object = this.gameObject;
		_snail = _object.GetComponent<Snail>();
		
		for(int i = 0; i < _numObjects; i++)
		{
			_bubbleObject[i] = new BubbleObject(_bubblePath[i]);
			SetupBubble(i);
			DeactivateBubble(i);
		}
		
		_activeBubbleId = 0;
	}
	
	void BlendBubble(int _id, float _a)
	{
		if(_id>=_numObjects|| _id<0)
			return;
		
		BubbleObject _bb = _bubbleObject[_id];
		tk2dSprite _s = _bb._bubbleSprite;
		
		if(_s)
		{
			_s.color = new Color(_s.color.r, _s.color.g, _s.color.b, _a);
			// Sets both the sprite's alpha and the text's alpha so the bubble fades as one piece.
			_bb.SetAlpha(_a);
		}
	}
	
	void DeactivateBubble(int _id)
	{
		if(_id>=_numObjects|| _id<0)
			return;
		
		GameObject _bubble = _bubbleObject[_id]._bubbleObject;
		if(_bubble!=null)
			_bubble.SetActive(false);
	}
	
	void SetText(int _id, string _text)
	{
		if(_id>=_numObjects)
			return;
		
		_bubbleObject[_id].SetText(_text);
	}
	
	// reposition the bubble with parent and do some animation
	void SetupBubble(int _id)
	{
		if(_id>=_numObjects)
			return;
		
		BubbleObject _bb = _bubbleObject[_id];
		GameObject _bubble = _bb._bubbleObject;
		
		Transform _trBub = _bubble.transform;
		
		Bounds _bubbleBounds = _bubble.renderer.bounds; 
		
		Vector2 _offset = _bubbleOffset[_id];
		
		// Position is the owner's position plus the bubble's own half size plus its per-type
		// offset. Depth is -2 minus zIndex/100, so a bubble with zIndex 13 sits at -2.13.
		Vector3 _posBub = _object.transform.position + new Vector3(_bubbleBounds.extents.x, _bubbleBounds.extents.y, 0.0f) + new Vector3(_offset.x, _offset.y, 0.0f);
		_posBub.z = -2.0f + -(_bb._zIndex/100.0f);

		_trBub.position = _posBub;
		
		if (_setBubble)
		{
			// The show time counts down here in tenths of FPS.deltaTime. When it reaches zero, the
			// current bubble starts fading out from alpha 1 and the slot is freed for a new
			// message.
			if (_bubbleShowTimer <= 0.0f)
			{
				_blendOutOldBubble = true;
				_oldActiveBubbleId = _activeBubbleId;
				_oldFadeTimer = 1.0f;				
				
				_setBubble = false;
				_bubbleShowTimer = 0.0f;
			}
			else
			{
				_bubbleShowTimer -= FPS.deltaTime * .1f;
			}
		}
		
		if (_fadeIn) 
		{
			if (_fadeTimer < 1.0f) 
			{
				// _fadeTimer rises by FPS.deltaTime and is used directly as alpha until it reaches
				// 1.
				_fadeTimer += FPS.deltaTime;
			}
			else 
			{
				_fadeTimer = 1.0f;
				_fadeIn = false;
			}
			
			BlendBubble(_id, _fadeTimer);
		}
	}
	
	public void UseBubble(BubbleMessage _message)
	{
		if (_message == null)
			return;
		
		int _r = _message._relevance;
		
		bool _canShow;
		
		// Relevance 0 never shows and 100 always does. Otherwise an integer from 1 to 99 is drawn
		// and the message shows only if the draw is not greater; with 50, draws 1 to 50 show it, 50
		// out of 99.
		if (_r == 0)
			_canShow = false;
		else if (_r == 100)
			_canShow = true;
		else
			_canShow= UnityEngine.Random.Range(1, 100) <= _r;
		
		if (!_canShow)
			return;
		
		int _type = (int)_message._type;
		
		SetText(_type, _message._text);
		
		UseBubble(_type, _message._time);
	}
	
	/// <summary>
	/// Same relevance roll as the BubbleMessage overload, but the bubble stays up for _duration.
	/// </summary>
	public void UseBubble(BubbleTimed _bubble)
	{
		if (_bubble == null)
			return;
		
		int _r = _bubble._relevance;
		
		bool _canShow;
		
		if (_r == 0)
			_canShow = false;
		else if (_r == 100)
			_canShow = true;
		else
			_canShow= UnityEngine.Random.Range(1, 100) <= _r;
		
		if (!_canShow)
			return;
		
		int _type = (int)_bubble._type;
		
		SetText(_type, _bubble._text);
		
		UseBubble(_type, _bubble._duration);
	}	
	
	
	
	void UseBubble(int _id, float _time)
	{		
		// Refused while a bubble is still counting down, so a new message never replaces one on
		// screen; the caller's roll is used up either way.
		if (_id >= _numObjects || _activeBubbleId < 0 || _activeBubbleId >= _numObjects || _bubbleShowTimer > 0.0f || _setBubble)
			return;
		
		if (_id == 0 && !SoundManager.IsPlaying("id5"))
				SoundManager.Play("id5");
		
		if (_id == 1) 
		{
			_snail.Speech();
		}
		
		// The previous bubble is hidden at once. Update then sees the changed id and runs the
		// fade-out path, which ends by deactivating it.
		_bubbleObject[_activeBubbleId]._bubbleObject.SetActive(false);
		_oldActiveBubbleId = _activeBubbleId;
		_blendOutOldBubble = false;
		
		_activeBubbleId = _id;
		
		_bubbleShowTimer = _time;
		_bubbleObject[_id]._bubbleObject.SetActive(true);
		
		SetupBubble(_id);
		
		_updateBubble = true;
		
		_setBubble = true;
		_fadeIn = true;
		_fadeTimer = 0.0f;
	}
	
	void Update() 
	{
		if (!_updateBubble)
			return;
		
		// Compares with last frame's status, so the rescued message is tried once per transition,
		// and never when Snails reports the snail dead.
		if (GameController.GetStatus() != _oldStatus && GameController.GetStatus() == GameStatuses.Rescued && !Snails.SnailDead()) 
		{
			BubbleMessage _message = BubbleMessages.GetRandomMessageByType(GameController.GetStatus());
			
			UseBubble(_message);
		}
		
		if (GameController.GetRemainingGameTime() <= 5.0f) 
		{
			if (GameController.GetStatus() == GameStatuses.Game || GameController.GetStatus() == GameStatuses.Start) 
			{
				if (!_hurryUpBubbleShown) 
				{
					BubbleMessage _message = BubbleMessages.GetRandomMessageByType(GameStatuses.HurryUp);
			
					UseBubble(_message);
				
						// Set even if the bubble was refused or failed its roll, so the hurry-up
						// message is tried only once until Reset.
						_hurryUpBubbleShown = true;
				}
			}
		}
		
		// Grows by a tenth of Time.deltaTime and is matched after rounding, so entries with _time
		// 1 are eligible from about 5 to 15 seconds in.
		_timedBubblesTimer += Time.deltaTime * .1f;
		
		
		BubbleTimed _timedBubble = BubblesTimed.GetRandomMessageByTime(_timedBubblesTimer);
		
		if (_timedBubble != null) {
			if (_bubbleShowTimer <= 0.0f && _bubbleTimedWait <= 0.0f) {
				
				Debug.Log ("show BubbleTimed - " + _timedBubble._text);
				UseBubble(_timedBubble);
				
				// Blocks further timed bubbles until _time + 1 has counted down, which is 2 for
				// entries with _time 1.
				_bubbleTimedWait = _timedBubble._time + 1;
			}
		}
		
		if (_bubbleTimedWait >= 0.0f) {
			_bubbleTimedWait -= FPS.deltaTime * .1f;
		}
		
		SetupBubble(_activeBubbleId);
		
		
		_oldStatus = GameController.GetStatus();
		
		
		if (_oldActiveBubbleId != _activeBubbleId && !_blendOutOldBubble)
			_blendOutOldBubble = true;
		
		
		
		if(_blendOutOldBubble)
		{
			// Alpha falls by FPS.deltaTime from wherever _oldFadeTimer stands; at zero the old
			// bubble is deactivated and the flag is cleared.
			if(_oldFadeTimer > 0.0f)
			{
				_oldFadeTimer-= FPS.deltaTime;
				
				BlendBubble(_oldActiveBubbleId, _oldFadeTimer);
			}
			else
			{
				DeactivateBubble(_oldActiveBubbleId);
				
				_oldFadeTimer = 0.0f;
				_blendOutOldBubble = false;
			}
		}
	}
	
	/// <summary>
	/// Clears the timers, the hurry-up flag and the fade state, and hides both bubbles.
	/// </summary>
	public void Reset()
	{
		_timedBubblesTimer = 0.0f;
		
		
		_hurryUpBubbleShown = false;
		
		_bubbleShowTimer = 0.0f;
		_setBubble = false;
		
		_fadeIn = false;
		_fadeOut = false;
		
		_fadeTimer = 0.0f;		
		
		for (int i = 0; i < _numObjects; i++)
		{
			DeactivateBubble(i);
		}
	}
}
