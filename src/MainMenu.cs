/*
 * Runs the game's menu screens with Unity's immediate-mode GUI. It keeps the visible screens as
 * bit flags in static fields, and other code can read and change them. changeStateTo puts the
 * target flags in transitionState and starts a slide. Update advances the slide and, when it ends,
 * copies those flags into gameState. Each OnGUI pass sets a 960x540 canvas scaled and centred on
 * the screen, draws the incoming screen and then the current one sliding right, and covers the
 * unused margins with bars. The main menu also edits the player's profile (name, colour, avatar)
 * and saves it through gameManager.
 */
using UnityEngine;
using System;

/**
 * Controller for static user interfaces. Define which UIs (from menu, dialogs, and game pause)
 * and which Title should be shown, and call the abstract methods that keep UIs working.
 * It also provides some functions to work with matrix resize and slice UI effects
 */
[Serializable]
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// Update adds deltaTime*transitionTime each frame and stops at transitionTime, so a slide
	/// lasts about one second whatever this value is; at 5000 and 60 fps it grows by about 83 per
	/// frame.
	/// </summary>
	static public float transitionTime = 5000;
	
	private BattleGUI  battleGUI;
	private GameOver  gameOverGUI;
	private PauseGUI  pauseGUI;
	private CreditsGUI  creditsGUI;
	private OptionsGUI  optionsGUI;
	private ExitGUI  exitGUI;
	private RanksGUI  ranksGUI;
	private TutorialGUI  tutorialGUI;
	private PosterGUI  posterGUI;
	/// <summary>
	/// Scale of the selected-avatar marker; a unit button sets it to 2 and FixedUpdate eases it
	/// back to 1, giving a short pulse.
	/// </summary>
	private float oksize = 1;

	public GUIStyle menuStyle;
	public GUIStyle menuStyleMenor;
	public GUIStyle menuStyleMenorStroke;
	public GUIStyle menuExpStyle;
	public GUIStyle botao_sem_asas_style;
	public GUIStyle botao_asas_style;
	public GUIStyle empty_style;
	public GUIStyle rankStyle;
	public GUIStyle promotedText;
	public GUIStyle expGainStyle;
	public GUIStyle expLoseStyle;
	public GUIStyle expGainLightStyle;

	/// <summary>
	/// Bit flags of GUIStates for the screens shown now; several can be set at once, such as Battle
	/// plus Poster.
	/// </summary>
	static private int gameState = (int)GUIStates.MainMenu;
	
	static public bool inTransition = false;
	static public float transitionProgress = 0;
	/// <summary>
	/// Flags of the screens being slid in; Update copies them into gameState when the slide ends.
	/// </summary>
	static public int transitionState = 0;

	/// <summary>
	/// Holds the last result of getScreenScale; it stays -1 until that method first runs.
	/// </summary>
	static private float gScale = -1;
	
	public GameManager gameManager;
	public LearningCenter learningCenter;

	/// <summary>
	/// Index of the next expected press in checkCheat's sequence.
	/// </summary>
	public int cheatProgress = 0;

	/// <summary>
	/// Keeps the promotion sound to one play for each pending promotion; it is cleared when the
	/// player presses continue.
	/// </summary>
	private bool _promoted = false;

	/// <summary>
	/// Time in whole seconds after which Update hides the poster and starts the game.
	/// </summary>
	private long startPoster;

	private bool _firstTimeCheck = false;

	public float levFXAng = 0;

	/// <summary>
	/// Experience at the start of the gain animation; the bar counts up from it to the current
	/// value.
	/// </summary>
	private int _lastExp;
	private float _startExpTimer;
	/// <summary>
	/// True for about two seconds after a change in experience, while the bar, glow, gain label and
	/// sparks animate.
	/// </summary>
	private bool _needExpAnim = false;
	
	/**
	 * Called on the object creation. Store the Component for GUI Functions from the objects that
	 * are supposed to be shown together with the menu.
	 */
	public virtual void Awake()
	{
		// GetComponent looks only on this GameObject, so each screen component must sit on the
		// same object as the menu.
		battleGUI  = GetComponent(typeof(BattleGUI)) as BattleGUI;
		gameOverGUI  = GetComponent(typeof(GameOver)) as GameOver;
		pauseGUI  = GetComponent(typeof(PauseGUI)) as PauseGUI;
		creditsGUI = GetComponent(typeof(CreditsGUI)) as CreditsGUI;
		optionsGUI = GetComponent(typeof(OptionsGUI)) as OptionsGUI;
		exitGUI = GetComponent(typeof(ExitGUI)) as ExitGUI;
		ranksGUI = GetComponent(typeof(RanksGUI)) as RanksGUI;
		tutorialGUI = GetComponent(typeof(TutorialGUI)) as TutorialGUI;
		posterGUI = GetComponent(typeof(PosterGUI)) as PosterGUI;

		learningCenter.deactivate();
	}

	public virtual void FixedUpdate(){
		// Inside FixedUpdate Time.deltaTime is the fixed step, so at a step of 0.02 s each call
		// closes half the gap: 2, 1.5, 1.25 and so on toward 1.
		oksize = Mathf.Lerp(oksize, 1, Time.deltaTime * 25);
	}
	/**
	 * Called on each update. Advances the screen transition, starts the game once the poster
	 * time is over and plays the tutorial on the first run.
	 */	
	public virtual void Update()
	{
		if (inTransition){
			// Progress is kept in transitionTime units, so background, barraHorizontal and
			// resizeGUI divide it by transitionTime to get a fraction from 0 to 1.
			transitionProgress += Time.deltaTime * transitionTime;
			if (transitionProgress >= transitionTime){
				inTransition = false;
				// The flags being slid in replace the whole of gameState, including any flags that
				// were set outside the slide.
				setGameState((GUIStates)transitionState);
			}
		}

		// The poster flag stays on until startPoster passes; only then does the match begin.
		if (onState((int)GUIStates.Poster) && Time.time > startPoster){
			removeState((int)GUIStates.Poster);
			gameManager.startGame();
		}

		// Waits until the save data is read, then checks the first-run flag just once for the life
		// of this object.
		if (!_firstTimeCheck && DataIO.hasReadFile()){
			_firstTimeCheck = true;
			if (DataIO.isFirstTime()){
				OptionsManager.unmuteMusic();
				StartCoroutine(playTutorial());
			}

		}

	}

	public virtual System.Collections.IEnumerator playTutorial(){
		// Starts the tutorial slide a tenth of a second after the first-run check.
		yield return new WaitForSeconds(0.1f);
		changeStateTo(GUIStates.Tutorial);
	}
	
	public virtual void drawGUI(GUIStates state){
		drawGUI(state,true);
	}
	/**
	 * Set all the UIs that are visible at a moment. Basically the Title will be always visible,
	 * and the avaliable dialog or the pause screen.
	 */
	public virtual void drawGUI(GUIStates state, bool original)
	{
		if (onState((int)GUIStates.Battle,original))
		{
			battleGUI.battleGUI();
		}

		if (onState((int)GUIStates.Poster,original))
		{
			posterGUI.posterGUI();
		}
		
		if (onState((int)GUIStates.MainMenu,original))
		{
			menuGUI();
		}

		if (onState((int)GUIStates.GameOver,original))
		{
			gameOverGUI.gameOverGUI();
		}
		
		if (onState((int)GUIStates.Credits,original))
		{
			creditsGUI.creditsGUI();
		}
			
		if (onState((int)GUIStates.Pause,original))
		{
			pauseGUI.pauseGUI();
		}
				
		if (onState((int)GUIStates.Options,original))
		{
			optionsGUI.optionsGUI();
		}
		
		if (onState((int)GUIStates.Exit,original))
		{
			exitGUI.exitGUI();
		}

		if (onState((int)GUIStates.Ranks,original))
		{
			ranksGUI.ranksGUI();
		}

		if (onState((int)GUIStates.Tutorial,original))
		{
			tutorialGUI.tutorialGUI();
		}

	}
	
	public virtual void transition(){
		if (inTransition){
			// The incoming screen is drawn first with the unshifted canvas. resizeGUI(true) then
			// shifts the matrix right by the slide fraction, so the current screen drawn next in
			// OnGUI moves off to the right over it.
			drawGUI((GUIStates)transitionState,false);
			resizeGUI(true);
		}
	}
	/**
	 * Draws the current screens, the transition and the side bars.
	 */
	public virtual void OnGUI()
	{
		// resizeGUI sets the centred canvas matrix and returns the one before it, which is
		// restored before the bars are drawn in screen pixels.
		Matrix4x4 t = resizeGUI(false);

		transition();
		drawGUI((GUIStates)gameState);

		GUI.matrix = t;

		// Drawn last so the bars cover anything from the canvas that spills into the margins.
		censorScreen();
	}

	//-------------------------------------------UI/MENU-------------------------------------------

	/**
	 * UI do menu principal.
	 */
	static public void background(int state){
		// The background uses screen pixels, not the canvas matrix, and slides only while its own
		// state is current during a transition.
		Matrix4x4 t = GUI.matrix;
		if (inTransition && onState(state)){
			GUI.matrix = Matrix4x4.TRS(new Vector3((transitionProgress/transitionTime)*Screen.width,0,0),Quaternion.identity,new Vector3(1,1,1));
		} else {
			GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(1,1,1));
		}
		
		int fwidth = Screen.width;
		// Keeps a 2:1 image that covers the screen. At 1280x800, 640 < 800, so it is drawn at
		// 1600x800 and the right side is cut off.
		int fheight = (Screen.width)/2;

		if (Screen.width / 2 < Screen.height){
			fwidth = Screen.height*2;
			fheight = Screen.height;
		}

		GUI.DrawTexture (new Rect (0,0,fwidth, fheight), (Texture2D)Resources.Load ("Guis/fundo_mainscreen", typeof(Texture2D)));

		GUI.matrix=t;
	}
	public virtual void menuGUI()
	{
		background((int)GUIStates.MainMenu);

		menuGUIShapes ();
		
		menuGUIButtons();
	}

	static public Texture2D getBattleAvatarTextura(object pAvatar, bool side){

		// side true picks the left-facing ESQ image and false the DIR one.
		string sdir = side ? "ESQ": "DIR";

		// Default is the heavy photo, on the side asked for.
		string imgString = "Guis/HUD_photo_heavy_"+sdir;
		
		Texture2D texture = (Texture2D)Resources.Load(imgString, typeof(Texture2D));
		
		// object.Equals matches only a boxed int with the same value. Any other argument,
		// including an AvatarType value itself, keeps the heavy default.
		if(object.Equals(pAvatar, (int)AvatarType.infantry)){
			imgString = "Guis/HUD_photo_infantry_"+sdir;
			texture = (Texture2D)Resources.Load(imgString, typeof(Texture2D));
		}
		else if(object.Equals(pAvatar, (int)AvatarType.panzer)){
			imgString= "Guis/HUD_photo_panzer_"+sdir;
			texture = (Texture2D)Resources.Load(imgString, typeof(Texture2D));
		}
		else if(object.Equals(pAvatar, (int)AvatarType.smoker)){
			imgString = "Guis/HUD_photo_pyro_"+sdir;
			texture = (Texture2D)Resources.Load(imgString, typeof(Texture2D));
		}
		else if (object.Equals(pAvatar, (int)AvatarType.badass))
		{
			imgString = "Guis/HUD_photo_badass_" + sdir;
			texture = (Texture2D) Resources.Load(imgString, typeof (Texture2D));
		}

		return texture;
	}

	static public Texture2D getAvatarTextura(object pAvatar){
		
		// Heavy is the default; the same boxed-int matching as getBattleAvatarTextura picks the
		// others.
		Texture2D texture = (Texture2D)Resources.Load("Guis/heavy", typeof(Texture2D));

		if(object.Equals(pAvatar, (int)AvatarType.infantry)){
			texture = (Texture2D)Resources.Load("Guis/infantry", typeof(Texture2D));
		}
		else if(object.Equals(pAvatar, (int)AvatarType.panzer)){
			texture = (Texture2D)Resources.Load("Guis/panzerfaust", typeof(Texture2D));
		}
		else if(object.Equals(pAvatar, (int)AvatarType.smoker)){
			texture = (Texture2D)Resources.Load("Guis/pyro", typeof(Texture2D));
		}
		else if (object.Equals(pAvatar, (int)AvatarType.badass))
		{
			texture = (Texture2D) Resources.Load("Guis/badass_soldier_of_doom", typeof(Texture2D));
		}
		
		return texture;
	}

	public virtual bool needLeveledGUI(){
		Player p1 = gameManager.getPlayer(Players.P1);
		return p1.hasLeveled();
	}

	public virtual void leveledGUI()
	{
		Player p1 = gameManager.getPlayer(Players.P1);
		int rank = p1.getRank();

		// The glow turns one degree per OnGUI call around the screen centre in raw pixels, and the
		// second rotation undoes the first so later drawing is not turned.
		levFXAng = (levFXAng+1)%360;
		Vector2 v = new Vector2(Screen.width/2,Screen.height/2);
		GUIUtility.RotateAroundPivot(levFXAng,v);
		GUI.DrawTexture(new Rect(230,20,500,500), (Texture2D)Resources.Load("Guis/hud_brilho", typeof(Texture2D)));
		GUIUtility.RotateAroundPivot(-levFXAng,v);

		GUI.DrawTexture (new Rect(330,120,300,300), (Texture2D)Resources.Load ("Guis/hud_promovido_fundo", typeof(Texture2D)));
		GUI.DrawTexture (new Rect(435,170,90,190), (Texture2D)Resources.Load ("Guis/ranks/rank_"+rank, typeof(Texture2D)));
		GUI.DrawTexture (new Rect(400,360,160,40), (Texture2D)Resources.Load ("Guis/hud_promovido_fundo_textp", typeof(Texture2D)));

		if (GUI.Button(new Rect(350,412,258,75), I18n.T("continue") ,botao_asas_style)){
			playButtonSound();
			// levelUp is called before _promoted is cleared, so the promotion sound can play again
			// at the next promotion.
			p1.levelUp();
			_promoted = false;
		}
		
		
		GUI.Label (new Rect(330,140,300,40), I18n.T("promoted"), promotedText);
		GUI.Label (new Rect(400,360,160,40), I18n.T("rank_"+rank), rankStyle);
	}

	public virtual void menuGUIShapes(){
		GUI.DrawTexture(new Rect(490,54,415,415), (Texture2D)Resources.Load("Guis/fundo_profile", typeof(Texture2D)));

		Player p1 = gameManager.getPlayer(Players.P1);
		int avatarType = p1.getAvatar();
		
		Texture2D texture = getAvatarTextura(avatarType);
		
		GUI.DrawTexture(new Rect(545,110,350,350), texture);

		int rank = p1.getRank();
		
		string rankT = I18n.T("rank_"+rank);
		
		float lastExperience = p1.getLastExperience();
		float experience = p1.getExperience();
		
		int nextRankExp = GameManager.getNextRankExp(rank);
		
		// The inverse offset is (-y, x). After the -90 degree turn about the origin it becomes the
		// normal (x, y) centring offset, so the rank text runs vertically while staying placed on
		// the canvas.
		Matrix4x4 t = resizeGUI(inTransition && onState((int)GUIStates.MainMenu), true);
		GUIUtility.RotateAroundPivot(-90,new Vector2(0,0));
		strokeText(new Rect(-255,510,210,45), rankT, menuStyleMenor, menuStyleMenorStroke, 1);
		GUIUtility.RotateAroundPivot(90,new Vector2(0,0));
		GUI.matrix = t;

		// Avatar values below 2 use the ally strap and others use the eixo strap, with badass
		// having its own.
		string avStr = avatarType < 2 ? "ally" : "eixo";
		if (avatarType == (int)AvatarType.badass) avStr = "badass";

		GUI.DrawTexture(new Rect(553,65,60,240), (Texture2D)Resources.Load("Guis/strap_medalha_"+avStr, typeof(Texture2D)));

		GUI.DrawTexture (new Rect(558,130,50,100), (Texture2D)Resources.Load ("Guis/ranks/rank_"+rank, typeof(Texture2D)));


		GUI.DrawTexture(new Rect(547,445,300,75), (Texture2D)Resources.Load("Guis/hud_char_select", typeof(Texture2D)));

		// The marker's x is 549 + 74 per avatar value, lining up with the four unit buttons at
		// 549, 623, 697 and 771; badass has no button, so it gets no marker.
		if (avatarType < (int)AvatarType.badass)
			GUI.DrawTexture(centerScaleRect(new Rect(549+(74*avatarType),446,72,72),oksize), (Texture2D)Resources.Load("Guis/hud_OK_select_char", typeof(Texture2D)));

		// RotateAroundPivot works in screen pixels, so the canvas pivots go through the GUI matrix,
		// with its screen scale and its centring and slide offsets.
		if (_needExpAnim){
			levFXAng = (levFXAng+1)%360;
			// The pivot goes through GUI.matrix because RotateAroundPivot works in screen pixels;
			// at scale 2 with a 320 px margin, canvas (585,345) becomes (1490,690).
			Vector2 glowPivot = GUI.matrix.MultiplyPoint(new Vector3(585,345,0));
			GUIUtility.RotateAroundPivot(levFXAng,glowPivot);
			GUI.DrawTexture(new Rect(485,245,200,200), (Texture2D)Resources.Load("Guis/hud_brilho", typeof(Texture2D)));
			GUIUtility.RotateAroundPivot(-levFXAng,glowPivot);
		}

		strokeText(new Rect(520,285,125,49), I18n.T("exp"), menuStyleMenor, menuStyleMenorStroke, 1);

		GUI.DrawTexture(new Rect(520,320,125,49), (Texture2D)Resources.Load("Guis/profile_victories_color", typeof(Texture2D)));
		// Any frame in which the last and current experience differ restarts the two-second
		// animation from the last value.
		if (lastExperience != experience){
			_lastExp = (int)lastExperience;
			_needExpAnim = true;
			_startExpTimer = Time.time;
		}
		float toExp = experience;
		if (_needExpAnim)
			toExp = Mathf.Lerp(_lastExp,experience,(Time.time - _startExpTimer)/2);

		// Fill fraction of the bar; 125 of 250 gives 0.5, a 57.5 px fill out of 115.
		float extransition = toExp/nextRankExp;

		GUI.DrawTexture(new Rect(525,325,115*extransition,39), (Texture2D)Resources.Load("Guis/barrinha_dourada_xp", typeof(Texture2D)));

		float gainedExp = experience-_lastExp;
		if (_needExpAnim){
			// Positive gains get a plus sign, and losses keep their own minus; a zero gain shows
			// no sign.
			string plus = gainedExp <= 0 ? string.Empty : "+";
			Vector2 gainPivot = GUI.matrix.MultiplyPoint(new Vector3(481,311,0));
			GUIUtility.RotateAroundPivot(-30,gainPivot);
			var estyle = expGainStyle;
			if (gainedExp < 0) estyle = expLoseStyle;
			strokeText(new Rect(480,310,50,50), plus+gainedExp, estyle, expGainLightStyle, 2);
			GUIUtility.RotateAroundPivot(30,gainPivot);
			if (Time.time - _startExpTimer > 2)
				_needExpAnim = false;
		}

		GUI.Label(new Rect(520,320,125,49),Mathf.Floor(toExp)+"/"+nextRankExp, menuExpStyle);



		if (_needExpAnim && gainedExp > 0){
			// The spark frame follows the count-up, from 0 to 46. Halfway through, fire is 23 and
			// the texture is spark (24); at the end it is spark (47).
			float fire = (toExp-_lastExp)/gainedExp*46;
			string fireTex = "Guis/sparks/spark ("+Mathf.Floor(fire+1)+")";

			GUI.DrawTexture(new Rect(420+(115*extransition),295,150,150), (Texture2D)Resources.Load(fireTex, typeof(Texture2D)));
		}

		GUI.DrawTexture(new Rect(520,394,135,49), (Texture2D)Resources.Load("Guis/profile_victories_color", typeof(Texture2D)));
		
		strokeText(new Rect(520,359,135,45), I18n.T("army_color"), menuStyleMenor, menuStyleMenorStroke, 1);

		Color pcolor = p1.getColor();
		// Red is frame 0, green 1 and any other colour 2; the marker's x of 521 + 45 per frame
		// lines up with the colour buttons at 526, 571 and 616.
		int colorFrame = 0; // Vermelho
		if (pcolor == Color.red) colorFrame = 0;
		else if (pcolor == Color.green) colorFrame = 1;
		else colorFrame = 2;
		GUI.DrawTexture(new Rect(521+(45*colorFrame),398,41,40), (Texture2D)Resources.Load("Guis/bolinha_selecionada", typeof(Texture2D)));
		
		GUI.DrawTexture(new Rect(422.5f,10,550.5f,96.8f), (Texture2D)Resources.Load("Guis/botao", typeof(Texture2D)));

		string sname = GUI.TextField(new Rect(552.5f,21,290.5f,74.8f), p1.getName(), menuStyle);
		
		// An empty field is never saved, so the stored name cannot be cleared; any other edit is
		// saved on the frame it happens.
		if (sname != string.Empty && sname != p1.getName())
		{
			p1.setName(sname);
			p1.save();
		}

		// The beta badge is hidden while a slide is in progress.
		if (!inTransition){
			Vector2 betaPivot = GUI.matrix.MultiplyPoint(new Vector3(50,50,0));
			GUIUtility.RotateAroundPivot(-30,betaPivot);
			GUI.DrawTexture(new Rect (0, 25, 100, 50), (Texture2D)Resources.Load ("Guis/HUD_BETA", typeof(Texture2D)));
			GUIUtility.RotateAroundPivot(30,betaPivot);
		}
	}
	
	public virtual void menuGUIButtons()
	{
		// A pending promotion or any screen layered above the menu disables the buttons. Most
		// handlers also check onTopLayer, so a click counts only when the menu is the top layer.
		if (needLeveledGUI() || !onTopLayer((int)GUIStates.MainMenu)){
			GUI.color = new Color(1,1,1,2);
			GUI.enabled = false;
		}

		// verifica se clicou em play
		if (GUI.Button(new Rect(72,  54,384, 96), I18n.T("single_player") ,botao_asas_style) && onTopLayer((int)GUIStates.MainMenu))
			{
				playButtonSound();
				changeStateTo(GUIStates.Battle);
				// Poster is set in both the target flags and the current flags, so it shows during
				// the slide and is still set when gameState is replaced at its end.
				addState((int)GUIStates.Poster,true);
				addState((int)GUIStates.Poster);
				// The int Range gives 3 or 4, and the long cast drops the fraction, so the poster
				// lasts about three to five seconds.
				startPoster = (long)(Time.time + UnityEngine.Random.Range(3,5));
				// Runs before the game mode is set, so the opponent's colour and avatar are fixed
				// for either mode.
				checkColor();
				gameManager.getPlayer(Players.P2).setID(Players.CPU);
				gameManager.setGameMode(GameMode.Single);
			}
		
		if (GUI.Button(new Rect(72, 162,384, 96), I18n.T("multiplayer"),botao_asas_style) && onTopLayer((int)GUIStates.MainMenu) )
		{
			playButtonSound();
			changeStateTo(GUIStates.Battle);
			addState((int)GUIStates.Poster,true);
			addState((int)GUIStates.Poster);
			startPoster = (long)(Time.time + UnityEngine.Random.Range(3,5));
			checkColor();
			gameManager.getPlayer(Players.P2).setID(Players.P2);
			gameManager.setGameMode(GameMode.Versus);
		}

		
		if (GUI.Button(new Rect(72,270,384, 96), I18n.T("options") ,botao_asas_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			changeStateTo(GUIStates.Options);
			playButtonSound();
		}
		
		if (GUI.Button(new Rect(72,378,384, 96), I18n.T("credits") ,botao_asas_style) && onState((int)GUIStates.MainMenu))
		{
			playButtonSound();
			changeStateTo(GUIStates.Credits);
		}

		if (GUI.Button(new Rect(910,10,40, 40), (Texture2D)Resources.Load("Guis/HUD_Tutorial_Button", typeof(Texture2D)), menuStyle)){
			changeStateTo(GUIStates.Tutorial);
		}

		// color 1
		if (GUI.Button(new Rect(526,402,40,40), (Texture2D)Resources.Load("Guis/bolinha_vermelha", typeof(Texture2D)),empty_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			playButtonSound();
			setPlayerColor(Players.P1,Color.red);
			// The second player gets one of the two colours left, each with a one-in-two chance.
			setPlayerColor(Players.P2,UnityEngine.Random.Range(0,1f) >= .5f? Color.green: Color.blue);
		}
		// color 2
		if (GUI.Button(new Rect(571,402,40,40), (Texture2D)Resources.Load("Guis/bolinha_verde", typeof(Texture2D)),empty_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			playButtonSound();
			setPlayerColor(Players.P1,Color.green);
			setPlayerColor(Players.P2,UnityEngine.Random.Range(0,1f) >= .5f? Color.red: Color.blue);
		}
		// color 3
		if (GUI.Button(new Rect(616,402,40,40), (Texture2D)Resources.Load("Guis/bolinha_azul", typeof(Texture2D)),empty_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			playButtonSound();
			setPlayerColor(Players.P1,Color.blue);
			setPlayerColor(Players.P2,UnityEngine.Random.Range(0,1f) >= .5f? Color.red: Color.green);
		}

		// botao unit 1
		if (GUI.Button(new Rect(549,446,74,74), "", empty_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			MusicManager.playUnique("SFX/FX/yes_sir_heavy");

			// Starts the marker pulse that FixedUpdate eases back to normal size.
			oksize = 2;

			setPlayerAvatar(Players.P1,(int)AvatarType.heavy);

			checkCheat(0);
		}

		// botao unit 2
		if (GUI.Button(new Rect(623,446,74,74), "", empty_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			oksize = 2;
			setPlayerAvatar(Players.P1,(int)AvatarType.infantry);

			// checkCheat may switch the avatar to badass after setPlayerAvatar has run; then a
			// random captain line plays instead of the infantry reply.
			if (checkCheat(1))
				playCptFab();
			else
				MusicManager.playUnique("SFX/FX/yes_sir_infantry");
		}

		// botao unit 3
		if (GUI.Button(new Rect(697,446,74,74), "", empty_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			MusicManager.playUnique("SFX/FX/yes_sir_panzer");

			oksize = 2;
			setPlayerAvatar(Players.P1,(int)AvatarType.panzer);
			checkCheat(2);
		}
		
		// botao unit 4
		if (GUI.Button(new Rect(771,446,74,74), "", empty_style) && onTopLayer((int)GUIStates.MainMenu))
		{
			MusicManager.playUnique("SFX/FX/yes_sir_smoker");

			oksize = 2;
			setPlayerAvatar(Players.P1,(int)AvatarType.smoker);
			checkCheat(3);
		}
		
		// botao ranks
		if (GUI.Button(new Rect(550,100,65,172), "", empty_style) && onState((int)GUIStates.MainMenu))
		{
			playButtonSound();
			changeStateTo(GUIStates.Ranks);
		}

		GUI.enabled = true;

		// Drawn after GUI.enabled is restored, so the promotion panel's continue button stays
		// usable while the menu buttons are off.
		if (needLeveledGUI()){
			if (!_promoted){
				_promoted = true;
				MusicManager.playUnique("SFX/FX/promoted");
			}
			leveledGUI();
		}
	}

	/**
	  * Aux function that strokes a texto for better readability
	  */
	public virtual void strokeText(Rect rect, string text, GUIStyle style, GUIStyle strokeStyle, int size){
		// Four copies shifted diagonally by size pixels in the stroke style sit under the main
		// label and form an outline around it.
		GUI.Label(new Rect(rect.x-size,rect.y-size,rect.width,rect.height), text, strokeStyle);
		GUI.Label(new Rect(rect.x+size,rect.y+size,rect.width,rect.height), text, strokeStyle);
		GUI.Label(new Rect(rect.x+size,rect.y-size,rect.width,rect.height), text, strokeStyle);
		GUI.Label(new Rect(rect.x-size,rect.y+size,rect.width,rect.height), text, strokeStyle);
		GUI.Label(rect, text, style);
	}


	private void checkColor(){
		Player self = gameManager.getPlayer(Players.P1);
		Player oponent = gameManager.getPlayer(Players.P2);

		// Only a clash in colour is resolved: a red player gets a blue opponent, and any other
		// colour gets a red one.
		if (self.getColor() == oponent.getColor()){
			if (self.getColor() == Color.red) oponent.setColor(Color.blue);
			else oponent.setColor(Color.red);
		}


		// The int Range gives 0, 1 or 2. A match with the player's avatar moves on by one,
		// wrapping 2 to 0; a player avatar above 2 never matches.
		int avatar = UnityEngine.Random.Range(0,3);
		if (self.getAvatar() == avatar)
			avatar = (avatar+1)%3;

		oponent.setAvatar(avatar);
	}

	private bool checkCheat(int num){
		// The sequence of unit button indices, seven presses long, that unlocks the badass avatar.
		int[] act = {0, 1, 2, 3, 2 , 0 , 1};

		if (act[cheatProgress]==num)
			cheatProgress++;
		else{
			// A wrong press resets the count, but a press of the first index counts as a new
			// start.
			cheatProgress = 0;
			if (act[0] == num)
				cheatProgress = 1;
		}

		// The count is reset on success, so later indexing of act stays within its seven entries.
		if (cheatProgress >= act.Length){
			setPlayerAvatar(Players.P1,(int)AvatarType.badass);
			cheatProgress = 0;
			return true;
		}

		return false;
	}
	/**
	 * Pega o fator de multiplicacao do matrix
	 */
	static public float getScreenScale(){
		// Fits the 960x540 canvas inside the screen. 1920x1080 gives 2; for 2560x1080, 2.67 would
		// need 1440 rows, so the height sets it to 2.
		float widthScale = Screen.width/960f;
		
		if (540*widthScale > Screen.height)
			widthScale = Screen.height/540f;
		
		gScale = widthScale;

		return gScale;
	}

	public virtual Matrix4x4 resizeGUI(bool useTransition){
		return resizeGUI(useTransition,false);
	}
	public virtual Matrix4x4 resizeGUI(bool useTransition, bool inverse)
	{
		float fScale = getScreenScale();
		
		float actualWidth = fScale*960;
		float actualHeight = fScale*540;
		
		
		// Centring offsets; for 2560x1080 at scale 2 the canvas is 1920 wide, so x is 320 and y is
		// 0.
		float transitionVectorX = (-(actualWidth - Screen.width)/2);
		float transitionVectorY = (-(actualHeight - Screen.height)/2);
		
		Vector3 resize = new Vector3(fScale,fScale,1);
		
		Matrix4x4 t = GUI.matrix;
		
		if (useTransition){
			// Adds the slide, from 0 up to one screen width to the right, as the transition goes
			// on.
			transitionVectorX += (transitionProgress/transitionTime)*Screen.width;
		}
		
		if (inverse){
			GUI.matrix = Matrix4x4.TRS(new Vector3(-transitionVectorY,transitionVectorX,0),Quaternion.identity,resize);
		}
		else{
			GUI.matrix = Matrix4x4.TRS(new Vector3(transitionVectorX,transitionVectorY,0),Quaternion.identity,resize);
		}
		
		// Returns the matrix from before the call so callers can restore it.
		return t;
	}
	/**
	 * Tarjar
	 */
	public virtual void censorScreen(){
		float fScale = getScreenScale();
		
		float actualWidth = fScale*960;
		float actualHeight = fScale*540;
		
		
		// Uses the same centring offsets as resizeGUI, so the bars fill exactly the margins around
		// the canvas; when a margin is 0 its bars have no size.
		float transitionVectorX = (-(actualWidth - Screen.width)/2);
		float transitionVectorY = (-(actualHeight - Screen.height)/2);
		
		Matrix4x4 t = GUI.matrix;
		
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,Vector3.one);

		GUI.DrawTexture(new Rect(0,0,transitionVectorX,Screen.height), (Texture2D)Resources.Load("Guis/tarja", typeof(Texture2D)));
		GUI.DrawTexture(new Rect(Screen.width - transitionVectorX,0,transitionVectorX,Screen.height), (Texture2D)Resources.Load("Guis/tarja", typeof(Texture2D)));

		GUI.DrawTexture(new Rect(0,0,Screen.width, transitionVectorY), (Texture2D)Resources.Load("Guis/tarja", typeof(Texture2D)));
		GUI.DrawTexture(new Rect(0,Screen.height - transitionVectorY, Screen.width, transitionVectorY), (Texture2D)Resources.Load("Guis/tarja", typeof(Texture2D)));

		GUI.matrix = t;
	}

	// ------------------------- Set stuff -------------------------
	public virtual void setPlayerColor(Players pid, Color color){
		// Each setter below saves the player right after the change.
		gameManager.getPlayer(pid).setColor(color);
		gameManager.getPlayer(pid).save();
	}

	public virtual void setPlayerAvatar(Players pid, int avatar){
		gameManager.getPlayer(pid).setAvatar(avatar);
		gameManager.getPlayer(pid).save();
	}

	public virtual void setPlayerWarName(Players pid, string wname){
		gameManager.getPlayer(pid).setName(wname);
		gameManager.getPlayer(pid).save();
	}
	
	public virtual void setPlayerRank(Players pid, int rank){
		gameManager.getPlayer(pid).setRank(rank);
		gameManager.getPlayer(pid).save();
	}

	public virtual int getPlayerRank(Players pid){
		return gameManager.getPlayer(pid).getRank();
	}

	// -------------------------------------------------------------
	// ---------------------- GUI STATE STUFF ----------------------
	// -------------------------------------------------------------

	static public bool onState(int state, bool original)
	{
		// True only when every bit of state is set in the chosen flags; a state of 0 always
		// passes.
		return original ? (gameState & state) == state : (transitionState & state) == state;
	}
	
	static public bool onState(int state)
	{
		return onState(state,true);
	}

	static public bool onlyOnState(int state)
	{
		return gameState == state;
	}

	static public bool onTopLayer(int state)
	{
		// num is the position of the highest set bit of state. The test holds only when that bit
		// is set and no higher flag is, so 4 against 5 gives true and 4 against 12 gives false.
		int num = (int)(Mathf.Log(state)/Mathf.Log(2));
		return (gameState >> num) == 1;
	}
	
	static public void removeState(int state)
	{
		// XOR flips the given bits, so it clears them only if they are set.
		gameState ^=  state;
	}
	static public void addState(int state)
	{
		addState(state,false);
	}
	static public void addState(int state, bool transition)
	{
		if (transition)
			transitionState |= state;
		else
			gameState |= state;
	}
	/// <summary>
	/// Only Battle and MainMenu change the music. gameState stays as it is until Update ends the
	/// slide, so the old screens stay current meanwhile.
	/// </summary>
	static public void changeStateTo(GUIStates state)
	{
		if (state == GUIStates.Battle)
			MusicManager.playBattleMusic();
		else if (state == GUIStates.MainMenu)
			MusicManager.playMenuMusic();

		transitionState = (int)state;
		inTransition = true;
		transitionProgress = 0;
	}
	static public bool isInTransition()
	{
		return inTransition;
	}
	static public void setGameState(GUIStates state)
	{
		gameState = (int)state;
	}
	
	static public GUIStates getGameState()
	{
		return (GUIStates) gameState;
	}
	
	static public GUIStates getTransitionState()
	{
		return (GUIStates) transitionState;
	}
	
	static public Vector2 getTHeight(Texture2D texture, float width)
	{
		float sw = Screen.width;
		
		float tw = texture.width;
		float th = texture.height;
		
		float th_tw = th/tw;
		
		// width is a percentage of the screen width, and the height keeps the texture's aspect. On
		// a 1000 px screen, 20 gives 200, and a 100x50 texture becomes 200x100.
		float w = sw*(width/100);
		float h = w*th_tw;
		
		return new Vector2(w,h);
	}
	static public void textureOnWidth(float x, float y, float width, Texture2D texture)
	{
		float sw = Screen.width;
		float sh = Screen.height;
		
		// x and y are percentages of the screen width and height.
		float w = sw*(x/100);
		float h = sh*(y/100);
		
		Vector2 nMeasure = getTHeight(texture,width);
		
		GUI.DrawTexture(new Rect(w,h,nMeasure.x,nMeasure.y),texture);
		
	}
	
	/// <summary>
	/// Draws a bar half the screen high, centred vertically and 15 px past each side. It leaves its
	/// own matrix in place and returns the earlier one for the caller to restore.
	/// </summary>
	static public Matrix4x4 barraHorizontal(){
			Matrix4x4 temp = GUI.matrix;
			
			GUI.matrix = Matrix4x4.identity;
			
			float barWidth = Screen.width + 15 + 15;
			
			float barHeight = Screen.height*.5f;
			float barY = Screen.height/2 - barHeight/2;
			
			if (inTransition){
			GUI.matrix = Matrix4x4.TRS(new Vector3((transitionProgress/transitionTime)*Screen.width,0,0),Quaternion.identity,new Vector3(1,1,1));
		} else {
			GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(1,1,1));
		}
		
		GUI.DrawTexture (new Rect (-15, barY, barWidth, barHeight), (Texture2D)Resources.Load("Guis/barra_superior",typeof(Texture2D)));
		
		return temp;
	}

	static public Rect centerScaleRect(Rect rect, float scale){

		float width = rect.width*scale;
		float height = rect.height*scale;

		// Grows about the centre: (549,446,72,72) at scale 2 becomes 144x144 at (513,410).
		float rectCenterX = (width-rect.width)/2;
		float rectCenterY = (height-rect.height)/2;

		return new Rect(rect.x-rectCenterX, rect.y-rectCenterY, width, height);

	}

	static public void playButtonSound(){
		MusicManager.playUnique("SFX/FX/button");
	}

	static public void playCptFab(){
		// The int Range gives 1 to 6. The translated text of that key is used as the path of the
		// sound clip.
		string cptStr = I18n.T("cpt_fab_"+UnityEngine.Random.Range(1,7));
		Debug.Log("Play: "+cptStr);
		MusicManager.playUnique(cptStr);
	}
}
