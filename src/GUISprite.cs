/*
 * Draws a texture region from coordinates given on a fixed 2048x1536 reference layout, multiplying
 * positions and sizes by the ratio of the real screen to that layout, and tracks whether the mouse
 * pointer is over it. The constructors take either an explicit size or the texture's own pixel
 * size. They keep the reference values for Resize and store screen-space position and size. A
 * failed texture load returns early and leaves these at their defaults. Each Draw sets GUI.color,
 * runs the hover check, paints the _uv region and restores full alpha, and GUIStar builds on this
 * to show one of two halves of a texture.
 */
using UnityEngine;

public class GUISprite {
    public Vector2 _position; //pos
    public Vector2 _unscaledPosition;
    public Vector2 _size; //size
    public Vector2 _unscaledSize;
    public Vector2 _scale;
    public Rect _uv;
    public Texture _texture;
    public bool _clicked = false;
    public bool _hover = false;
    bool _canHover = false;
    /// <summary>
    /// When true, _position is the bottom-right corner of the drawn rectangle and the sprite
    /// extends up and left by its size; when false, _position is the top-left corner.
    /// </summary>
    private bool _centerPivot = true;
    public static float _GUI_WIDTH = 2048; //Default width to be rescalated
    public static float _GUI_HEIGHT = 1536; //Default height to be rescalated

    public GUISprite(Vector2 _position, Vector2 _size, string _texturePath, bool _canHover = true)
    {
        //Load texture
        _texture = Resources.Load(_texturePath) as Texture2D;

        if (_texture == null)
        {
            Debug.LogError("Error, texture " + _texturePath + " not found.");
            return;
        }

        //Store unscaled position
        _unscaledPosition = _position;
        _unscaledSize = _size;

        //scale pos to gui texture scale
        _scale = new Vector2(Screen.width / (_GUI_WIDTH), Screen.height / (_GUI_HEIGHT));

        //Rescalate position and size to fit the actual screen
        this._position = new Vector2(_position.x * (_scale.x), _position.y * (_scale.y));
        this._size = new Vector2(_size.x * (_scale.x), _size.y * (_scale.y) );

        // Default draw all the texture
        _uv = new Rect(0, 0, 1, 1);

        this._canHover = _canHover;
    }

    //Alternative constructor that perfoms the scaling using the width and height in pixels of the texture
    public GUISprite(Vector2 _position, string _texturePath, bool _canHover = true, bool _centerPivot = true, bool _centerVertical = false, bool _centerHorizontal = false)
    {
        //Load texture
        _texture = Resources.Load(_texturePath) as Texture2D;

        if (_texture == null)
        {
            Debug.LogError("Error, texture " + _texturePath + " not found.");
            return;
        }

        // Taking the texture's pixel size means the sprite appears at native size on a 2048x1536
        // screen.
        Vector2 _textureSize = new Vector2(_texture.width, _texture.height);

        // Centring offsets are applied in reference units before _unscaledPosition is stored, so
        // Resize keeps them.
        if (_centerHorizontal)
        {
            _position.x -= _textureSize.x / 2;
        }

        if (_centerVertical)
        {
            _position.y -= _textureSize.y / 2;
        }

        //Store unscaled position
        _unscaledPosition = _position;
        _unscaledSize = _textureSize;

        //scale pos to gui texture scale
        _scale = new Vector2(Screen.width / (_GUI_WIDTH), Screen.height / (_GUI_HEIGHT));

        //Rescalate position and size to fit the actual screen
        this._position = new Vector2(_position.x * (_scale.x), _position.y * (_scale.y));
        this._size = new Vector2(_textureSize.x * (_scale.x), _textureSize.y * (_scale.y));

        // Default draw all the texture
        _uv = new Rect(0, 0, 1, 1);

        this._canHover = _canHover;
        this._centerPivot = _centerPivot;
    }

    public GUISprite( Vector2 _position, Vector2 _size, Texture _texture, bool _canHover = true)
    {
        if (_texture == null)
        {
            Debug.LogError("Error, texture is invalid");
            return;
        }

        _unscaledPosition = _position;
        _unscaledSize = _size;
        
        this._texture = _texture;
        _scale = new Vector2(Screen.width / (_GUI_WIDTH), Screen.height / (_GUI_HEIGHT));

        this._position = new Vector2(_position.x * (_scale.x), _position.y * (_scale.y));
        this._size = new Vector2(_size.x * (_scale.x), _size.y * (_scale.y));

        // Default draw all the texture
        _uv = new Rect(0,0,1,1);

        this._canHover = _canHover;
    }

    public static void InitRatios()
    {
    }
    
