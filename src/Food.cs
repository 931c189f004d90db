/*
 * Pulls nearby snails toward a food object once it has been hit. The first collision starts the
 * grow effect on every FoodSmell found under a child whose name contains "Center". From then on,
 * each FixedUpdate checks every snail from the Snails list. A snail whose bounds overlap a smell's
 * bounds in x and y is pushed toward the food center, with a sound and a bubble the first time.
 * Reset clears the flags so the next collision starts over.
 */
using UnityEngine;
using System.Collections.Generic;

public class Food : MonoBehaviour 
{
    public float _foodForce = 2.0f;

    Snails _snails;
    private List<FoodSmell> _smell = new List<FoodSmell>();
    /// <summary>
    /// Radius within which snails are considered. It is taken from the smells' original x scale in
    /// InitSmell, or set to 800 as a fallback in EnticeSnail.
    /// </summary>
    private float _size;

    bool _soundPlayed;
    bool _bubbleShown;
    bool _smelling;

    void InitSmell()
    {
        foreach (Transform _t in gameObject.transform)
        {
            if (_t.name.Contains("Center"))
            {
                foreach (Transform _r in _t.transform)
                {
                    FoodSmell _s = _r.GetComponent<FoodSmell>();
                    if (_s != null)
                    {
                        _smell.Add(_s);
                        // Keeps the absolute x scale of the latest smell unless it is below 1, in
                        // which case the earlier value stays; e.g. scales -900 then 0.5 give 900.
                        float _old = _size;
                        _size = Mathf.Abs(_s._origScale.x);
                        if (_size < 1.0f)
                            _size = _old;
                    }
                }
            }
        }
        _snails = GameController.GetSnails();
    }

    /* Unity function. */
    void Start()
    {
        InitSmell();
    }

    /* Unity function. */
    void OnCollisionEnter(Collision _c)
    {
        // Only the first collision triggers the smells; later ones are ignored until Reset.
        if (_smelling)
            return;

        foreach (FoodSmell _f in _smell)
        {
            _f.Smell();
        }
        _smelling = true;
    }

    /* Entice snails to the food. */
    void EnticeSnail()
    {
        if (!_smelling)
            return;

        // A size below 1 means no usable smell scale was read, for example when _origScale was
        // still zero as InitSmell ran. In that case the snail list is fetched again and 800 is
        // used.
        if (_snails == null || _size < 1.0f)
        {
            _snails = GameController.GetSnails();
            _size = 800.0f; // default size
        }

        GameObject _gameObject = gameObject;
        foreach (GameObject _snail in _snails.GetSnails())
        {
            // Cheap distance filter on the 3D renderer centers before the per-smell bounds test.
            float _distance = Vector3.Distance(_snail.renderer.bounds.center, _gameObject.renderer.bounds.center);
            if (_distance > _size)
                continue;

            foreach(FoodSmell _smell_n in _smell)
            {
                if (_smell_n == null)
                    continue;

                if (_snail.renderer == null)
                    continue;

                
                Bounds _snailBounds = _snail.renderer.bounds;
                // Flattening both centers to z = 0 makes the overlap test ignore depth, so only
                // x-y overlap counts.
                _snailBounds.center = new Vector3(_snailBounds.center.x, _snailBounds.center.y, 0.0f);

                
                Bounds _smellBounds = _smell_n.renderer.bounds;
                _smellBounds.center = new Vector3(_smellBounds.center.x, _smellBounds.center.y, 0.0f);


                if (_snailBounds.Intersects(_smellBounds))
                {
                    Vector3 _foodCenter = _gameObject.renderer.bounds.center;
                    Vector3 _snailCenter = _snail.renderer.bounds.center;
                    float _snailDistance = Vector3.Distance(_foodCenter, _snailCenter);
                    // Half the length of the smell bounds' extents; e.g. extents (3, 4, 0) give
                    // 2.5. Inside this distance the snail is not pushed any further.
                    float _foodRadius = _smell_n.renderer.bounds.extents.magnitude / 2.0f;

                    if (_snailDistance > _foodRadius && _snail.rigidbody != null && GameController.GetStatus() != GameStatuses.Death)
                    {
                        if (!_soundPlayed)
                        {
                            // The flag belongs to the food, so the sound plays once for all snails
                            // until Reset.
                            _soundPlayed = true;
                            SoundManager.PlayOnce("id2"); // Play attraction sound
                        }

                        
                        Vector3 _force = _foodCenter - _snailCenter;
                        _force.Normalize();
                        _force *= _foodForce;

                        // Unit direction toward the food, times _foodForce, times the fixed step;
                        // e.g. 2 * 0.02 gives a push of 0.04 each step, applied once per
                        // overlapping smell.
                        _snail.rigidbody.AddForce(_force * Time.fixedDeltaTime);
                        if (!_bubbleShown)
                        {
                            Snail _s = _snail.GetComponent<Snail>();
                            if (_s && !_s.Die() && !_s.Dead()) _s.ShowBubble(GameStatuses.FoodFound);
                            // Set even when the snail is dying or dead, so each food shows at most
                            // one bubble until Reset.
                            _bubbleShown = true;
                        }
                    }
                }
            }
        }
    }

    /* Unity function. */
    void FixedUpdate()
    {
        EnticeSnail();
    }

    /* Reset default settings*/
    public void Reset()
    {
        // Clearing _smelling lets the next collision restart the smell effect.
        _bubbleShown = false;
        _soundPlayed = false;
        _smelling = false;

        foreach (FoodSmell _f in _smell)
        {
            _f.Reset();
        }
    }
}
