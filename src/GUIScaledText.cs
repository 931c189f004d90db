/*
 * Draws a text label in a font loaded from Resources, placed by a point on the reference layout
 * that is multiplied by GUISprite.GetScale to reach screen pixels. The constructor builds one
 * GUIStyle, sizing the font by the vertical scale, and measures the text with it. Resize, SetText
 * and SetPosition recompute the measured size or the screen position, and Draw only issues the
 * label with the stored rectangle. When centring is on, the stored position is the top-left corner
 * pulled back by half the measured size, so the given point lands in the middle of the label.
 */
using UnityEngine;

public class GUIScaledText
{
    public Font _font;

    GUIStyle _style;

    Color _color;
    int _fontSize;
    TextAlignment _alignment;
    FontStyle _fontStyle;
    string _text;

    Vector2 _unscaledPosition;
    Vector2 _unscaledSize;
    Vector2 _position;
    Vector2 _size;

    bool _center;
    
    public GUIScaledText(Vector2 _position, string _text, string _fontName, int _fontSize, Color _color, TextAnchor _alignment = TextAnchor.MiddleCenter, FontStyle _fontStyle = FontStyle.Normal, bool _center = true)
    {   
        _font = Resources.Load(_fontName, typeof(Font)) as Font;
        // On a missing font the constructor returns early, and _style, position and text stay at
        // their defaults.
        if (_font == null)
        {   
            Debug.Log("Error, font " + _fontName + " not found!");
            return;
        }

        _unscaledPosition = _position;
        _unscaledSize = _size;

        Vector2 _scale = GUISprite.GetScale();

        _style = new GUIStyle();
        _style.font = _font;
        // Only the vertical scale sizes the font, and the cast truncates: size 40 on a 1024x768
        // screen gives 40 × 0.5 = 20.
        _style.fontSize = (int)(_fontSize * _scale.y);
        _style.alignment = _alignment;
        _style.normal.textColor = _color;

        this._text = _text;
        
        Vector2 _scaledPosition = new Vector2(_position.x * _scale.x, _position.y * _scale.y);

        _size = _style.CalcSize(new GUIContent(_text));

        this._position = _scaledPosition;
        this._center = _center;

        if (this._center)
        {
            this._position.x -= _size.x / 2;
            this._position.y -= _size.y / 2;
        }
    }

    public void Resize()
    {
        Vector2 _scale = GUISprite.GetScale();

        _size = _style.CalcSize(new GUIContent(_text));
        _position = new Vector2(_unscaledPosition.x * _scale.x, _unscaledPosition.y * _scale.y);

        if (_center)
        {
            _position.x -= _size.x / 2;
            _position.y -= _size.y / 2;
        }
    }
    
    public void Draw()
    {   
        GUI.Label(new Rect(_position.x, _position.y, _size.x, _size.y), _text, _style);
    }

    public void SetText(string _text)
    {
        this._text = _text;
        _size = _style.CalcSize(new GUIContent(_text));

        // A centred label whose text is centred stays centred on its point; left-anchored text
        // (UpperLeft) keeps its left edge.
        if (_center && _style.alignment != TextAnchor.UpperLeft)
            Resize();
    }

    public void SetPosition(Vector3 _position)
    {
        Vector2 _scale = GUISprite.GetScale();
        Vector2 _scaledPosition = new Vector2(_position.x * _scale.x, _position.y * _scale.y);

        this._position = _scaledPosition;

        // Centres on the given point whatever _center was set to in the constructor.
        this._position.x -= _size.x / 2;
        this._position.y -= _size.y / 2;
    }
}