    public void Resize()
    {
        // Rebuilds screen position and size from the stored reference values for the current
        // screen size.
        _scale = new Vector2(Screen.width / _GUI_WIDTH, Screen.height / _GUI_HEIGHT);

        _position = new Vector2(_unscaledPosition.x * _scale.x, _unscaledPosition.y * _scale.y);
        _size = new Vector2(_unscaledSize.x * _scale.x, _unscaledSize.y * _scale.y);
    }

    //Draw sprite
    public void Draw() {
        Draw(new Color(1, 1, 1, 1));
    }

    //Draw with Color alpha
    public void Draw(Color _c) {
        GUI.color = _c;
        // Hover is checked inside Draw, so it updates once per draw call and only for sprites that
        // are being drawn.
        Update();

        if (_centerPivot)
        {
            GUI.DrawTextureWithTexCoords(new Rect(_position.x - _size.x, _position.y - _size.y, _size.x, _size.y), _texture, _uv);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(new Rect(_position.x, _position.y, _size.x, _size.y), _texture, _uv);
        }

        _c.a = 1.0f;
        GUI.color = _c;
    }

    
    //Draw with position and alpha parameters
    public void Draw(Vector3 _position, float _alpha = 1.0f) {

       // The given position is in reference units and is scaled with the _scale stored at
       // construction or by the last Resize.
       this._position     = new Vector2(_position.x * (_scale.x), _position.y * (_scale.y));
        Draw(new Color(1,1,1, _alpha));
    }
    //Manage hovering
    void Update()
    {
        if (!_canHover) return;     

        _hover = Hover();

        // OnHover or OnHoverOut runs on every draw for as long as the state holds, not only when
        // it changes.
        if (Hover())
            OnHover();
        else
            OnHoverOut();
    }
    //function to detect mouse hovering over the sprite 
    bool Hover() {
        // Input.mousePosition counts y up from the bottom of the screen and GUI coordinates count
        // down from the top, so y is flipped.
        Vector2 _mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); //convert to guimouse pos

        // The tested rectangle is the drawn one, _position − _size to _position with _centerPivot and
        // _position to _position + _size without, and points on the edges count as inside.
        Vector2 _end = _centerPivot ? _position : _position + _size;
        if (_mousePos.x >= _end.x - _size.x && _mousePos.x <= _end.x && _mousePos.y >= _end.y - _size.y && _mousePos.y <= _end.y) { //inside sprite rect
            return true;
        }
        return false;
    }   
    /// <summary>
    /// Empty hooks for subclasses; GUISprite itself does nothing on hover.
    /// </summary>
    public virtual void OnHover() {
    }
    public virtual void OnHoverOut() {
    }

    public static float GetGUIWidth()
    {
        return _GUI_WIDTH;
    }

    public static float GetGUIHeight()
    {
        return _GUI_HEIGHT;
    }

    /// <summary>
    /// Gives the same factors the constructors compute, so other classes can place their elements
    /// on the same layout.
    /// </summary>
    public static Vector2 GetScale()
    {
        return new Vector2(Screen.width / GUISprite._GUI_WIDTH, Screen.height / GUISprite._GUI_HEIGHT);
    }

    public void SetPosition(Vector2 _position)
    {
        //Rescalate position and size to fit the actual screen
        this._position = new Vector2(_position.x * (_scale.x), _position.y * (_scale.y));
    }
}

/// <summary>
/// Shows one of two stacked halves of a texture by switching _uv between the upper and lower half.
/// </summary>
class GUIStar : GUISprite
{
    GUISprite _sprite;
    bool _flipped;

    public GUIStar(Vector2 _position, Vector2 _size, string _texturePath, bool _flipped = true)
        : base(_position, new Vector2(_size.x, _size.y / 2), _texturePath, true)
    {
        this._flipped = _flipped;
        // Texture coordinates start at the bottom, so y 0.5 with height 0.5 selects the upper half
        // as the starting state.
        _uv = new Rect(0, 0.5f, 1, 0.5f);
    }
    
    void Draw()
    {
        base.Draw();
    }

    public void ShowStar()
    {
        // _flipped decides which half counts as shown: the lower half when true and the upper half
        // when false, and HideStar picks the other one.
        _uv = new Rect(0, _flipped ? 0.0f : 0.5f, 1, 0.5f);
    }

    public void HideStar()
    {
        _uv = new Rect(0, _flipped ? 0.5f : 0.0f, 1, 0.5f);
    }
    
    public void SetPositionX(float _x)
    {
        // The x is written directly in screen pixels with no scaling, unlike SetPosition.
        _position.x = _x;
    }
    
    public float GetPositionX()
    {
        return _position.x;
    }
}
