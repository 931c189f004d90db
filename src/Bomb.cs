/*
 * Runs a bomb that, once hit hard enough, waits, then throws a ring of child fragment bodies
 * outward, plays a slowed particle explosion and fades its own sprite away. OnCollisionEnter calls
 * Explode, which only arms the bomb. Update then drives UpdateExplosion through three flag states
 * in order: _prepareForExplosion, then _explode, then _exploded. Fragments are created once in
 * Start and reused; they stay parked and kinematic near the bomb until AddExplosion frees them.
 * Reset returns the bomb to its starting pose, while Activate re-arms it where it stands.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : MonoBehaviour {

	/// <summary>
	/// Read only by CreateFragments in Start, so changing it later has no effect.
	/// </summary>
	public int _numFragments = 10;

	public float _explosionRadius = 300.0f;
	public float _explosionForce = 1.0f;

	/// <summary>
	/// Speed the other colliding rigidbody must reach to set the bomb off; the bomb's own speed is
	/// not checked unless _useSelfRigidBodyToActivate is set.
	/// </summary>
	public float _forceToExplode = 0.5f;

	/// <summary>
	/// When _useForceVector is set, every fragment gets this same push, scaled by 1000 and
	/// _explosionForce, instead of a radial burst.
	/// </summary>
	public Vector3 _forceVector = new Vector3(1.0f, 1.0f, 0.0f);
	public bool _useForceVector = false;

	public bool _useSelfRigidBodyToActivate = false;

	private GameObject _bombObject;
	private tk2dSprite _bombSprite;
	private Rigidbody _bombRigidbody;
	private Collider _bombCollider;

	private Vector3 _initPos;
	private Quaternion _initRot;

	private List<GameObject> _fragments = new List<GameObject>(10);

	private GameObject _explosion;
	private tk2dAnimatedSprite _explosionAnim;
	private Object _explosionPrefab;

	/// <summary>
	/// Compared with _waitForExplosion, which grows by a tenth of Time.deltaTime, so 0.55 means
	/// about 5.5 seconds between arming and bursting.
	/// </summary>
	private float _timeBeforeExplosion = 0.55f;

	private float _explodeTimer = 0.0f;

	private bool _explode = false;
	private bool _exploded = false;

	/// <summary>
	/// Each bomb's own: its Start increments it and uses the result as the bomb's layer, so every
	/// bomb gets layer 8, clear of the fragments' layer 9 and the ignored layers 10 and 11.
	/// </summary>
	private int _bombID = 7;
	private static int _explID = 0;

	private bool _prepareForExplosion = false;

	private float _waitForExplosion = 0.0f;

	void CreateFragments()
	{
		for (int i=0; i<_numFragments; i++)
		{
			// Fragments carry only a sphere collider here; AddExplosion adds the Rigidbody on the
			// first burst.
			GameObject fragment = new GameObject();
			fragment.name = "Deadly Bomb Fragment " + i;
			SphereCollider sphereCollider = fragment.AddComponent<SphereCollider>();

			fragment.transform.parent = _bombObject.transform;

			ResetFragmentPosition(fragment);

			sphereCollider.radius = 2.0f;
			fragment.layer = 9;

			_fragments.Add(fragment);
		}
	}

	void ResetFragmentPosition(GameObject _fragment)
	{
		// A random unit vector scaled to 20 with z cleared, so the fragment lands within 20 units
		// of the bomb in the XY plane at a random angle.
		Vector3 randomPos = Random.onUnitSphere * 20.0f;

		randomPos.z = 0.0f;

		_fragment.transform.position = _bombObject.transform.position + randomPos;

		if (_fragment.rigidbody != null)
		{
			// Kinematic so the fragment rides with its parent bomb instead of falling, until
			// AddExplosion releases it.
			_fragment.rigidbody.isKinematic = true;
		}
	}

	public void Explode()
	{
		// Repeated hits during the countdown or the burst are ignored, so the delay is never
		// restarted.
		if (_explode || _prepareForExplosion)
			return;

		_explosionAnim.Play();

		DestroyExplosion();
		LoadExplosion();

		_explosion.transform.position = _bombObject.transform.position;

		_prepareForExplosion = true;
	}

	void LoadExplosion()
	{
		if (_explosionPrefab == null)
			return;

		_explosion = Instantiate(_explosionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		_explosion.name = "Explosion " + _explID++;

		_explosion.transform.parent = _bombObject.transform;
		// The root particle system and every direct child that has one play at a tenth of normal
		// speed.
		_explosion.particleSystem.playbackSpeed = 0.1f;

		foreach (Transform childPS in _explosion.transform)
		{
			if (childPS.particleSystem != null)
				childPS.particleSystem.playbackSpeed = 0.1f;

		}
	}

	void DestroyExplosion()
	{
		if (_explosion == null)
			return;

		_explosion.particleSystem.Stop();

		DestroyImmediate(_explosion);
	}

	void AddExplosion()
	{
		foreach (GameObject _fragmentObj in _fragments)
		{
			if (_fragmentObj == null)
				continue;

			if (_fragmentObj.GetComponent<Rigidbody>() == null)
			{
				_fragmentObj.AddComponent<Rigidbody>();
			}

			ResetFragmentPosition(_fragmentObj);
			// Each burst starts from a fresh ring with zero velocity. Freezing rotation and Z
			// keeps the fragments in the 2D plane, and continuous detection keeps fast fragments
			// from passing through thin colliders.
			_fragmentObj.rigidbody.isKinematic = false;
			_fragmentObj.rigidbody.mass = 1.0f;
			_fragmentObj.rigidbody.velocity = Vector3.zero;
			_fragmentObj.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			_fragmentObj.rigidbody.angularDrag = 0.3f;

			_fragmentObj.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;

			if (_useForceVector)
			{
				_fragmentObj.rigidbody.AddForce(_forceVector * 1000.0f * _explosionForce);
			}
			else
			{
				// Radial push of 7000 times _explosionForce from the bomb's centre, weaker for
				// fragments farther out within _explosionRadius.
				_fragmentObj.rigidbody.AddExplosionForce(7000.0f * _explosionForce, _bombObject.transform.position, _explosionRadius);
			}
		}
	}

	void UpdateExplosion()
	{
		// Final state: once the explosion's particles stop playing, the explosion object is
		// destroyed.
		if (_exploded)
		{
			if (_explosion != null && !_explosion.particleSystem.isPlaying)
			{
				DestroyExplosion();
			}
			return;
		}

		if (_prepareForExplosion)
		{
			if (_waitForExplosion >= _timeBeforeExplosion)
			{
				AddExplosion();

				_explosion.particleSystem.Play();

				SoundManager.Play("id10");

				_explode = true;

				_waitForExplosion = 0.0f;
				_prepareForExplosion = false;
			}
			else
			{
				_waitForExplosion += Time.deltaTime * .1f;
			}
		}
		else
		if (_explode)
		{
			// _explodeTimer counts real seconds. After one second the fragments are hidden, and
			// the bomb stops colliding and moving.
			if (_explodeTimer >= 1.0f)
			{
				foreach (GameObject _fragment in _fragments)
				{
					if (_fragment == null)
						continue;

					_fragment.SetActive(false);
				}

				if (_bombCollider != null)
					_bombCollider.enabled = false;

				if (_bombRigidbody != null)
					_bombRigidbody.isKinematic = true;

				_exploded = true;
				_explode = false;
			}
			else
			{
				_explodeTimer += Time.deltaTime;
			}

			// Alpha follows 1 minus the timer, so 0.25 s into the burst the sprite is at 0.75
			// opacity.
			SetBombBlend(1.0f - _explodeTimer);
		}
	}

	void Start()
	{
		_bombID++;

		_bombObject = this.gameObject;
		_bombObject.layer = _bombID;

		_bombSprite = this.gameObject.GetComponent<tk2dSprite>();
		_bombRigidbody = this.gameObject.rigidbody;
		_bombCollider = this.gameObject.collider;

		if (_bombObject == null)
		{
			Debug.LogError("Error, bomb game object not found!");
			return;
		}

		_initPos = transform.position;
		_initRot = transform.rotation;

		// Loaded from a Resources folder; if it is missing, Start stops here and no fragments are
		// created.
		_explosionPrefab = Resources.Load("bomb/Explosion");

		if (_explosionPrefab == null)
		{
			Debug.LogError("Cannot find explosion prefab!");
			return;
		}

		LoadExplosion();
		CreateFragments();

		_explosionAnim = this.gameObject.GetComponent<tk2dAnimatedSprite>();

		// The bomb's layer ignores fragments and layers 10 and 11, and fragments also ignore 10
		// and 11.
		Physics.IgnoreLayerCollision(_bombID, 9, true);	// no collision with fragments
		Physics.IgnoreLayerCollision(_bombID, 10, true);
		Physics.IgnoreLayerCollision(_bombID, 11, true);

		Physics.IgnoreLayerCollision(9, 10, true);
		Physics.IgnoreLayerCollision(9, 11, true);
	}

	void OnCollisionEnter(Collision _c)
	{
		if (_useSelfRigidBodyToActivate)
		{
			Explode();
		}
		else
		{
			if (_c.rigidbody == null)
				return;

			if (_c.rigidbody.velocity.magnitude >= _forceToExplode)
			{
				Explode();
			}
		}
	}

	void Update()
	{
		UpdateExplosion();
	}

	public void Reset()
	{
		_prepareForExplosion = false;
		_waitForExplosion = 0.0f;

		_explode = false;
		_exploded = false;
		_explodeTimer = 0.0f;

		DestroyExplosion();

		foreach (GameObject _fragment in _fragments)
		{
			ResetFragmentPosition(_fragment);
			_fragment.SetActive(true);
		}

		_bombObject.transform.position = _initPos;
		_bombObject.transform.rotation = _initRot;

		if (_bombRigidbody != null)
			_bombRigidbody.isKinematic = _bombObject.name.Contains("Draggable");

		if(_bombCollider!=null)
			_bombCollider.enabled = true;

		_explosionAnim.StopAndResetFrame();
		SetBombBlend(1.0f);

	}

	/// <summary>
	/// Unlike Reset, leaves position and rotation as they are and always makes the body dynamic.
	/// </summary>
	public void Activate()
	{
		if (_bombRigidbody != null)
			_bombRigidbody.isKinematic = false;

		if (_bombCollider != null)
			_bombCollider.enabled = true;

		_explosionAnim.StopAndResetFrame();
		SetBombBlend(1.0f);

		DestroyExplosion();

		foreach (GameObject _fragment in _fragments)
		{
			ResetFragmentPosition(_fragment);
			_fragment.SetActive(true);
		}

		_prepareForExplosion = false;
		_waitForExplosion = 0.0f;

		_explode = false;
		_exploded = false;
		_explodeTimer = 0.0f;
	}

	void SetBombBlend(float blend)
	{
		_bombSprite.color = new Color(_bombSprite.color.r, _bombSprite.color.g, _bombSprite.color.b, Mathf.Clamp01(blend));
	}

}
