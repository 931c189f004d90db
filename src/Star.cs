/*
 * Makes a collectible star that bursts when something enters it. Start finds the StarExplosion
 * child and the sprite and gathers the Snail objects. Update then caches the first snail's Snail
 * component. On a qualifying trigger, Explode plays the effect and sound, counts the star with
 * GameController, shows the snail's bubble, hides the sprite and switches the child colliders.
 * Reset undoes the visual and collider changes so the star can be taken again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Star : MonoBehaviour
{
	private GameObject _starExplosion;
	private tk2dSprite _starSprite;           // to facilitate blends, the sprite are moved to the end of the camera

	private Vector3 _initPosExplosion;  // initial explosion smoke positions
	private bool _explode;              // explode bool
	private bool _exploded = false;     // don't explode twice

	private List<GameObject> _snails;   // static snail
	private Snail _firstSnail;          // first object on list

	// explode
	private void Explode()
	{
		_explode = true;  // star is exploding

		_starExplosion.particleSystem.Play();

		if(_firstSnail != null)
		{
			// show the bubble only if the snail is neither dying nor dead
			if(!_firstSnail.Die()              &&
			   !_firstSnail.Dead())
					_firstSnail.ShowBubble(GameStatuses.StarCollected);   // show the bubble with the star icon
		}

		GameController.AddStar();  // add a star to the achievement

		UseCollision(false);

		// Alpha 0 hides the star without disabling it; Reset sets the alpha back to 1.
		BlendSprite(_starSprite, 0);

		SoundManager.Play("id8");

		_starExplosion.transform.position = gameObject.transform.position;
	}

	// Use this for initialization
	void Start()
	{
		_starExplosion = gameObject.transform.Find("StarExplosion").gameObject;

		if(_starExplosion == null || _starExplosion.particleSystem == null)
		{
			Debug.LogError("Error, StarExplosion component not found!");
			enabled = false;
			return;
		}

		_starExplosion.particleSystem.playbackSpeed = 0.1f;  // emotion is slower

		_starSprite = gameObject.GetComponent<tk2dSprite>();

		if(_starSprite == null)
		{
			Debug.LogError("Error, tk2dSprite component not found!");
			enabled = false;
			return;
		}

		UseCollision(true);

		_snails = Scene.GetGameObjectArray("Snail");
	}

	// when something enters the star
	void OnTriggerEnter(Collider _c)
	{
		if(_explode || _exploded) return;      // explode or exploded? want to ignore collision with other objects

		if(GameController.GetStatus() == GameStatuses.Rescued) return;	// if the snail rescued him, don't explode

		if(!_c.name.Contains("DeadlyStone") && !_c.name.Contains("DeadlyBomb"))	// avoid some external bugs collision for the star, with this bomb and stones can pass in the star without explode her
			Explode();
	}

	void Update()
	{
		// Retries every frame until it is set. If no snail was found, it stays null and Explode
		// skips the bubble.
		if(_snails.Count > 0 && _firstSnail == null)
		{
			_firstSnail = _snails[0].GetComponent<Snail>();
		}
	}

	// set the sprite's alpha
	private void BlendSprite(tk2dSprite _s, float _a)
	{
		_s.color = new Color(_s.color.r, _s.color.g, _s.color.b, _a);
	}

	// enabled or disable boxcollider on the star
	private void UseCollision(bool _status)
	{
		foreach(Transform t in gameObject.transform)
		{
			if(t.collider != null)
			{
				// true makes the child colliders solid (not triggers) and false turns them into
				// triggers; the star's own collider is not touched.
				t.collider.isTrigger = !_status;
			}
		}
	}

	public void Reset()
	{
		if(_starExplosion != null)
		{
			_explode = false;
			_exploded = false;

			UseCollision(true);

			BlendSprite(_starSprite, 1);

			// Parks the explosion far off screen; Explode moves it back onto the star. The whole
			// reset is skipped when Start failed to find the explosion.
			_starExplosion.transform.position = new Vector3(-10000, -10000, 0);
		}
	}
}
