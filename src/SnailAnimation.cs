using UnityEngine;

public class SnailAnimation 
{
    public GameObject _object;

    tk2dAnimatedSprite _anim;
    bool _hasAnimComponent;
    bool _resetToFirstFrame;
    bool _isAlive;

    /* Constructor which take object and bool
     * @param _object - GameObject holding the animated sprite
     * @param _resetToFirstFrame - Reset animation to first frame or not
     */
    public SnailAnimation(GameObject _object, bool _resetToFirstFrame = true)
    {
        this._object = _object;
        _anim = _object.GetComponent<tk2dAnimatedSprite>();
        if(_anim != null)
        {
            _hasAnimComponent = true;
            _anim.color = new Color(1f, 1f, 1f, 0f); // hide spritesheet at startup
        }

        this._resetToFirstFrame = _resetToFirstFrame;
        
    }

    /* Return if animation is currently active
     * @return - True if active, otherwise false
     */
    public bool IsAlive()
    {
        return _isAlive;
    }

    /* Play animation once
     */
    public void Play()
    {
        if (!_hasAnimComponent) return;

        _anim.color = new Color(1f, 1f, 1f, 1f);
        _anim.Play();
        _isAlive = true;
        _anim.animationCompleteDelegate = Stop; //Callback
    }

    /* Callback for Play() function.
     * @param sprite - Animated sprite that finished
     * @param clipId - Current clip ID
     */
    public void Stop(tk2dAnimatedSprite sprite, int clipId)
    {
        if (_resetToFirstFrame) { _anim.StopAndResetFrame(); SetAlpha(0f); }
        else _anim.Stop();
        _isAlive = false;
    }

    /* Stop animation and hide it
     */
    public void Stop()
    {
        if (!_hasAnimComponent) return;
        _anim.Stop();
        SetAlpha(0f);
        _isAlive = false;
    }

    /* Set alpha of animation
     */
    public void SetAlpha(float _a)
    {
        if (!_hasAnimComponent) return;

        _anim.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp01(_a));
    }
}
