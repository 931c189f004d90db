/*
 * Makes a bottle that, when one of its colliders named with Head is hit, plays a gas leak effect
 * and a sound and then pushes itself along its negative local x axis. Explode starts a waiting
 * phase. FixedUpdate turns that into a force phase, whose length follows the gas leak particle
 * duration, and then marks the bottle as spent. Reset restores the starting pose, timers,
 * particles and sound so the bottle can fire again.
 */
using UnityEngine;

public class SiphonBottle : MonoBehaviour
{
	private GameObject _object;
	private Vector3 _initPos;
	private Quaternion _initRot;
	private Rigidbody _rigidbody;

	private GameObject _gasLeak;     // particles
	public float _explodeForce = 20; // the instant velocity added to the object
	public bool _dontUseForceFallOff = false; // some bottles explode wrong, with this we reach the same result that all other bottles hit the same ground

	private bool _explode;           // explode the bottle? this uses the gas leak partcicle time to explode the object with explodeForce
	private bool _exploded;          // the bottle has exploded already
	private bool _waitForExplosion;  // a flag to wait the interval before the explosion
	private float _waitBeforeExplosionTimer;  // used to distribute the force
	private float _explodeTimer;     // timer with the gasLeak duration

	// Use this for initialization
	void Start()
	{
		_object = gameObject;

		_initPos = gameObject.transform.position;
		_initRot = gameObject.transform.rotation;

		_rigidbody = gameObject.GetComponent<Rigidbody>();
		if(_rigidbody == null)
		{
			Debug.LogError("Error, rigidbody not found!");
			enabled = false;
			return;
		}

		_gasLeak = _object.transform.Find("GasLeak").gameObject;

		if(_gasLeak == null || _gasLeak.particleSystem == null)
		{
			Debug.LogError("Error, gasLeak component not found!");
			return;
		}

		// This 0.1 factor matches the one used by the FixedUpdate timers, so particle time and the
		// force timers advance at the same rate.
		_gasLeak.particleSystem.playbackSpeed = 0.1f;

		// set for all children
		foreach(Transform t in _gasLeak.transform)
		{
			if(t.particleSystem != null)
			{
				t.particleSystem.playbackSpeed = 0.1f;
			}
		}
	}

	public void Explode()
	{
		if(_waitForExplosion || _explode || _exploded) return;

		_waitForExplosion = true;

		_gasLeak.particleSystem.Play();

		SoundManager.PlayOnce("id3");
	}

	// when the bottle collides
	void OnCollisionEnter(Collision _c)
	{
		// Ignored in the force phase and once spent; Explode also ignores a hit while waiting.
		if(_explode || _exploded) return;

		foreach(ContactPoint cp in _c.contacts)    // for each contact point, we need to find out if the peak of the bottle collides
		{
			if(cp.thisCollider.name.Contains("Head")) // check if the contact point is at the head of the bottle. Then, we need to explode!
			{
				Explode();

				break;
			}
		}
	}

	void FixedUpdate()
	{
		// add a little delay before the explLode starts
		if(_waitForExplosion)
		{
			// Inside FixedUpdate, Time.deltaTime is the fixed step, and here it is scaled by 0.1.
			// The 0.3 threshold is therefore passed after about 3 seconds of game time.
			if(_waitBeforeExplosionTimer > 0.3f)
			{
				_waitBeforeExplosionTimer = 0;
				_explode = true;
				_waitForExplosion = false;
			}
			else
			{
				_waitBeforeExplosionTimer += Time.deltaTime * 0.1f;  // 10 times slower to allow the explode force to be smoother
			}
		}

		if(_explode)
		{
			// The force falls off linearly over the phase. With a duration of 5 and _explodeTimer
			// at 2.5, dec is 0.5 and the push is 20 × 0.5 = 10 along -right. The timer grows by a
			// tenth of the fixed step, so the phase lasts ten times the particle duration.
			float dec = Mathf.Clamp01(Mathf.Abs(1.0f - (_explodeTimer / _gasLeak.particleSystem.duration)));

			if(_dontUseForceFallOff)
			{
				dec = 1;
			}

			Vector3 dir = transform.right * -_explodeForce * dec;

			rigidbody.AddForce(dir);

			if(_explodeTimer >= _gasLeak.particleSystem.duration)
			{
				_explodeTimer = 0;
				_explode = false;
				_exploded = true;

				if(_dontUseForceFallOff)	// the idea is to reset all forces after the explosion because when we use same strength on all bottles they are not working on same ways, and we will not have the same velocities on all bottles
				{
					rigidbody.velocity = rigidbody.angularVelocity = Vector3.zero;
				}

				SoundManager.Stop("id3");
			}
			else
			{
				_explodeTimer += Time.fixedDeltaTime * 0.1f;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Stops the leak sound early if the level is rescued during the force phase.
		if(_explode && GameController.GetStatus() == GameStatuses.Rescued && SoundManager.IsPlaying("id3"))
		{
			SoundManager.Stop("id3");
		}
	}

	/// <summary>
	/// Clears every flag and timer, then stops the root and child particle systems and the sound
	/// that Start and Explode set up.
	/// </summary>
	void Reset()
	{
		_explode = false;
		_explodeTimer = 0;
		_exploded = false;

		_waitBeforeExplosionTimer = 0;
		_waitForExplosion = false;

		// reset pos and rot
		_object.transform.position = _initPos;
		_object.transform.rotation = _initRot;

		rigidbody.velocity = rigidbody.angularVelocity = Vector3.zero;

		_gasLeak.particleSystem.Stop();

		// for all children
		foreach(Transform t in _gasLeak.transform)
		{
			if(t.particleSystem != null)
			{
				t.particleSystem.Stop();
			}
		}

		SoundManager.Stop("id3");
	}
}
