/*
 * Builds and draws the game's screens with Unity's immediate-mode GUI: main menu with trailer,
 * level select, in-level HUD, loading screen, help, end-of-level dialog and credits. Awake
 * prepares GUISprite ratios, then Start creates the shared fade overlay and every widget and ad
 * once. From then on OnGUI runs on each GUI event: it first resizes everything if the screen size
 * changed, then calls DrawGUI. DrawGUI draws only the widgets of the current _menuType and reacts
 * to clicks by calling GameController, Scene, GameConfig and SoundManager. It changes screen
 * through ShowMenu or through switch flags applied after the fade is drawn, while _waitForActivate
 * blocks repeated clicks during transitions.
 */
using UnityEngine;

//
// This class is responsible for all menu managment (main menu, pause menu, hud, end dialog).
//
public class GameMenu : MonoBehaviour
{
	/// <summary>
	/// Set to the previous menu type by ShowMenu, together with _oldMenuType.
	/// </summary>
	private GameMenuTypes 		_lastMenuType;
	/// <summary>
	/// DrawGUI compares this with _menuType to notice a screen change, then copies _menuType into
	/// it so the change is handled once.
	/// </summary>
	private GameMenuTypes 		_oldMenuType;
	/// <summary>
	/// Starts as NONE, which falls to the default case in DrawGUI, so only the fade is drawn until
	/// a Show method picks a screen.
	/// </summary>
	private GameMenuTypes 		_menuType = GameMenuTypes.NONE;
	/// <summary>
	/// One-based level number kept when ShouldBuyProVersion says the chosen level can't be loaded;
	/// read back through GetLastLevelToLoad.
	/// </summary>
	private int 				_lastLevelToLoad = 1;
	private Vector2 			_scale;
	private Font 				_font;
	/// <summary>
	/// Static so the static FadeIn, FadeOut and FadeInOut wrappers can reach it; it is assigned in
	/// Start, and those wrappers need Start to have run.
	/// </summary>
	private static Fade 		_fade;
	/// <summary>
	/// Static so GetTrailer can hand it out; it is added as a component in InitMainMenu.
	/// </summary>
	private static Trailer _trailer;
	/// <summary>
	/// When true, the main menu is drawn even while the trailer reports Shown.
	/// </summary>
	private bool 				_bTrailerDisabled = false;

	/// <summary>
	/// Holds whether R was released during this GUI event; it is re-read separately in the end
	/// dialog and in the HUD.
	/// </summary>
	private bool _restartKey = false;

	// main menu
	private GUISprite 			_mMenuBG;
	private GUISprite 			_mmTitle;
	private GUIRectButton 		_mmPlayButton;
	private GUIRectButton 		_mmMoreGamesButton;
	private GUIRectButton		_mmRestorePurchasesButton;
	/// <summary>
	/// Ad on the end dialog.
	/// </summary>
	private Ad					_smallAd;
	/// <summary>
	/// Ad drawn in the HUD.
	/// </summary>
	private Ad					_smallAdInHUD;
	/// <summary>
	/// Ad drawn on the main menu.
	/// </summary>
	private Ad					_bigAd;

	// level select menu
	private GUISprite 			_lsMenuBG;
	private GUISprite 			_lsBG;
	private GUIRectButton 		_lsMenuButton;
	private GUIRectButton 		_lsLevelButton;
	private GUINumber 			_lsLevelNumber;
	private GUIRectButton 		_lsLevelStar;
	private GUISprite 			_lsEasy;
	private GUISprite 			_lsMedium;
	private GUISprite 			_lsHard;

	// end game dialog
	private GUISprite 			_fadeBG;
	private GUISprite 			_endGameDialogBG;
	private GUIScaledText 		_egTopFont;
	private GUIStar 			_snailStar;
	private GUIStar 			_hourGlassStar;
	private GUIStar 			_starsStar;
	private GUIRectButton 		_egRestartButton;
	private GUIRectButton 		_egMenuButton;
	private GUIRectButton 		_egPlayButton;
	/// <summary>
	/// X positions of the hourglass and star stars as built, kept so SwitchStars can swap the two
	/// stars and later restore them.
	/// </summary>
	private float 				_hoursX;
	private float				_starX;
	
	// game hud
	private GUIRectButton 		_soundButton;
	private GUIRectButton 		_disabledSoundButton;
	private GUIRectButton 		_helpButton;
	private GUIRectButton 		_restartButton;
	private GUIScaledText 		_levelCounter;
	private GUIRectButton 		_menuButton;
	private GUIRectButton 		_startButton;
	private GUISprite 			_timeCountDownBg;
	private GUIStar 			_timeCountDownStar;
	private GUIScaledText 		_timeCountDownFont;
	
	// level loading
	private GUISprite 			_lDialogBG;
	private GUISprite 			_lDialogLoadingText;

	// help
	private GUISprite _hHelpTutor;
	private GUIRectButton _hHelpClose;

	private GUIScaledText _csTopFont;
	private GUIScaledText _csCreatorsFont;
	private GUIScaledText _csCreator0Font;
	private GUIScaledText _csCreator1Font;
	private GUIScaledText _csCreator2Font;
	private GUIScaledText _csCreator3Font;
	private GUIScaledText _csCreator4Font;

	private bool _soundDisabled = false;

	/// <summary>
	/// Screen size seen last; OnGUI treats any difference as a resize.
	/// </summary>
	Vector2 _initScreenSize;

