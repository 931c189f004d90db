using UnityEngine;

/// <summary>
/// Slouzi k vytvareni GUI prvku pravouhleho tvaru
/// </summary>
class GUIRectButton : GUISprite
{
    private GUISprite _sprite;
    private bool _doubleButton, _flipped;
    private static int _id;

    /// <summary>
    /// Vytvari nove GUI tlacitko
    /// </summary>
    /// <param name="_position">Pozice tlacitka</param>
    /// <param name="_size">Velikost tlacitka</param>
    /// <param name="_texturePath">Cesta k texture</param>
    /// <param name="_doubleButton">Urcuje, zda se jedna o tlacitko se dvemi stavy v texture (hover)</param>
    /// <param name="_flipped">Pokud se jedna o dvoustavove tlacitko, urcuje, zda jsou v textue stavy vypsany v reverznim poradi. Pouzite pro pripravene textury menu.</param>
    /// <param name="_canHover">Urcuje, zda se bude menit texture tlacitka pri prejeti kurzorem</param>
    public GUIRectButton(Vector2 _position, Vector2 _size, string _texturePath, bool _doubleButton, bool _flipped = true, bool _canHover = true)
        : base(_position, new Vector2(_size.x, (_doubleButton) ? _size.y / 2.0f : _size.y), _texturePath, _canHover)
    {
        this._doubleButton = _doubleButton;
        this._flipped = _flipped;

        _uv = new Rect(0.0f, (_doubleButton) ? 0.5f : 0.0f, 1.0f, (_doubleButton) ? 0.5f : 1.0f);
    }

    /// <summary>
    /// Vytvari nove GUI tlacitko
    /// </summary>
    /// <param name="_position">Pozice tlacitka</param>
    /// <param name="_size">Velikost tlacitka</param>
    /// <param name="_texture">Vytisteny obrazek</param>
    /// <param name="_doubleButton">Urcuje, zda se jedna o tlacitko se dvemi stavy v texture (hover)</param>
    /// <param name="_flipped">Pokud se jedna o dvoustavove tlacitko, urcuje, zda jsou v textue stavy vypsany v reverznim poradi. Pouzite pro pripravene textury menu.</param>
    /// <param name="_canHover">Urcuje, zda se bude menit texture tlacitka pri prejeti kurzorem</param>
    public GUIRectButton(Vector2 _position, Vector2 _size, Texture _texture, bool _doubleButton, bool _flipped = true, bool _canHover = true)
        : base(_position, new Vector2(_size.x, (_doubleButton) ? _size.y / 2.0f : _size.y), _texture, _canHover)
    {
        this._doubleButton = _doubleButton;
        this._flipped = _flipped;

        _uv = new Rect(0.0f, (_doubleButton) ? 0.5f : 0.0f, 1.0f, (_doubleButton) ? 0.5f : 1.0f);
    }


    /// <summary>
    /// Pri najeti kurzorem zmeni stav tlacitka (pokud se jedna o tlacitko se dvemi stavy)
    /// </summary>
    public override void OnHover()
    {
        _uv = new Rect(0.0f, (_doubleButton && !_flipped) ? 0.5f : 0.0f, 1.0f, (_doubleButton) ? 0.5f : 1.0f);
    }

    /// <summary>
    /// Pri odjeti kurzorem zmeni stav tlacitka (pokud se jedna o tlacitko se dvemi stavy)
    /// </summary>
    public override void OnHoverOut()
    {
        _uv = new Rect(0.0f, (_doubleButton && _flipped) ? 0.5f : 0.0f, 1.0f, (_doubleButton) ? 0.5f : 1.0f);
    }

    /// <summary>
    /// Indikuje, zda bylo tlacitko zmacknuto
    /// </summary>
    /// <returns>Vraci true pokud bylo tlacitko zmacknuto a kurzor na nem stale je</returns>
    public bool Clicked()
    {
        return (_hover) ? Input.GetMouseButtonUp(0) : false;
    }

    private static int _activeID = -1;
}
