/*
 * Drives one snail's look and fate from its child objects and the global game status. Start finds
 * the eyelids, eye pivot, dead sprites, skull particles and named animation children by name. Each
 * Update then handles blinking, eye movement, the one-second death fade, falling off screen, and
 * the hiding, fearing and unhiding sequence keyed to GameController status. Collisions with fast
 * enough "Deadly" objects call KillSnail, which sets the Death status and starts the fade; Reset
 * returns the snail to its start state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Snail :MonoBehaviour 
{
    Bubble _bubble;

    List<tk2dAnimatedSprite> _blinkAnims = new List<tk2dAnimatedSprite>();

    GameObject _object;
    GameObject _eyePivot;

    Rigidbody _rigidbody;

    /// <summary>
    /// Spawn position restored by Reset.
    /// </summary>
    Vector3 _initPos;
    /// <summary>
    /// Local offset of the eye pivot; x spans -4 to 4, and y is derived from x in MoveEyes.
    /// </summary>
    Vector3 _eyePivotPos;

    tk2dSprite _deadInside;
    tk2dSprite _sprite;

    List<tk2dSprite> _eyes = new List<tk2dSprite>();

    SnailAnimation _deadAnim;
    SnailAnimation _hidingAnim;
    SnailAnimation _fearingAnim;
    SnailAnimation _unhidingAnim;
    SnailAnimation _talkingAnim;

    ParticleSystem _skull;

    /// <summary>
    /// Direction of the last outward roll, read by case 2 of MoveEyes to know which way to return.
    /// </summary>
    int _lastRollDir;

    /// <summary>
    /// Units of FPS.deltaTime between blinks: the first blink comes after 20, later ones after 30
    /// to 49.
    /// </summary>
    int _blinkFrequency = 20;
    /// <summary>
    /// Starts at 2 (return to center), so the first roll after the opening wait goes right.
    /// </summary>
    int _rollDir = 2;

    float _moveEyesWaitTimer = 4.0f;
    float _deathTimer;
    float _blinkTimer;
    float _waitForShowBubbleTimer;

    bool _showFearingAnimation;
    /// <summary>
    /// While true, blinking and eye movement pause; the hiding sequence sets it and the end of
    /// unhiding clears it.
    /// </summary>
    bool _isPlayingFearingSequence;
    bool _hasSkull;
    bool _hasEyeLidAnimation;
    bool _hasEyes;
    bool _isActiveHidingAnim;
    bool _waitForShowBubble;
    bool _showingHidingAnim;
    bool _showingUnhidingAnim;
    bool _oouSoundPlayed;

    /// <summary>
    /// _die is true during the one-second death fade and _dead afterwards; either one blocks
    /// further kills.
    /// </summary>
    bool _die;
    bool _dead;
    
    /* Unity function. */
    void Start()
    {
        if (gameObject == null)
            return;

        _object = gameObject;
        _rigidbody = _object.rigidbody;
        _initPos = _object.transform.position;
        _dead = false;

        _sprite = GetComponent<tk2dSprite>();

        foreach (Transform _t in _object.GetComponent<Transform>())
        {
            if (_t == null)
                continue;

            tk2dAnimatedSprite _anim = _t.GetComponent<tk2dAnimatedSprite>();
            // Eyelid children go only to the blink list; continue skips the name checks below.
            if (_anim != null && _anim.name.Contains("EyeLid"))
            {
                _blinkAnims.Add(_anim);
                _hasEyeLidAnimation = true;
                continue;
            }
            
            if (_t.name.Contains("EyePivot"))
            {
                _eyePivot = _t.gameObject;
                _hasEyes = true;

                // Every child of the pivot is taken as an eye sprite, and these fade with the body
                // on death.
                foreach (Transform _tt in _eyePivot.GetComponent<Transform>())
                {
                    _eyes.Add(_tt.gameObject.GetComponent<tk2dSprite>());
                }
            }
            else if (_t.name.Contains("DeadInside"))
            {
                _deadInside = _t.GetComponent<tk2dSprite>();
                // Stays hidden until a death that happens during a hiding animation.
                _deadInside.color = new Color(1f, 1f, 1f, 0.0f);
            }
            else if (_t.name.Contains("DeadOutside")) _deadAnim = new SnailAnimation(_t.gameObject, false);
            else if (_t.name.Contains("Hiding")) _hidingAnim = new SnailAnimation(_t.gameObject, false);
            else if (_t.name.Contains("Fearing")) _fearingAnim = new SnailAnimation(_t.gameObject, true);
            else if (_t.name.Contains("Unhiding")) _unhidingAnim = new SnailAnimation(_t.gameObject, false);
            else if (_t.name.Contains("Talking")) _talkingAnim = new SnailAnimation(_t.gameObject, true);

            // Checked on its own, outside the chain above, so a child matched there can still be
            // the skull; its playback is slowed to a tenth.
            if (_t.name.Contains("Skull") && _t.particleSystem != null)
            {
                _t.particleSystem.playbackSpeed = 0.1f;
                _skull = _t.particleSystem;

                _hasSkull = true;
            }
        }

        if (!_hasEyeLidAnimation) Debug.Log("Warning, snail " + _object.name + " does not have any EyeLid animation, is it okay?");
    
        _bubble = GetComponent<Bubble>();
    }
    
    /* Blink animation */
    void Blink()
    {
        if (!_hasEyeLidAnimation)
            return;

        foreach (tk2dAnimatedSprite _anim in _blinkAnims)
        {
            _anim.Play();
            // Each lid calls StopBlink on completion, and StopBlink resets all lids to their first
            // frame.
            _anim.animationCompleteDelegate = StopBlink;
        }
    }

    /* Callback for Blink() function. */
    void StopBlink(tk2dAnimatedSprite sprite, int clipId)
    {
        if (!_hasEyeLidAnimation)
            return;

        foreach (tk2dAnimatedSprite _anim in _blinkAnims)
        {
            _anim.StopAndResetFrame();
        }
    }

    /* Eye Movement. */
    void MoveEyes()
    {
        // Largest eye offsets: 4 on x and 2 on y.
        Vector2 _maxRotation = new Vector2(4f, 2f);
        
        // Hilarity sequence
        if (Scene.KillingStarted())
        {
            // Each end of a roll waits out _moveEyesWaitTimer, then blinks and switches, giving
            // the cycle 0 → 1 → 2 → 0. Starting at 2 with _lastRollDir 0 and x at 0, the first
            // wait of 4 leads into 1.
            switch (_rollDir) // 0 = left, 1 = right, 2 = back rnd
            {
                case 0:
                    _lastRollDir = _rollDir;
                    if (_eyePivotPos.x <= -_maxRotation.x)
                    {
                        if (_moveEyesWaitTimer > 0f)
                        {
                            _moveEyesWaitTimer -= FPS.deltaTime;
                        }
                        else
                        {
                            // Integer Random.Range excludes the upper bound, so the next wait is
                            // 20 to 70 in steps of 10.
                            _moveEyesWaitTimer = Random.Range(2, 8) * 10f;
                            _rollDir = 1;
                            Blink();
                        }
                    }
                    else _eyePivotPos.x -= Time.deltaTime;
                    break;

                case 1:
                    _lastRollDir = _rollDir;
                    if (_eyePivotPos.x >= _maxRotation.x)
                    {
                        if (_moveEyesWaitTimer > 0f)
                        {
                            _moveEyesWaitTimer -= FPS.deltaTime;
                        }
                        else
                        {
                            _moveEyesWaitTimer = Random.Range(2, 8) * 10f;
                            _rollDir = 2;
                            Blink();
                        }
                    }
                    else _eyePivotPos.x += Time.deltaTime;
                    break;

                case 2:

                    // Case 2 is entered from case 1, so _lastRollDir is normally 1; the value 0
                    // occurs only on the very first pass.
                    switch (_lastRollDir)
                    {
                        case 0:
                            if (_eyePivotPos.x >= 0.0f)
                            {
                                if (_moveEyesWaitTimer > 0f)
                                {
                                    _moveEyesWaitTimer -= FPS.deltaTime;
                                }
                                else
                                {
                                    _moveEyesWaitTimer = Random.Range(2, 8) * 10f;
                                    _rollDir = 1;
                                    Blink();
                                }
                            }
                            else _eyePivotPos.x += Time.deltaTime;
                            break;

                        case 1:
                            if (_eyePivotPos.x <= 0.0f)
                            {
                                if (_moveEyesWaitTimer > 0f)
                                {
                                    _moveEyesWaitTimer -= FPS.deltaTime;
                                }
                                else
                                {
                                    _moveEyesWaitTimer = Random.Range(2, 8) * 10f;
                                    _rollDir = 0;
                                    Blink();
                                }
                            }
                            else _eyePivotPos.x -= Time.deltaTime;
                            break;
                    }
                    break;
            }
        }
        else // Mouse movement
        {
            // Vector from the bottom center of the screen to the mouse. Once normalized, its x
            // times 4 sets the gaze: a mouse far right at low height gives about 4, and one
            // straight above center gives 0.
            Vector2 _ePos = new Vector2( (Input.mousePosition.x - Screen.width/2), Input.mousePosition.y );
            _ePos.Normalize();
            _eyePivotPos.x = _ePos.x * _maxRotation.x;
        }

        // Lifts the eyes as they turn: x at 0 gives y 0, while x at ±4 gives |sin(1)·2| ≈ 1.68.
        _eyePivotPos.y = Mathf.Abs(Mathf.Sin(_eyePivotPos.x /4f) * _maxRotation.y);

        _eyePivot.transform.localPosition = _eyePivotPos;
    }

    /* Unity function. */
    void OnCollisionEnter(Collision _c)
    {
        // Same guard as KillSnail: no kill after death, after killing has ended, or once rescued.
        if (_dead || GameController.KillingEnded() || GameController.GetStatus() == GameStatuses.Rescued || _die)
            return;

        // The hit counts as deadly if the hit object, or any contact's other collider, has
        // "Deadly" in its name.
        bool _isDeadly = _c.gameObject.name.Contains("Deadly");
        
        foreach (ContactPoint _co in _c.contacts)
        {
            if(_co.otherCollider.name.Contains("Deadly"))
            {
                _isDeadly = true;
                break;
            }
        }
        // Speed the hitting body must exceed to kill: 1 by default, 15 for a SiphonBottle, 0.1 for
        // "Napinacek" and 0.001 for a "Knife" collider. The knife check comes last, so it
        // overrides the others.
        float _impactMultiplier = 1f;
        if (_c.gameObject.GetComponent<SiphonBottle>() != null) _impactMultiplier = 15;
        if (_c.gameObject.name.Contains("Napinacek")) _impactMultiplier = 0.1f;
        // A non-deadly hit without a rigidbody falls through to the _isDeadly check below, which
        // is false, so _c.rigidbody is never read.
        if (_c.rigidbody == null)
        {
            if (_isDeadly) { KillSnail(); return; } // non rigidbody deadly object = don't apply force on snail; immediate death
        }
        
        if (_c.collider != null && _c.collider.name.Contains("Knife")) _impactMultiplier = 0.001f;
        
        if (_isDeadly)
        {
            // E.g. a knife moving at 0.01 kills, while a siphon bottle moving at 10 does not.
            if (_c.rigidbody.velocity.magnitude > _impactMultiplier)
            {
                KillSnail();
            }  
        }
    }

    /* Play random death sound
     */
    void PlayRandDeathSound()
    {
        string[] _sounds = new string[] { "id6a", "id6b", "id6c" };
        // Integer Random.Range excludes its max, so the index is 0 to 2.
        string _snd = _sounds[Random.Range(0, _sounds.Length)];
        SoundManager.Play(_snd);
    }

    /* Snail will talk when hiding animation ends
     */
    public void Speech()
    {
        // Talking waits until no hiding, fearing or unhiding animation is running.
        bool _activeHidingAnim = _hidingAnim.IsAlive() || _fearingAnim.IsAlive() || _unhidingAnim.IsAlive();
        if (!_activeHidingAnim && !_die && !_dead)
            _talkingAnim.Play();
    }
    /* Killing effect when snail collide with deadly objects.
     */
    public void KillSnail()
    {
        // Repeat calls return here once _die is set.
        if (_dead || GameController.KillingEnded() || GameController.GetStatus() == GameStatuses.Rescued || _die)
            return;

        // The global Death status also stops Food from pulling snails.
        GameController.SetStatus(GameStatuses.Death);
        _die = true;
        
        PlayRandDeathSound();
        Snails.SnailDead(true);
        ShowBubble(GameStatuses.Death);

        if (_hasSkull)
        {
            _skull.gameObject.SetActive(true);
            _skull.Play();
        }

        // Must be read before the Stop calls below, which clear IsAlive; it picks the death fade
        // branch in Update.
        _isActiveHidingAnim = _hidingAnim.IsAlive() || _fearingAnim.IsAlive() || _unhidingAnim.IsAlive();
        _deadAnim.Play();

        _hidingAnim.Stop();
        _fearingAnim.Stop();
        _unhidingAnim.Stop();
        _talkingAnim.Stop();
    }

    /* Unity function. */
    void Update()
    {
        // Play OOU sound when killing game mode starts
        if (GameController.GetStatus() == GameStatuses.KillingStart && !SoundManager.IsPlaying("id12") && !_oouSoundPlayed && !_dead)
        {
            // _oouSoundPlayed limits this sound to once per life; Reset clears it.
            SoundManager.Play("id12");
            _oouSoundPlayed = true;
        }
        
        // Blinking and eye movement stop once the snail is dead and during the fearing sequence.
        if (!_dead && !_isPlayingFearingSequence)
        {
            if (_hasEyeLidAnimation)
            {
                // _blinkTimer accumulates FPS.deltaTime; the next interval is an integer from 30
                // to 49.
                if (_blinkTimer >= _blinkFrequency)
                {
                    Blink();
                    _blinkFrequency = Random.Range(30, 50);
                    _blinkTimer = 0;
                }
                else { _blinkTimer += FPS.deltaTime; }
            }

            if (_hasEyes)
            {
                MoveEyes();
            }
        }

        if (_die)
        {
            // After one unit of FPS.deltaTime the fade ends and the snail switches from dying to
            // dead.
            if (_deathTimer >= 1.0f)
            {
                _die = false;
                _dead = true;
            }
            else { _deathTimer += FPS.deltaTime; }

            float _deadInsideAlpha = Mathf.Clamp01(1.0f - _deathTimer);
            // The body fades out as the dead-outside animation fades in. t = 0 gives 1 and 0.6, t
            // = 0.5 gives 0.5 and 1 (1.1 clamped), and t = 1 gives 0 and 1.
            float _deadOutsideAlpha = Mathf.Clamp01(1.6f - _deadInsideAlpha);
            
            // If the snail was hidden when killed, the dead-inside sprite shows at once, and the
            // body, eyes and outside animation are hidden.
            if (_isActiveHidingAnim)
            {
                _deadInside.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                _sprite.color = new Color(1, 1, 1, 0);
                foreach (tk2dSprite _eye in _eyes)
                {
                    _eye.color = new Color(1, 1, 1, 0);
                }
                _deadAnim.SetAlpha(0.0f);
            }
            else
            {
                _deadAnim.SetAlpha(_deadOutsideAlpha);
                _sprite.color = new Color(1, 1, 1, _deadInsideAlpha);
                foreach (tk2dSprite _eye in _eyes)
                {
                    _eye.color = new Color(1, 1, 1, _deadInsideAlpha);
                }
            }
        }
        else if (!GameController.IsObjectAtScreen(_object) && GameController.GetStatus() != GameStatuses.Rescued)
        {
            // The sound plays only on the first frame off screen; the status and level reset are
            // requested every frame while the snail stays off.
            if (GameController.GetStatus() != GameStatuses.OutOfScreen)
            {
                Debug.Log("Snail fallen off screen!");
                PlayRandDeathSound();
            }
            GameController.SetStatus(GameStatuses.OutOfScreen);
            Scene.ResetWithFadeInOut(); // restrart level
        }

        // calm skull particle rotation
        if(_hasSkull)
            _skull.transform.rotation = Quaternion.identity;

        // During the first round the wait is re-armed every frame.
        if (GameController.IsFirstRound()) { _waitForShowBubble = true; }

        if (_waitForShowBubble)
        {
            if (_waitForShowBubbleTimer < 0.5f)
            {
                // Adds 0.1 of FPS.deltaTime per frame, so reaching 0.5 takes 5 units before the
                // first-round flag is cleared.
                _waitForShowBubbleTimer += FPS.deltaTime * 0.1f;
            }
            else
            {
                GameController.IsFirstRound(false);
                _waitForShowBubble = false;
                _waitForShowBubbleTimer = 0.0f;
            }
        }
        // True for any status other than None.
        bool _bubbleIsShowed = !(GameController.GetStatus() == GameStatuses.None);
        // On killing start the hiding animation plays once; _showingHidingAnim blocks replays.
        if ((GameController.GetStatus() == GameStatuses.KillingStart) && (_bubbleIsShowed && (!_showingHidingAnim)))
        {
            if (!_dead || !_die)
            {
                // Only a snail that is not yet dead hides; one that is still dying does.
                if (!_dead)
                {
                    _talkingAnim.Stop();
                    _hidingAnim.Play();
                    // Pauses blinking and eye movement until unhiding ends.
                    _isPlayingFearingSequence = true; 
                    _showFearingAnimation = true;
                    _showingHidingAnim = true;
                }
            }
        }

        // Death while hiding stops the fearing animation and clears the hiding flag.
        if (_showingHidingAnim && _dead)
        {
            _fearingAnim.Stop();
            _showingHidingAnim = false;
        }
        // Fearing follows only after hiding has finished, and only once per hiding.
        if (!_hidingAnim.IsAlive() && _showFearingAnimation)
        {
            if (GameController.GetStatus() == GameStatuses.KillingStart || GameController.GetStatus() == GameStatuses.Rescued)
            {
                _fearingAnim.Play();
                _showFearingAnimation = false;
            }
        }

        // Unhiding plays once, until Reset clears _showingUnhidingAnim.
        if (GameController.GetStatus() == GameStatuses.FirstObject || GameController.GetStatus() == GameStatuses.Rescued)
        {
            if (_bubbleIsShowed && (!_showingUnhidingAnim) && !_die && !_dead)
            {
                _fearingAnim.Stop();
                _unhidingAnim.Play();
                _showingUnhidingAnim = true;
            }
        }

        // Blinking and eye movement resume after unhiding ends.
        if (_showingUnhidingAnim && !_unhidingAnim.IsAlive())
        {
            _isPlayingFearingSequence = false;
        }


    }

    /* Return information is snail dead.
     * @return - true = dead, false = alive
     */
    public bool Dead()
    {
        return _dead;
    }

    /* Return information if snail is died.
     * @return - true = died, false = not died
     */
    public bool Die()
    {
        // True only during the one-second fade; it turns false when _dead turns true, so callers
        // check both.
        return _die;
    }

    /* Show bubble according to the gets status.
     * @param _status - status of level ( type of bubble is picked accordingly )
     * @return - Type of chosen bubble
     */
    public BubbleTypes ShowBubble(GameStatuses _status)
    {
        // Picks a random message for the status; its type is returned to the caller.
        BubbleMessage _bubbleMessage = BubbleMessages.GetRandomMessageByType(_status);
        Debug.Log("ShowBubble - " + _bubbleMessage._text);

        _bubble.UseBubble(_bubbleMessage);

        return _bubbleMessage._type;
    }

    /* Reset default settings for snail object.
     */
    public void Reset()
    {
        // Reset before Start has run does nothing.
        if (_object == null) return;

        // Stops motion so the snail does not carry speed into the new round.
        if (_rigidbody != null) { _rigidbody.angularVelocity = _rigidbody.velocity = Vector3.zero; }
        _bubble.Reset();
        _object.transform.position = _initPos;
        _object.transform.rotation = Quaternion.identity;
        _oouSoundPlayed = false;
        _dead = false;
        _die = false;
        _deathTimer = 0;
        _sprite.color = new Color(1, 1, 1, 1);
        // The dead-inside sprite is hidden again, while the body and eyes are made opaque.
        _deadInside.color = new Color(1, 1, 1, 0);
        _deadAnim.Stop();
        _hidingAnim.Stop();
        _fearingAnim.Stop();
        _unhidingAnim.Stop();
        _talkingAnim.Stop();
        _showingHidingAnim = false;
        _showingUnhidingAnim = false;

        foreach (tk2dSprite _s in _eyes) { _s.color = new Color(1, 1, 1, 1); }
        
        // The skull object is deactivated; Stop(true) also stops its child particle systems.
        if (_hasSkull)
        {
            _skull.gameObject.SetActive(false);
            _skull.Stop(true);
        }

        // Lets blinking and eye movement run again.
        _isPlayingFearingSequence = false;
    }
}