	// switches
	private bool _switchToMainMenu = false;
	private bool _switchToHUD = false;
	private bool _switchToEndMenu = false;
	/// <summary>
	/// Input lock during transitions: while true, main menu buttons, level buttons, the level
	/// select menu button and the HUD menu button ignore clicks.
	/// </summary>
	private bool _waitForActivate = false;
	/// <summary>
	/// Sums FPS.deltaTime while the lock is held; DrawGUI clears the lock once this passes 12.
	/// </summary>
	private float _activateTimer = 0.0f;
	/// <summary>
	/// Debounce for the HUD sound toggle, so one press can't flip mute again at once.
	/// </summary>
	private bool _waitButtonSwitch = false;
	private float _buttonSwitchTimer = 0.0f;

	/// <summary>
	/// Recomputed for each level slot inside DrawLevelSelectButtons; it only means something within
	/// that loop.
	/// </summary>
	private bool _canSwitchToLevel = false;

    // menu init
    private void InitMainMenu()
    {
		// Added here because DrawGUI's main menu case asks the trailer whether it is Shown before
		// drawing anything else.
		_trailer = gameObject.AddComponent<Trailer>();

		// menu background
		_mMenuBG = new GUISprite (new Vector2 (GUISprite.GetGUIWidth(),
			GUISprite.GetGUIHeight()),
			new Vector2(GUISprite.GetGUIWidth(),
			GUISprite.GetGUIHeight()),
			Localization.GetValue ("mMenuBG"),
			true);
		
		// game title text
		_mmTitle = new GUISprite (new Vector2 (GUISprite.GetGUIWidth()/2, GUISprite.GetGUIHeight()/2 - (IsIphone5() ? 330 : 360)), Localization.GetValue ("mmTitle"), false, false, true, true);

		// play button
		_mmPlayButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth()/2 + 310,
			GUISprite.GetGUIHeight()/2 + 125),
			new Vector2(572, 284),
			Localization.GetValue ("mmPlayButton"),
			true,
			true,
			true);

		// more games button
		_mmMoreGamesButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth()/2 + 310,
			GUISprite.GetGUIHeight()/2 + 300),
			new Vector2(572, 284),
			Localization.GetValue ("mmMoreGamesButton"),
			true,
			true,
			true);
    }
	
	// level select init
	private void InitLevelSelectMenu()
	{
		// menu background
		_lsMenuBG = new GUISprite (new Vector2 (GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()),
			new Vector2 (GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()),
			"sprites/level_selection/level-selection-bg",
			true);

		// level selection background
		_lsBG = new GUISprite (
			new Vector2 (GUISprite.GetGUIWidth() / 2 + 581,
						 GUISprite.GetGUIHeight() / 2 + 674 * (IsIphone5() ? 0.86f : 1f)),
			new Vector2 (1163, 1348),
			Localization.GetValue ("lsBG"), 
			true);
		
		// levels text
		_lsEasy = new GUISprite (new Vector2 (GUISprite.GetGUIWidth()/2 - 500, GUISprite.GetGUIHeight()/2 - (IsIphone5() ? 440 : 350)), 
			Localization.GetValue ("lsEasy"), false, false, true, true);
		// With IsIphone5 false, the three difficulty labels sit 350 above, 100 below and 550 below
		// mid-height, beside the level rows drawn in DrawGUI.
		_lsMedium = new GUISprite (new Vector2 (GUISprite.GetGUIWidth()/2 - 500, GUISprite.GetGUIHeight()/2 + (IsIphone5() ? 10 : 100)), 
			Localization.GetValue ("lsMedium"), false, false, true, true);
		_lsHard = new GUISprite (new Vector2 (GUISprite.GetGUIWidth()/2 - 500, GUISprite.GetGUIHeight()/2 + (IsIphone5() ? 460 : 550)),
			Localization.GetValue ("lsHard"), false, false, true, true);
		
		// menu button
		_lsMenuButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth() - 25,
			GUISprite.GetGUIHeight() - 20),
			new Vector2(281, 242),
            Localization.GetValue ("lsMenuButton"),
			true, true, true);

		// level button
		_lsLevelButton = new GUIRectButton (new Vector2 (0,
			0),
			new Vector2(143, 286),
			"sprites/level_selection/level-select-button",
			true,
			true,
			true);	

		// level number
		_lsLevelNumber = new GUINumber (0,
			new Vector2 (300, 300),
			new Vector2 (323, 61),
			"sprites/level_selection/numbers");

		// level button star
		_lsLevelStar = new GUIRectButton (new Vector2 (300,
			300),
			new Vector2(40, 78),
			"sprites/level_selection/star",
			true,
			true,
			false);
	}
	
	// dialog when game is completed
	private void InitEndGameDialog()
	{
		// background
		_endGameDialogBG = new GUISprite (new Vector2 (GUISprite.GetGUIWidth()/2 + 400.5f,
			GUISprite.GetGUIHeight()/2 + 329.5f),
			new Vector2 (801,659),
			"sprites/end_dialog/bg",
			true);

		// top font
		_egTopFont = new GUIScaledText (new Vector2(GUISprite.GetGUIWidth() / 2 + 100, GUISprite.GetGUIHeight()/2 - 210),
			Localization.GetValue ("egTopFont", 1),
			"fonts/PatrickHand-Regular",
			62,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.MiddleCenter,
			FontStyle.Normal,
			true);

		// snail star
		_snailStar = new GUIStar (new Vector2(GUISprite.GetGUIWidth()/2 - 145, GUISprite.GetGUIHeight()/2 + 90),
			new Vector2(198, 382),
			"sprites/end_dialog/star-snail",
			true);

		// hourglass star
		_hourGlassStar = new GUIStar (new Vector2(GUISprite.GetGUIWidth()/2 + 95, GUISprite.GetGUIHeight()/2 + 90),
			new Vector2(198, 382),
			"sprites/end_dialog/star-hourglass",
			true);

		// star star
		_starsStar = new GUIStar (new Vector2(GUISprite.GetGUIWidth()/2 + 335, GUISprite.GetGUIHeight()/2 + 90),
			new Vector2(198, 382),
			"sprites/end_dialog/star-star",
			true);


		// end dialog restart button
		_egRestartButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth()/2 - 130,
			GUISprite.GetGUIHeight() / 2 + 270),
			new Vector2(143, 286),
			"sprites/restart",
			true,
			true,
			true);

		// end dialog menu button
		_egMenuButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth() / 2 + 50,
			GUISprite.GetGUIHeight() / 2 + 270),
			new Vector2(143, 286),
			"sprites/end_dialog/menu",
			true,
			true,
			true);

		// end dialog play button
		_egPlayButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth() / 2 + 270,
			GUISprite.GetGUIHeight() / 2 + 285),
			new Vector2(180, 359),
			"sprites/end_dialog/play",
			true,
			true,
			true);

		// Read only after the stars are built; SwitchStars uses these to move the stars between
		// their two slots.
		_hoursX = _hourGlassStar.GetPositionX ();
		_starX = _starsStar.GetPositionX ();
	}

	// game HUD
	private void InitGameHUD()
	{
		// backgroud
		_timeCountDownBg = new GUISprite (new Vector2 (351,
			158),
			new Vector2(346, 138),
			"sprites/timerBG",
			true);

		// star
		_timeCountDownStar = new GUIStar (new Vector2(130, 140),
			new Vector2(198, 382)/1.9f,
			"sprites/end_dialog/star-hourglass",
			true);
		// The HUD timer star is switched on once here, because the HUD draw path never calls
		// ShowStar on it.
		_timeCountDownStar.ShowStar();

		// count down value
		_timeCountDownFont = new GUIScaledText (new Vector2 (200, 90),
			"-100",
			"fonts/PatrickHand-Regular",
			70,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.UpperLeft,
			FontStyle.Normal,
			true);

		// sound button
		_soundButton = new GUIRectButton (new Vector2 (153,
			GUISprite.GetGUIHeight() - 10),
			new Vector2(143, 286),
			"sprites/sound",
			true,
			true,
			true);

		// disabled sound button
		_disabledSoundButton = new GUIRectButton (new Vector2 (153,
			GUISprite.GetGUIHeight() - 10),
			new Vector2(143, 286),
			"sprites/sound-disabled",
			true,
			true,
			true);

		// help button
		_helpButton = new GUIRectButton (new Vector2 (313,
			GUISprite.GetGUIHeight() - 10),
			new Vector2(143, 286),
			"sprites/question-mark",
			true,
			true,
			true);

		// restart button
		_restartButton = new GUIRectButton (new Vector2 (473,
			GUISprite.GetGUIHeight() - 10),
			new Vector2(143, 286),
			"sprites/restart",
			true,
			true,
			true);

		// level counter
		_levelCounter = new GUIScaledText (new Vector2(GUISprite.GetGUIWidth()/2, GUISprite.GetGUIHeight() - 80),
			Localization.GetValue ("levelCounter", 1),
			"fonts/PatrickHand-Regular",
			100,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.MiddleCenter,
			FontStyle.Normal,
			true);

		// menu button
		_menuButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth() - 10,
			GUISprite.GetGUIHeight() - 10),
			new Vector2(281, 242),
			"sprites/menu",
			true,
			true,
			true);

		// start button
		_startButton = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth() - 310,
			GUISprite.GetGUIHeight() - 10),
			new Vector2(281, 242),
			"sprites/start",
			true,
			true,
			true);
	}

	// level loading
	private void InitLoading()
	{
		// background
		_lDialogBG = new GUISprite (new Vector2 (GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()),
				new Vector2 (GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()),
				IsIphone5() ? "sprites/loading_dialog/bg-iphone5" : "sprites/loading_dialog/bg",
				true);

		// loading
		_lDialogLoadingText = new GUISprite (new Vector2 (GUISprite.GetGUIWidth()/2,
			GUISprite.GetGUIHeight()/2 - 400),
			Localization.GetValue ("lDialogLoadingText"), false, false, true, true);
	}
	
	// help
	private void InitHelp()
	{
		// With IsIphone5 false, both the position and the size of the help image equal the full
		// GUI width and height, like the other full-screen backgrounds.
		_hHelpTutor = new GUISprite (IsIphone5() ? 
			new Vector2 (GUISprite.GetGUIWidth() / 2 + 768, GUISprite.GetGUIHeight()) :
            new Vector2 (GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()),
			new Vector2 (IsIphone5() ? 768*2 : GUISprite.GetGUIWidth(),
			             IsIphone5() ? 576*2 : GUISprite.GetGUIHeight()),
            "sprites/help/help",
			true);

		// Close button for the help screen; clicking it returns to the HUD through DrawGUI's help
		// case.
		_hHelpClose = new GUIRectButton (new Vector2 (GUISprite.GetGUIWidth() - 25, 175),
			new Vector2 (143, 286),
			"sprites/help/close",
			true,
			true,
			true);
	}

	/// <summary>
	/// Creates three separate Ad components, each loading a named ad at its own GUI position;
	/// DrawGUI draws each one on a different screen.
	/// </summary>
	private void InitAds()
	{
		_smallAd = gameObject.AddComponent<Ad>();
		_smallAd.LoadAd("ads_min", new Vector2(GUISprite.GetGUIWidth() / 2, GUISprite.GetGUIHeight() - 400));

		_smallAdInHUD = gameObject.AddComponent<Ad>();
		_smallAdInHUD.LoadAd("ads_min", new Vector2(GUISprite.GetGUIWidth() / 2 - 70, GUISprite.GetGUIHeight() - 150 ));

		_bigAd = gameObject.AddComponent<Ad>();
		_bigAd.LoadAd("ads_normal", new Vector2(GUISprite.GetGUIWidth() / 2, GUISprite.GetGUIHeight() - 300));
	}

	/// <summary>
	/// Credits texts: the five names sit at x 705 and at -20, 47, 118, 185 and 252 from mid-height,
	/// which DrawGUI's credits case matches with stars at x 700.
	/// </summary>
	private void InitCredits()
	{
		// top font
		_csTopFont = new GUIScaledText (new Vector2(GUISprite.GetGUIWidth() / 2 + 100, GUISprite.GetGUIHeight()/2 - 210),
			Localization.GetValue ("csGameCompleted"),
			"fonts/PatrickHand-Regular",
			62,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.MiddleCenter,
			FontStyle.Normal,
			true);

		// creators font
		_csCreatorsFont = new GUIScaledText (new Vector2(660, 
			GUISprite.GetGUIHeight()/2 - 100),
			Localization.GetValue ("csCreators"),
			"fonts/PatrickHand-Regular",
			52,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.UpperLeft,
			FontStyle.Normal,
			false);

		// creator0 font
		_csCreator0Font = new GUIScaledText (new Vector2(705, 
			GUISprite.GetGUIHeight()/2 - 20),
			Localization.GetValue ("csName0"),
			"fonts/PatrickHand-Regular",
			42,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.UpperCenter,
			FontStyle.Normal,
			false);
		
		// creator1 font
		_csCreator1Font = new GUIScaledText (new Vector2(705, 
			GUISprite.GetGUIHeight()/2 + 47),
			Localization.GetValue ("csName1"),
			"fonts/PatrickHand-Regular",
			42,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.UpperCenter,
			FontStyle.Normal,
			false);
		
		// creator2 font
		_csCreator2Font = new GUIScaledText (new Vector2(705, 
			GUISprite.GetGUIHeight()/2 + 118),
			Localization.GetValue ("csName2"),
			"fonts/PatrickHand-Regular",
			42,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.UpperCenter,
			FontStyle.Normal,
			false);
		
		// creator3 font
		_csCreator3Font = new GUIScaledText (new Vector2(705, 
			GUISprite.GetGUIHeight()/2 + 185),
			Localization.GetValue ("csName3"),
			"fonts/PatrickHand-Regular",
			42,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.UpperCenter,
			FontStyle.Normal,
			false);
		
		// creator4 font
		_csCreator4Font = new GUIScaledText (new Vector2(705, 
			GUISprite.GetGUIHeight()/2 + 252),
			Localization.GetValue ("csName4"),
			"fonts/PatrickHand-Regular",
			42,
			new Color (1.0f, 1.0f, 1.0f, 1.0f),
			TextAnchor.UpperCenter,
			FontStyle.Normal,
			false);
	}

	// init all menus
	private void InitAllMenus()
	{
		// Every widget group must exist before the first OnGUI, because OnGUI resizes all of them
		// and DrawGUI dereferences them without null checks.
		InitMainMenu();
		InitLevelSelectMenu();
		InitEndGameDialog();
		InitGameHUD();
		InitLoading();
		InitHelp();
		InitCredits();
	}

	// menu init
	private void InitMenu()
	{
		InitAllMenus();
		// Ads are created after the widgets; RefreshAds and DrawGUI use them from then on.
		InitAds();
	}

	// awake
    void Awake()
    {
		// Runs in Awake, before Start constructs any widget that measures itself against the GUI
		// width and height.
		GUISprite.InitRatios();

		// Recorded so OnGUI only resizes when the screen differs from this size.
		_initScreenSize = new Vector2(Screen.width, Screen.height);
    }

	// init
	void Start()
	{
		// setup fade
		_fadeBG = new GUISprite (new Vector2 (GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()),
	                         new Vector2(GUISprite.GetGUIWidth(), GUISprite.GetGUIHeight()),
	                         "sprites/darkbg",
	                         true);
		
		// The fade wraps the full-screen dark sprite; it is drawn on every DrawGUI call and also
		// used at half blend to dim the end dialog.
		_fade = new Fade (_fadeBG,
	                  	  0.2f);

		// Comes after the fade exists, so every later path that calls the fade finds it set.
		InitMenu();
	}

	/// <summary>
	/// Turns on the end-dialog star matching the score type; any other ScoreTypes value does
	/// nothing.
	/// </summary>
	public void ShowStar(ScoreTypes _score) 
	{
		switch (_score) {
		case ScoreTypes.Snails:
			_snailStar.ShowStar();
			break;
		case ScoreTypes.Hours:
			_hourGlassStar.ShowStar();
			break;
		case ScoreTypes.Stars:
			_starsStar.ShowStar();
			break;
		}
	}

	/// <summary>
	/// Hides all three end-dialog stars, e.g. before ShowStar is called again for a new result.
	/// </summary>
	public void HideStars() 
	{
		_snailStar.HideStar();
		_hourGlassStar.HideStar();
		_starsStar.HideStar ();
	}

	/// <summary>
	/// Chooses the X slots of the hourglass and star stars. With both present, or with stars
	/// absent, each keeps its own slot. With only stars, they swap, so the star star moves to the
	/// hourglass slot (mid +95) and the hourglass to mid +335.
	/// </summary>
	public void SwitchStars(bool _hasHours, bool _hasStars)
	{
		if (_hasHours && _hasStars) 
		{
			_hourGlassStar.SetPositionX(_hoursX);
			_starsStar.SetPositionX(_starX);
			return;
		}

		if (_hasStars && !_hasHours) 
		{
			_hourGlassStar.SetPositionX(_starX);
			_starsStar.SetPositionX(_hoursX);
		}

		// Because the both-true case has already returned, this test holds exactly when _hasStars
		// is false.
		if ((_hasHours && _hasStars) || !_hasStars) 
		{
			_hourGlassStar.SetPositionX(_hoursX);
			_starsStar.SetPositionX(_starX);
		}
	}

	/// <summary>
	/// The Show wrappers only pick a screen; nothing is drawn until the next DrawGUI call.
	/// </summary>
	public void ShowMainMenu()
	{
		ShowMenu (GameMenuTypes.MAIN_MENU);
	}

	public void ShowLevelSelectMenu()
	{
		ShowMenu (GameMenuTypes.LEVEL_SELECT_MENU);

		Debug.Log ("ShowLevelSelectMenu");
	}

	public void ShowHUD()
	{
		ShowMenu (GameMenuTypes.LEVEL_HUD);
	}

	public void ShowLoading()
	{
		ShowMenu (GameMenuTypes.LEVEL_LOADING);
	}

	public void ShowEndMenu()
	{
		ShowMenu(GameMenuTypes.LEVEL_END_MENU);
	}
	
	public void ShowHelp()
	{
		ShowMenu(GameMenuTypes.LEVEL_HELP);
	}

	public void ShowCredits()
	{
		ShowMenu (GameMenuTypes.CREDITS);
	}

    // switch to other menu
	public void ShowMenu(GameMenuTypes menu)
    {
		// Showing the screen that is already current leaves _oldMenuType equal to _menuType, so
		// DrawGUI neither stops sounds nor refreshes ads.
		_lastMenuType = _oldMenuType = _menuType;
		_menuType = menu;
	}

	/// <summary>
	/// Returns the screen that will be drawn on the next GUI event.
	/// </summary>
	public GameMenuTypes GetMenuStatus()
	{
		return _menuType;
	}

	/// <summary>
	/// Static access to the shared fade for code without a GameMenu reference.
	/// </summary>
	public static void FadeInOut()
	{
		_fade.FadeInOut ();
	}

	public static void FadeOut()
	{
		_fade.FadeOut ();
	}
	
	public static void FadeIn()
	{
		_fade.FadeIn ();
	}

	/// <summary>
	/// Always returns false, so every IsIphone5 branch in this class takes its second value.
	/// </summary>
	public static bool IsIphone5 () 
	{
		return false;
	}

	/// <summary>
	/// Draws one row of six level slots, 162 units apart from _start; _offset is the zero-based
	/// index of the row's first level. For example, offset 6 and i 2 read the info for index 8,
	/// show number 9 and sit 324 to the right of _start.
	/// </summary>
	private void DrawLevelSelectButtons(Vector2 _start, int _offset)
	{
		// With IsIphone5 false, the row is not shifted.
		_start.y -= IsIphone5() ? 90 : 0;

		for (int i=0;i<6;i++) 
		{
			// A null info skips that slot, leaving a gap in the row with no button, stars or
			// number.
			GameLevelCompletedInfo _levelCompletedInfo = GameConfig.GetLevelCompletedInfo(i + _offset);
			if (_levelCompletedInfo == null) 
			{
				continue;
			}

			// A level is enabled if it is completed or if its zero-based index equals
			// GetLastCompletedLevel; disabled slots are drawn at half alpha and ignore clicks.
			_canSwitchToLevel = _levelCompletedInfo.completed || (i+_offset) == GameConfig.GetLastCompletedLevel();

            int _level = _offset + i + 1;

			// level button
			_lsLevelButton.Draw ( _start + new Vector2(162*i, 0), _canSwitchToLevel ? 1.0f : 0.5f);
			// A click counts only on an enabled slot and only while no transition lock is held.
			if (_lsLevelButton.Clicked() && _canSwitchToLevel && !_waitForActivate) 
			{
				Debug.Log ("switch to level " + _level);

				// Loading the level goes through the loading screen, a scene reset, the level load
				// and resumed physics. When ShouldBuyProVersion is true, only the level number is
				// stored and the screen stays on level select.
				if (GameController.ShouldBuyProVersion(_level) == false)
				{
					ShowLoading();
					Scene.Reset();
					GameController.LoadNextLevel(_level);
					GameController.PlayPhysics();
				}
				else
				{
					_lastLevelToLoad = _level;
				}

				// The lock is set in both branches and holds until WaitForActivate clears it or
				// the 12-unit fallback in DrawGUI does.
				_waitForActivate = true;
			}
			
			// star
			DrawLevelScore(_start-new Vector2(105,0) + new Vector2(162*i, 45), _levelCompletedInfo.numStars);
			
			// number
			_lsLevelNumber.Draw ( _start-new Vector2(_level > 10 ? (_level >= 20 ? 39:42) : 38,40) + new Vector2(162*i, 0), 
			                     _level,
			                     _canSwitchToLevel ? 1.0f : 0.5f);
		}
	}
	
	/// <summary>
	/// Draws three star slots 40 apart, starting 15 to the right of _position, using the single
	/// shared star button. Its hover state picks filled or empty: a score of 2 fills slots 0 and 1,
	/// leaves slot 2 empty, a score of 0 fills none, and any score above 3 fills all three.
	/// </summary>
	private void DrawLevelScore(Vector2 _position, int _score)
	{
		for (int i=0;i<3;i++) 
		{
			if ((i+1) <= _score && _score > 0)
			{
				_lsLevelStar.OnHover();
			}
			else 
			{
				_lsLevelStar.OnHoverOut();
			}

			_lsLevelStar.Draw (_position + new Vector2(15 + 40*i, 0),1.0f);
		}
		
	}

	/// <summary>
	/// Called on each screen change so every ad gets its CanShow check again.
	/// </summary>
	private void RefreshAds()
	{
		_smallAd.CanShow ();
		_smallAdInHUD.CanShow ();
		_bigAd.CanShow ();
	}

	/// <summary>
	/// Stops a fixed set of sound ids on every screen change, so level sounds don't carry over into
	/// menus.
	/// </summary>
	private void StopLevelSounds() 
	{
		SoundManager.Stop ("id1");
		SoundManager.Stop ("id2");
		SoundManager.Stop ("id3");
		SoundManager.Stop ("id5");
		SoundManager.Stop ("id6a");
		SoundManager.Stop ("id6b");
		SoundManager.Stop ("id6c");
		SoundManager.Stop ("id7");
		SoundManager.Stop ("id8");
		SoundManager.Stop ("id10");
		SoundManager.Stop ("id11");
		SoundManager.Stop ("id12");
        SoundManager.Stop("id13");
	}

    // draw menus
    private void DrawGUI()
    {
		// A screen change is detected on the first draw after ShowMenu; the shared sound and ad
		// handling runs once, then _oldMenuType is synced.
		if (_oldMenuType != _menuType)
		{
			StopLevelSounds();

			RefreshAds();

			_oldMenuType = _menuType;
		}

        switch (_menuType)
        {
        // While the trailer is shown and not disabled, it replaces the whole main menu, so its
        // buttons are neither drawn nor checked for clicks.
        case GameMenuTypes.MAIN_MENU:

			// draw trailer if necessary
			if (_trailer.Shown() && _bTrailerDisabled == false)
			{
				_trailer.Draw ();
			}
			// or if not, continue
			else 
			{
				// draw menu
				_mMenuBG.Draw ();
				
				_mmTitle.Draw();
				
				_mmPlayButton.Draw();
				_mmMoreGamesButton.Draw();
				
				_bigAd.Draw();

				// Main menu clicks are ignored while a transition lock is held.
				if (!_waitForActivate)
				{
						// event
						if (_mmPlayButton.Clicked())
						{

							// load game configuration, in order to see which levels are locked
							// and update levels numbers
							_activateTimer = 0.0f;
							// The lock timer restarts and the config is loaded before the level
							// select screen draws, so the locked and completed states it reads are
							// current; the screen switches at once and the fade is drawn over it.
							_waitForActivate = true;
							GameConfig.Load ();
							// prepare to switch to level select menu
							ShowLevelSelectMenu();
							//switch to level select
							FadeOut();
						}

						if (_mmMoreGamesButton.Clicked())
						{
							// The link is opened only when NetworkConfig returns a non-null value
							// for the "url_more" key.
							string _moreURL = NetworkConfig.GetValue("url_more");
                        	if (_moreURL != null)
                        	{
                            	Application.OpenURL(_moreURL);
                        	}
						}
				}
 			}
			
			break;
			
		case GameMenuTypes.LEVEL_SELECT_MENU:

			// draw menu
			_lsMenuBG.Draw ();
			
			_lsBG.Draw ();

			// Four rows of six with offsets 0, 6, 12 and 18 cover levels 1 to 24, at -300, +40,
			// +260 and +590 from mid-height.
			DrawLevelSelectButtons (
				new Vector2(GUISprite.GetGUIWidth() / 2 - 270, GUISprite.GetGUIHeight() / 2 - 300),
				0);
			DrawLevelSelectButtons (new Vector2(GUISprite.GetGUIWidth() / 2 - 270, GUISprite.GetGUIHeight() / 2 + 40),
			                      6);
			DrawLevelSelectButtons (new Vector2(GUISprite.GetGUIWidth() / 2 - 270, GUISprite.GetGUIHeight() / 2 + 260),
			                      12);
			DrawLevelSelectButtons (new Vector2(GUISprite.GetGUIWidth() / 2 - 270, GUISprite.GetGUIHeight() / 2 + 590),
			                      18);

			// menu button
			_lsMenuButton.Draw ();

			// draw level text
			_lsEasy.Draw ();
			_lsMedium.Draw ();
			_lsHard.Draw ();

			// event
			if (_lsMenuButton.Clicked() && !_waitForActivate)
			{
				// switch to main menu
				_switchToMainMenu = true;
				
				// The switch itself is deferred through _switchToMainMenu, which the end of this
				// same DrawGUI call applies after drawing the fade.
				FadeOut();
			}

			break;

		// The fade is drawn at half blend as a dim backdrop under the dialog; the heading is
		// rebuilt every draw from the current level index.
		case GameMenuTypes.LEVEL_END_MENU:
				_fade.DrawWithBlend (0.5f);

				_endGameDialogBG.Draw ();
				
				_egRestartButton.Draw ();
				_egMenuButton.Draw();
				_egPlayButton.Draw();
				
				_egTopFont.SetText(Localization.GetValue ("egTopFont", GameController.GetLevelIndex()));
				_egTopFont.Draw ();

                _snailStar.Draw();
                _hourGlassStar.Draw();
                _starsStar.Draw();

				 _smallAd.Draw();

			 // The R key and the restart button both reset the scene with a fade, then the
			 // deferred HUD switch resumes physics at the end of DrawGUI.
			 _restartKey = Input.GetKeyUp (KeyCode.R);
				if (_egRestartButton.Clicked() || _restartKey)
				{
					Scene.ResetWithFadeInOut();

					// need to switch to HUD
					_switchToHUD = true;
				}
				
				if (_egMenuButton.Clicked())
				{
					// reopen game configuration for next time restarting the game
					GameConfig.Save ();
					// Saving and then loading again makes the level select screen read back the
					// progress just saved; the lock is set and the fade covers the change.
					GameConfig.Load();

					ShowLevelSelectMenu();
					_waitForActivate = true;
					
					//switch to data select
					FadeOut();
				}
				
				if (_egPlayButton.Clicked())
				{
					// Asked with -1 rather than a level number. When false, the next level loads
					// behind the loading screen. When true, GetLevelIndex plus one is stored for
					// GetLastLevelToLoad and the dialog stays open.
					if (GameController.ShouldBuyProVersion(-1) == false)
					{
                        GameController.LoadNextLevel();

                        ShowLoading();

						GameController.PlayPhysics();
					}
					else
					{
						_lastLevelToLoad = GameController.GetLevelIndex() + 1;
					}
				}

			break;

		// The loading screen has no input; it changes only when some caller uses a Show method.
		case GameMenuTypes.LEVEL_LOADING:

			_lDialogBG.Draw ();
			_lDialogLoadingText.Draw ();

			break;

		case GameMenuTypes.LEVEL_HUD:
			_timeCountDownBg.Draw (new Color(1.0f, 1.0f, 1.0f, 0.5f));
			_timeCountDownStar.Draw();
			
				// Formats the remaining time as a signed minutes:seconds string. For -75.4 it
				// rounds to -75, the absolute value 75 gives 15 seconds, and 75/60 is integer
				// division giving 1, so the result is "-01:15". A value of 605 shows "+10:05", and
				// zero shows "+00:00".
				int time = Mathf.RoundToInt (GameController.GetRemainingGameTime ());
				int absTime = Mathf.Abs(time);
				int secs = absTime % 60;
				int min = Mathf.RoundToInt (absTime / 60);
				string minVal = (min < 10 ? "0" + min : "" + min);
				string secVal = (secs < 10 ? "0" + secs : "" + secs);
				if ( time >= 0 )
					_timeCountDownFont.SetText ( "+" + minVal + ":" + secVal);
				else 
					_timeCountDownFont.SetText ( "-" + minVal + ":" + secVal);
				
				_timeCountDownFont.Draw ();

			// delay between the sound on/off switch
			// in order to prevent bad behaviours and nice visual effect
			if (_waitButtonSwitch)
			{
				// Adds a tenth of FPS.deltaTime per call until 0.5, so the toggle stays locked
				// until about 5 units of deltaTime have been summed over DrawGUI calls.
				if (_buttonSwitchTimer < 0.5f)
				{
					_buttonSwitchTimer += FPS.deltaTime * 0.1f;
				}
				else
				{
					_buttonSwitchTimer = 0.0f;
					_waitButtonSwitch = false;
				}
			}

			// event
			if (_soundButton.Clicked() && !_waitButtonSwitch)
			{
				// Only _soundButton's Clicked is tested for the toggle; the new state goes
				// straight to SoundManager.Mute.
				_soundDisabled = !_soundDisabled;

				_waitButtonSwitch = true;

				SoundManager.Mute (_soundDisabled);
			}

			_disabledSoundButton.Draw();
			_soundButton.Draw ();

			// Drawing the sprite for the current mute state after both ensures it covers the other
			// one at the same position.
			if (_soundDisabled)
			{
				_disabledSoundButton.Draw();
			}
			else 
			{
				_soundButton.Draw();
			}
			// Help pauses physics, switches to the help screen and fades; closing help resumes
			// physics through the deferred HUD switch.
			if (_helpButton.Clicked())
			{
				GameController.PausePhysics();
				ShowHelp();
				
				// fade
				_fade.FadeOut();
			}

            _restartKey = Input.GetKeyUp(KeyCode.R);
			if (_restartButton.Clicked() || _restartKey)
				Scene.ResetWithFadeInOut();
			
			_levelCounter.Draw();
			
			_smallAdInHUD.Draw();
			
			// Leaving to level select pauses physics and sets the lock, so the click can't repeat
			// during the fade.
			if (!_waitForActivate && _menuButton.Clicked())
			{
				ShowLevelSelectMenu();
				
				GameController.PausePhysics();
				
				_waitForActivate = true;
				
				FadeOut();
			}
			
			// The start button only activates the scene's deadly objects; physics is already
			// running in the HUD.
			if (_startButton.Clicked())
			{
				Scene.ActivateDeadlyObjects();
			}
			
			if (_soundDisabled)
			{
				_disabledSoundButton.Draw();
			}
			else 
			{
				_soundButton.Draw();
			}
			_helpButton.Draw();
			_restartButton.Draw();
			_menuButton.Draw();
			_startButton.Draw();
			
			break;
			
		case GameMenuTypes.LEVEL_HELP:
			_hHelpTutor.Draw();
			_hHelpClose.Draw();
		
			// Closing help fades out, queues the HUD switch, which calls PlayPhysics at the end of
			// this DrawGUI, and sets both this lock and the one in DraggableObjects.
			if (_hHelpClose.Clicked())
			{
				_fade.FadeOut();
				_switchToHUD = true;
				_waitForActivate = true;

				DraggableObjects.WaitForActivate(true);
			}
			break;

		// Credits reuse the end-dialog background and the shared level star, which is forced to
		// its filled state before each draw and placed 55 below each name's y.
		case GameMenuTypes.CREDITS:
				_endGameDialogBG.Draw();

				_csTopFont.Draw();
				_csCreatorsFont.Draw();

				int _stackedOffset = 55;

				_lsLevelStar.OnHover();
				_lsLevelStar.Draw (new Vector3(700, GUISprite.GetGUIHeight()/2 - 20 + _stackedOffset),1.0f);
				_csCreator0Font.Draw();

				_lsLevelStar.OnHover();
				_lsLevelStar.Draw (new Vector3(700, GUISprite.GetGUIHeight()/2 + 47 + _stackedOffset),1.0f);
				_csCreator1Font.Draw();

				_lsLevelStar.OnHover();
				_lsLevelStar.Draw (new Vector3(700, GUISprite.GetGUIHeight()/2 + 118 + _stackedOffset),1.0f);
				_csCreator2Font.Draw();

				_lsLevelStar.OnHover();
				_lsLevelStar.Draw (new Vector3(700, GUISprite.GetGUIHeight()/2 + 185 + _stackedOffset),1.0f);
				_csCreator3Font.Draw();

				_lsLevelStar.OnHover();
				_lsLevelStar.Draw (new Vector3(700, GUISprite.GetGUIHeight()/2 + 252 + _stackedOffset),1.0f);
				_csCreator4Font.Draw();

				// The play button is shared with the end dialog, so it is moved to its credits
				// position on every draw while credits are shown.
				_egPlayButton.SetPosition(new Vector2 (GUISprite.GetGUIWidth() / 2 + 350, GUISprite.GetGUIHeight() / 2 + 285));
				_egPlayButton.Draw();
				
				if (_egPlayButton.Clicked())
				{
					_egPlayButton.Resize(); // back to its place in the end dialog
					ShowMainMenu();
					_waitForActivate = true;
				}

			break;

        default:
            break;
        }

		// Fallback for the input lock: once the summed FPS.deltaTime passes 12 the lock clears and
		// the timer restarts, even if nothing called WaitForActivate.
		if (_waitForActivate) 
		{
			// fallback (bug fixing)
			if (_activateTimer > 12)
			{
				_waitForActivate = false;
				_activateTimer = 0.0f;
			}
			_activateTimer += FPS.deltaTime;
		}

		// Drawn after the current screen so the fade covers it.
		_fade.Draw ();

		// Only one deferred switch runs per call, in the order main menu, HUD, end menu; any other
		// flag left set runs on a later call.
		if (_switchToMainMenu)
		{
			GameController.PausePhysics();

			ShowMainMenu();
			
			_switchToMainMenu = false;
			
			return;
		}
		else if (_switchToHUD) {
			GameController.PlayPhysics();

			ShowHUD();
			
			_switchToHUD = false;
			
			return;
		}
		else if (_switchToEndMenu)
		{
			GameController.PausePhysics();

			ShowEndMenu();

			_switchToEndMenu = false;
			
			return;
		}

    }

	// reload the menus when the screen is resized
	private void OnGUI()
	{
		// A size different from the last one seen triggers a resize before drawing, so this
		// event's draw already uses the new layout.
		Vector2 _screenSize = new Vector2 (Screen.width, Screen.height);
		if (_initScreenSize != _screenSize)
		{
			_initScreenSize = _screenSize;

			Debug.Log ("Screen resize - " + Screen.width + "x" + Screen.height);

			// Resizes the scene, the stored widgets and the trailer. The level-select button,
			// number and star need no resize here, because DrawLevelSelectButtons gives them a
			// position on every draw.
			Scene.Resize();
			_mMenuBG.Resize();
			_mmTitle.Resize();
			_mmPlayButton.Resize();
			_mmMoreGamesButton.Resize ();

			_lsMenuBG.Resize();
			_lsBG.Resize();
			_lsMenuButton.Resize();
			
			_endGameDialogBG.Resize();
			_egTopFont.Resize();
            _snailStar.Resize();
            _hourGlassStar.Resize();
            _starsStar.Resize();
			_egRestartButton.Resize();
			_egMenuButton.Resize();
			_egPlayButton.Resize();

			_soundButton.Resize();
			_disabledSoundButton.Resize ();
			_helpButton.Resize();
			_restartButton.Resize();
			_levelCounter.Resize();
			_menuButton.Resize();
			_startButton.Resize();
			
			_timeCountDownBg.Resize();
			_timeCountDownStar.Resize ();
			_timeCountDownFont.Resize();
			
			_lDialogBG.Resize ();
			_lDialogLoadingText.Resize ();
			
			_hHelpTutor.Resize();
			_hHelpClose.Resize();

			_csTopFont.Resize();
			_csCreatorsFont.Resize();
			_csCreator0Font.Resize();
			_csCreator1Font.Resize();
			_csCreator2Font.Resize();
			_csCreator3Font.Resize();
			_csCreator4Font.Resize();

			_trailer.Resize ();
		}

		// Runs for every OnGUI event, so clicks are read and widgets are drawn within the same GUI
		// pass.
		DrawGUI ();
	}

	/// <summary>
	/// Returns the trailer added in InitMainMenu, or null before that has run.
	/// </summary>
	public static Trailer GetTrailer()
	{
		return _trailer;
	}

	// set a new level number
	public void SetLevel(int _level)
	{
		// Updates the HUD level text from the localized "levelCounter" entry for the given level.
		_levelCounter.SetText( Localization.GetValue ("levelCounter", _level));
	}

	/// <summary>
	/// Starts at 1 and changes only when a level or the next level is refused by
	/// ShouldBuyProVersion.
	/// </summary>
	public int GetLastLevelToLoad()
	{
		return _lastLevelToLoad;
	}

	/// <summary>
	/// Lets other code set or clear the input lock; clearing it makes buttons respond again before
	/// the 12-unit fallback would.
	/// </summary>
	public void WaitForActivate(bool _activate)
	{
		_waitForActivate = _activate;
	}
}
