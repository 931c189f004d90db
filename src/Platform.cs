/*
 * Moves a platform back and forth along x, y or both on each physics step by writing its rigidbody
 * position, and reverses it on collisions. FixedUpdate owns the motion. It stores the last
 * position, checks either a distance range around the start point or the screen edges, steps _pos
 * by _speed and then calls MovePosition. The collision callbacks only flip the _reverse flag.
 * OnCollisionExit uses the step from _oldPos to _pos to push objects that leave the platform's
 * underside. Start must run first, because it caches the start position and the moved object.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
	private Vector3 _initPos;            // initial position
	private GameObject _platformObject;  // platform object instance
	private tk2dSprite _platformSprite;  // platform sprite instance

	public bool _horizontal            = false;  // use the movement on the x axis?
	public bool _vertical              = true;   // use the movement on the y axis?
	public float _speed                = 1.0f;   // platform speed
	public float _distance             = 0;      // moving distance between _initPos and _distance. if it is 0 the moving is based on the borders of the level
	public bool _ignoreDynamicObjects  = false;  // if it is true the collision will not affect when some dynamic object collides in the platform
	public bool _ignoreSnail           = false;  // if it is true the collision will not affect when the snail collides in the platform
	public bool _rotateOnReverse       = false;  // rotate the sprite on the reverse? this must be true for some platforms because the draw is an invisible platform
	public float _fixToPlatformForce   = 8.0f;   // apply a force on the object when it leaves the platform and the collision is not ignored

	private Vector3 _pos;                // current pos
	private Vector3 _oldPos;             // the pos updated by the previous frame
	private bool _reverse              = false;  // reverse?

	private Vector3 _screenSpacePos;     // the screen pos of the platform. used to calculate the offset position inside the screen when _distance is 0
	private Vector3 _screenSpaceSize;    // the screen size of the platform. used to calculate the offset size inside the screen when _distance is 0

	// check if the collision is from the snail
	private bool IsSnail(Collision _c)
	{
		if(_c == null || _c.collider == null)
			return false;

		// Matches by collider name, so any collider whose name contains Snail counts, whatever
		// object it belongs to.
		return _c.collider.name.Contains("Snail");
	}

	// check if it is a dynamic object
	private bool IsDynamicObject(Collision _c)
	{
		return _c.collider.rigidbody != null;
	}

	// check if the collider is from a bomb
	private bool IsBomb(Collision _c)
	{
		return _c.gameObject.name.Contains("Bomb");
	}

	// inverse the reverse
	private void Reverse()
	{
		_reverse = !_reverse;
	}

	// when the platform collides
	void OnCollisionEnter(Collision _c)
	{
		if(IsBomb(_c)) return;   // no bombs

		bool snail = IsSnail(_c);

		if(snail && _ignoreSnail) return;

		if(_c.collider != null)
		{
			// A contact normal at least 0.9 upward always reverses, even for ignored dynamic
			// objects, because this test comes before the _ignoreDynamicObjects check.
			if(_c.contacts[0].normal.y >= 0.9f)
			{
				Reverse();
				return;
			}
		}

		// With _ignoreDynamicObjects set, a rigidbody other than the snail returns without
		// reversing; colliders without a rigidbody always reach the final Reverse.
		if(_c.collider.rigidbody != null)
		{
			if(_ignoreDynamicObjects && !snail)  // dynamic object collision - if _ignoreDynamicObjects is true we ignore the collision
			{
				return;
			}
		}

		Reverse();
	}

	// when the platform collision exits
	// fixing the comportament that add a little force when the dynamic object exits the platform
	void OnCollisionExit(Collision _c)
	{
		if(IsBomb(_c)) return;   // no bombs

		// stop if there is no rigidbody or its kinematic is on
		if(_c.collider.rigidbody == null || _c.collider.rigidbody.isKinematic)
			return;

		// only when the contact normal points down
		if(_c.contacts.Length > 0)
		{
			// For a unit normal, only a normal of (0,-1,0) gets past this test, meaning straight
			// down; any other direction returns. With no contacts the push still happens.
			if(_c.contacts[0].normal.x > 0 || (_c.contacts[0].normal.y > -1 || _c.contacts[0].normal.z > 0))
				return;
		}

		// Direction of the last physics step. Example: moving up at _speed 1 gives (0,1,0); with
		// mass 2 and _fixToPlatformForce 8 the velocity becomes (0,16,0). If the platform did not
		// move, Normalize leaves a zero vector and the object's velocity is set to zero.
		Vector3 dir = _pos - _oldPos;

		dir.Normalize();

		_c.collider.rigidbody.velocity = dir * _c.collider.rigidbody.mass * _fixToPlatformForce;	// apply a force on the object when it leaves the platform
	}

	// Use this for initialization
	void Start ()
	{
		_platformObject = gameObject;

		// bombs shouldn't pass in the platform
		_platformObject.layer = 12;

		_platformSprite = _platformObject.GetComponent<tk2dSprite>();

		_initPos = gameObject.transform.position;
		_pos = _initPos;

		// Computed once here; the screen-edge checks in FixedUpdate reuse this cached value on
		// every step.
		_screenSpaceSize = Camera.main.WorldToScreenPoint(new Vector3(renderer.bounds.size.x, renderer.bounds.size.y, -Camera.main.transform.position.z));

		// bombs shouldn't pass in the platform
		Physics.IgnoreLayerCollision(9, 12, true);
	}

	// FixedUpdate is called once per physics step
	void FixedUpdate ()
	{
		// Keeps the previous step's position so that OnCollisionExit can derive the movement
		// direction.
		_oldPos = _pos;

		_screenSpacePos = Camera.main.WorldToScreenPoint(new Vector3(_pos.x, _pos.y, -Camera.main.transform.position.z));

		// Distance mode bounces within _initPos ± _distance on each enabled axis. Example: start x
		// 100 with distance 50 reverses at x ≥ 150 and at x ≤ 50. Reverse toggles, so when both
		// axes are enabled each can flip the flag in the same step.
		if(_distance != 0)
		{
			if(_horizontal)
			{
				if(_pos.x >= _initPos.x + _distance)
				{
					Reverse();
				}

				if(_pos.x <= _initPos.x - _distance)
				{
					Reverse();
				}
			}

			if(_vertical)
			{
				if(_pos.y >= _initPos.y + _distance)
				{
					Reverse();
				}

				if(_pos.y <= _initPos.y - _distance)
				{
					Reverse();
				}
			}
		}
		else
		{
			// Screen mode: unlike the toggles above, these lines set _reverse directly. The
			// platform turns back at the right or top screen edge and goes forward again at the
			// low end.
			if(_horizontal)
			{
				if(_screenSpacePos.x >= Screen.width - (_screenSpaceSize.x / 2.0f))
				{
					_reverse = true;
				}

				if(_pos.x - 25 <= (_screenSpaceSize.x))
				{
					_reverse = false;
				}
			}

			if(_vertical)
			{
				if(_screenSpacePos.y >= Screen.height - (_screenSpaceSize.y / 2.0f))
				{
					_reverse = true;
				}

				if(_pos.y <= (_screenSpaceSize.y))
				{
					_reverse = false;
				}
			}
		}

		// _speed is added once per physics step, not per second. An axis that is switched off
		// stays pinned to its start coordinate.
		if(_horizontal)
		{
			_pos.x += _reverse ? -_speed : _speed;
		}
		else
		{
			_pos.x = _initPos.x;
		}

		if(_vertical)
		{
			_pos.y += _reverse ? -_speed : _speed;
		}
		else
		{
			_pos.y = _initPos.y;
		}

		// Mirrors the sprite with the direction: scale x is 1 while reversing and -1 while moving
		// forward.
		if(_rotateOnReverse)
		{
			_platformObject.transform.localScale = new Vector3(_reverse ? 1 : -1, 1, 1);
		}

		// Keeps the platform on the z = 0 plane, whatever z it started at.
		_pos.z = 0;

		_platformObject.rigidbody.MovePosition(_pos);
	}

	/// <summary>
	/// Puts the platform back at its start; _reverse keeps its value, so the platform resumes in
	/// its last direction.
	/// </summary>
	public void Reset()
	{
		_pos = _initPos;
		_platformObject.rigidbody.MovePosition(_initPos);
	}
}
