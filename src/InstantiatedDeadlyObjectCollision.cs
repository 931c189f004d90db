/*
 * A per-copy helper for the falling deadly objects. It records the start position and life, flags
 * a fade-out on contact with anything whose name lacks "Deadly", and on Reset restores kinematic
 * state and full opacity.
 */
using UnityEngine;

public class InstantiatedDeadlyObjectCollision : MonoBehaviour {
	
	private const float _OBJECT_LIFE = 1.0f;
	private const float _FADING_SPEED = 0.07f;
	
	public GameObject _object;
	public tk2dSprite _sprite;
	public Vector3 _initPos;
	public float _life;
	public float _origLife;
	
	private bool _blendOut;
	
	private void Start() {
		_object = gameObject;
		_sprite = _object.GetComponent<tk2dSprite>();
		_initPos = gameObject.transform.position;
		_life = _OBJECT_LIFE;
	}
	
	public void SetAlpha(float _a) {
		// Alpha is clamped to 0..1, and the colour channels are kept.
		_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, Mathf.Clamp01(_a));
	}
	
	private void OnCollisionEnter(Collision _c) {
		if (!_c.collider.name.Contains("Deadly"))
			_blendOut = true;
	}
	
	private void ResetPosition() {
		_object.transform.position = _initPos;
	}
	
	private void Update() {
	}
	
	public void Reset() {
		_blendOut = false;
		_life = _OBJECT_LIFE;
		_object.rigidbody.isKinematic = true;
		SetAlpha(1.0f);
	}
}
