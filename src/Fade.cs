using UnityEngine;

// Full-screen dark sprite faded in and out over the menus.
public class Fade {
	
	private GUISprite _sprite;
	private float _speed;
	private float _alpha = 0.0f;
	
	// alpha goes up (darker) or down (clearer)
	private bool _darken = false;
	
	// darken first, then clear
	private bool _inOut = false;
	
	public Fade(GUISprite _sprite, float _speed) {
		this._sprite = _sprite;
		this._speed = _speed;
	}
	
	// darken from clear
	public void FadeIn() {
		_alpha = 0.0f;
		_darken = true;
		_inOut = false;
	}
	
	// clear from dark
	public void FadeOut() {
		_alpha = 1.0f;
		_darken = false;
		_inOut = false;
	}
	
	public void FadeInOut() {
		_darken = true;
		_inOut = true;
	}
	
	// called once at the end of each OnGUI
	public void Draw() {
		_alpha = Mathf.Clamp01(_alpha + (_darken ? _speed : -_speed) * FPS.deltaTime);
		
		if (_inOut && _alpha >= 1.0f) {
			_darken = false;
			_inOut = false;
		}
		
		if (_alpha > 0.0f)
			DrawWithBlend(_alpha);
	}
	
	public void DrawWithBlend(float _a) {
		_sprite.Draw(new Color(1.0f, 1.0f, 1.0f, _a));
	}
}
