/*
 * Draws an integer by cutting each decimal digit from a strip texture of ten equal cells, 0 to 9
 * from left to right, and painting the cells side by side. The _size.x passed in is the width of
 * the whole strip on the reference layout, so each digit is a tenth of it. The number is centred
 * horizontally on the given x and sits with its bottom edge at the given y. SetNumber rebuilds the
 * per-digit UV rectangles and recentres, and Draw only paints them with a temporary alpha.
 */
using UnityEngine;

public class GUINumber {
    public const int _NUM_DIGITS = 10;

    Texture2D _texture;
    string _stringNumber;
    Rect[] _uv;
    int _length;
    float _digitSize;
    Vector2 _position;
    Vector2 _unscaledPosition;
    Vector2 _size;
    Vector2 _unscaledSize;
    Vector2 _scale;

    public GUINumber(int _number, Vector2 _position, Vector2 _size, string _texturePath)
    {
        // Load texture
        _texture = Resources.Load(_texturePath) as Texture2D;

        if ( _texture == null )
        {
            Debug.LogError("Error, texture " + _texturePath + " not found.");
            return;
        }

        // Calculating UVs
        _stringNumber = _number.ToString();
        _length = _stringNumber.Length;
        
        _uv = new Rect[_length];

        // A strip 500 units wide gives digits 50 units wide.
        _digitSize = _size.x / _NUM_DIGITS;

        for (int i = 0; i < _length; ++i)
        {
            float _digit;
            // A character that does not parse leaves _digit at 0 and so picks the first cell.
            float.TryParse(_stringNumber[i].ToString(), out _digit);
            // Digit 7 maps to the cell starting at u = 0.7, 0.1 wide and covering the full height.
            _uv[i] = new Rect( _digit / _NUM_DIGITS, 0, 1.0f / _NUM_DIGITS, 1 );
        }

        // Scaling according to screen size
        _scale = new Vector2(Screen.width / GUISprite.GetGUIWidth(), Screen.height / GUISprite.GetGUIHeight());
        
        _unscaledPosition = _position;
        _unscaledSize = _size;

        // This one-digit shift cancels the one-digit step back that Draw applies. With x = 1024,
        // digit width 50, scale 1 and three digits, the position is 1074 − 75 = 999 and Draw
        // starts at 949, so the 150-wide number is centred on 1024.
        _unscaledPosition.x += _digitSize;

        this._size = new Vector2(_digitSize * _scale.x, _size.y * _scale.y);
        
        this._position = new Vector2(_unscaledPosition.x * _scale.x - this._size.x * _length / 2, _unscaledPosition.y * _scale.y);
    }

    public void Resize()
    {
        _digitSize = _unscaledSize.x / _NUM_DIGITS;

        _scale = new Vector2(Screen.width / GUISprite.GetGUIWidth(), Screen.height / GUISprite.GetGUIHeight());
        _size = new Vector2(_digitSize * _scale.x, _unscaledSize.y * _scale.y);


        _position = new Vector2(_unscaledPosition.x * _scale.x - _size.x * _length / 2, _unscaledPosition.y * _scale.y);
    }
    
    public void Draw( float _alpha = 1.0f )
    {
        Color _c = new Color( 1.0f, 1.0f, 1.0f, _alpha );
        GUI.color = _c;

        for ( int i = 0; i < _length; ++ i )
            GUI.DrawTextureWithTexCoords(new Rect(_position.x - _size.x + i * _size.x, _position.y - _size.y, _size.x, _size.y), _texture, _uv[i]);

        // GUI.color tints every later IMGUI call, so alpha goes back to 1 once the digits are
        // drawn.
        _c.a = 1.0f;
        GUI.color = _c;
    }

    public void Draw(Vector2 _position, int _number, float _alpha = 1.0f)
    {
        SetNumberWithPos(_position, _number);
        Draw(_alpha);
    }
    
    public void SetNumber(int _number)
    {
        _stringNumber = _number.ToString();
        _length = _stringNumber.Length;

        // The array only grows; a shorter number reuses it, and Draw reads only the first _length
        // entries.
        if (_length >= _uv.Length)
        {
            _uv = new Rect[_length];
        }

        for (int i = 0; i < _length; ++i)
        {
            float _digit;
            float.TryParse(_stringNumber[i].ToString(), out _digit);
            _uv[i] = new Rect(_digit / _NUM_DIGITS, 0, 1.0f / _NUM_DIGITS, 1);
        }

        // Recentres with the _scale stored by the constructor or the last Resize.
        _position = new Vector2(_unscaledPosition.x * _scale.x - _size.x * _length / 2, _unscaledPosition.y * _scale.y);
    }


    public void SetNumberWithPos(Vector2 _pos, int _number)
    {
        SetNumber(_number);

        _position = new Vector2(_pos.x * _scale.x - _size.x * _length / 2, _pos.y * _scale.y);
    }
}
