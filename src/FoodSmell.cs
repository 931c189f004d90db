/*
 * Animates one smell sprite. It starts with zero x scale and, after Smell is called, widens by
 * _speed per fixed step until it reaches its original x scale, sliding its position by half of
 * each step. Food calls Smell on collision and Reset to collapse it again.
 */
using UnityEngine;

public class FoodSmell : MonoBehaviour
{
    public float _speed = 1.0f;
    /// <summary>
    /// With -1 the scale runs down toward a negative original x scale; any other value runs it up
    /// toward a positive one.
    /// </summary>
    public int _direction = -1;

    float _time;
    bool _growUp;
    float _scale;
    public Vector3 _origScale;
    public Vector3 _origPosition;
    private Vector3 _position;

    /* Unity function. */
    void Start()
    {
        _origScale = transform.localScale;
        _origPosition = _position = transform.localPosition;
        // The original scale is kept as the growth target and for Reset; the sprite starts
        // collapsed on x.
        transform.localScale = new Vector3(0.0f, _origScale.y, _origScale.z);
    }

    /* Smell effect. */
    public void Smell()
    {
        if (_growUp)
            return;

        _growUp = true;
    }

    /* Unity function. */
    void FixedUpdate()
    {
        if (_growUp)
        {
            if (_direction == -1)
            {
                // Stops as soon as _scale reaches or passes the target; e.g. speed 1 and target -3
                // take three steps.
                if (_scale <= _origScale.x)
                {
                    _growUp = false;
                }
                else
                {
                    _scale -= _speed;
                    // Shifts by half of each scale step, so with a centered pivot one edge stays
                    // put while the other extends.
                    _position.x -= _speed * 0.5f;
                    transform.localPosition = _position;
                }
            }
            else
            {
                if (_scale >= _origScale.x)
                {
                    _growUp = false;
                }
                else
                {
                    _scale += _speed;
                    _position.x += _speed * 0.5f;
                    transform.localPosition = _position;
                }
            }
            transform.localScale = new Vector3(_scale, _origScale.y, _origScale.z);
        }
        // Runs every step, even when idle, so the parent holding the smells keeps no rotation
        // while the food body turns.
        transform.parent.rotation = Quaternion.identity;
    }

    /* Reset default settings*/
    public void Reset()
    {
        _time = 0.0f;
        _growUp = false;
        _scale = 0.0f;
        transform.localPosition = _position = _origPosition;
        transform.localScale = new Vector3(0.0f, _origScale.y, _origScale.z);
    }
}
