/*
 * battleGUI draws the battle HUD: both players' portraits and medal straps, a map with checkmarks
 * and arrows for the war's progress, a pause button, and a "click to start" banner that appears
 * after play stops being ready. Update runs each frame and eases the fields the two methods share.
 * The strap of the player not on turn slides up, the banner scale shrinks to 1, and each map
 * check's scale shrinks from checkSize to 1. battleGUI sets the starting values for this motion
 * (showScale, mapAnim entries, readyCooldown) when the state changes, and Update animates them.
 */
using UnityEngine;
[System.Serializable]
public class BattleGUI : MonoBehaviour {
	public BattleManager battleManager;
	public MatchingManager matchingManager;
	public GUIStyle guiStyle;
	public GUIStyle buttonStyle;
	
	public Transform portraitP1;
	public Transform portraitP2;
	private GameManager gameManager;

	/// <summary>
	/// Holds the last seen value of "player ready and table ready"; battleGUI compares against it
	/// to spot a change. readyCooldown is a Time.time in whole seconds; the banner and the strap
	/// targets wait until it has passed.
	/// </summary>
	private bool lastReady = false;
	private int readyCooldown = 0;
	/// <summary>
	/// Scale of the start banner. It is set to 3 when readiness drops and Update eases it back to
	/// 1, so the banner zooms in.
	/// </summary>
	private float showScale = 1.0f;
	
	/// <summary>
	/// Vertical offsets of the two medal straps. The target is 0 for the player on turn and -220
	/// for the other, and the Smooth value is the eased offset added to the strap's y.
	/// </summary>
	private float turn1Target;
	private float turn2Target;
	private float turn1Smooth;
	private float turn2Smooth;
	
	/// <summary>
	/// One flag and one scale per map check: indexes 0 and 1 are P1's checks (warProgress &gt; -1
	/// and &gt; 0), 2 and 3 are P2's (&lt; 1 and &lt; 0). A flag turns true on the first frame its
	/// check shows, and that sets its scale to checkSize, so the check pops from 4x down to 1x.
	/// </summary>
	private bool[] mapCheck = new bool[4];
	private float[] mapAnim = new float[] {1.0f, 1.0f, 1.0f, 1.0f};
	private float checkSize = 4; 
	
	public virtual void Awake () {
		gameManager = ((MainMenu) GetComponent(typeof(MainMenu))).gameManager;
	}
	
	public virtual void battleGUI() {
		// In single mode the opponent is the CPU player, otherwise P2.
		Player p1 = gameManager.getPlayer(Players.P1), 
			   p2;
		if (gameManager.getGameMode()==GameMode.Single)
			p2 = gameManager.getPlayer(Players.CPU);
		else
			p2 = gameManager.getPlayer(Players.P2);
		// Example: warProgress 0 shows P1's first check (> -1) and P2's first check (< 1);
		// warProgress 1 shows both P1 checks and none of P2's.
		int warProgress = battleManager.getWarProgress();
		
		// Portrait
		int av1 = p1.getAvatar();
		int av2 = p2.getAvatar();
		Texture2D p1tex = MainMenu.getBattleAvatarTextura(av1,true),
				  p2tex = MainMenu.getBattleAvatarTextura(av2,false);
		portraitP1.renderer.material.mainTexture = p1tex;
		portraitP2.renderer.material.mainTexture = p2tex;

		
		
        // Map
		GUI.DrawTexture (new Rect (280, 470-75, 400, 200), (Texture2D) Resources.Load ("Guis/mapas"));
		
		// Avatars below 2 use the "ally" strap, others "eixo"; the badass avatar overrides both.
		string medalha_1 = av1<2?"ally":"eixo";
		if (av1 == (int)AvatarType.badass) medalha_1 = "badass";
		string medalha_2 = av2<2?"ally":"eixo";
		if (av2 == (int)AvatarType.badass) medalha_2 = "badass";
		// The strap's y is 10 plus the eased offset, so it sits at 10 while its player is on turn
		// and slides toward -210 otherwise.
		GUI.DrawTexture(new Rect(20, 10+turn1Smooth, 97, 388), (Texture2D) Resources.Load("Guis/strap_medalha_"+medalha_1, typeof(Texture2D)));
		GUI.DrawTexture(new Rect(840, 10+turn2Smooth, 97, 388), (Texture2D) Resources.Load("Guis/strap_medalha_"+medalha_2, typeof(Texture2D)));
		
		GUI.DrawTexture (new Rect (-20, -20, 1000, 50), (Texture2D) Resources.Load ("Guis/HUD_barra_superior", typeof(Texture2D)));
		GUI.DrawTexture (new Rect (10, 0, 120, 60), (Texture2D) Resources.Load ("Guis/HUD_P1", typeof(Texture2D)));
		
		Texture2D t2 = (Texture2D) Resources.Load ("Guis/HUD_P2", typeof(Texture2D));
		if (gameManager.getGameMode().Equals(GameMode.Single))
			t2 = (Texture2D) Resources.Load ("Guis/HUD_CPU", typeof(Texture2D));
		GUI.DrawTexture (new Rect (830, 0, 120, 60), t2);
		
		Texture2D checkP1 = (Texture2D) Resources.Load ("Guis/HUD_check_p1", typeof(Texture2D));
		Texture2D checkP2 = (Texture2D) Resources.Load ("Guis/HUD_check_p2", typeof(Texture2D));
		Color c = GUI.color;
		// Checks are tinted with the dark shade of each player's color, and the saved GUI color c
		// is put back after both players' checks.
		GUI.color = Stone.getColorFor("dark",p1.getColor());
		if (warProgress>-1) {
			if (!mapCheck[0]) {
				mapAnim[0] = checkSize;
				mapCheck[0] = true; 
			}
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (355, 460, 60, 60), mapAnim[0]), checkP1);
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (395, 450, 60, 60), mapAnim[0]), (Texture2D) Resources.Load ("Guis/HUD_seta_CD"));
		} else
			mapCheck[0] = false;
		if (warProgress>0) {
			if (!mapCheck[1]) {
				mapAnim[1] = checkSize;
				mapCheck[1] = true; 
			}
			
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (450, 430, 60, 60),mapAnim[1]), checkP1);
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (510, 430, 60, 60),mapAnim[1]), (Texture2D)Resources.Load ("Guis/HUD_seta_DE"));
			// At game over a third P1 check is drawn on P2's first spot, scaled by mapAnim[0].
			if (MainMenu.onState((int)GUIStates.GameOver))
				GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (550, 430, 60, 60),mapAnim[0]), checkP1);
			
		} else
			mapCheck[1] = false;
	
		
		GUI.color = Stone.getColorFor("dark",p2.getColor());
		if (warProgress<1) {
			if (!mapCheck[2]) {
				mapAnim[2] = checkSize;
				mapCheck[2] = true; 
			}
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (550, 430, 60, 60),mapAnim[2]),checkP2);
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (510, 430, 60, 60),mapAnim[2]), (Texture2D)Resources.Load ("Guis/HUD_seta_ED"));
		} else
			mapCheck[2] = false;
		if (warProgress<0) {
			if (!mapCheck[3]) {
				mapAnim[3] = checkSize;
				mapCheck[3] = true; 
			}
			
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (450, 430, 60, 60), mapAnim[3]), checkP2);
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (395, 440, 60, 60), mapAnim[3]), (Texture2D) Resources.Load ("Guis/HUD_seta_DC"));
			// At game over a third P2 check is drawn on P1's first spot, scaled by mapAnim[2].
			if (MainMenu.onState((int)GUIStates.GameOver))
				GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (355, 460, 60, 60), mapAnim[2]),checkP2);
		} else
			mapCheck[3] = false;
		GUI.color = c;
		
		
		GUI.DrawTexture (new Rect (715, 5, 100, 50), (Texture2D)Resources.Load ("Guis/HUD_Pause_Buton", typeof(Texture2D)));
		GUI.DrawTexture (new Rect (145, 5, 100, 50), (Texture2D)Resources.Load ("Guis/HUD_BETA", typeof(Texture2D)));
	
		// A transparent button sits over the pause graphic drawn above it; a click adds the Pause
		// state.
		if (GUI.Button (new Rect (715, 5, 100, 50), string.Empty, buttonStyle)) {
			MainMenu.addState((int)GUIStates.Pause);
			MainMenu.playButtonSound();
		}
		// This runs only when the combined readiness flips. The cooldown is Time.time plus 3
		// seconds, or 6 if the last play was a match, or 0 after a pause, truncated to int.
		// Example: Time.time 10.7 after a match gives 16.
		if (lastReady != (
			 GameManager.isPlayerReady() && 
			matchingManager.isTableReady())
		){
			this.lastReady = 
				GameManager.isPlayerReady() &&
			 	matchingManager.isTableReady();
			int delay = 3;
			if (GameManager.getLastPlay().Equals(LastPlay.Matched))
				delay = 6;
			if (PauseGUI.wasItPaused())
				delay = 0;
			this.readyCooldown = (int)(Time.time+delay);
			// Losing readiness sets the banner to 3x so it shrinks into place; gaining readiness
			// plays the button sound instead.
			if (!lastReady)
				showScale = 3;
			else
				MainMenu.playButtonSound();
				
		}
		// The banner needs readiness lost, the cooldown passed, and MainMenu.onlyOnState true for
		// Battle. Its text waits until the scale is under 1.1.
		if (!lastReady && Time.time > readyCooldown && MainMenu.onlyOnState((int)GUIStates.Battle)) {
			GUI.DrawTexture (MainMenu.centerScaleRect(new Rect (110,540-360, 740, 180), showScale), (Texture2D)Resources.Load ("Guis/botao_asas", typeof(Texture2D)));
			if (showScale < 1.1f)
				GUI.Label (new Rect (280,540-360, 400, 170), I18n.T ("click_to_start", MatchingManager.getCurrentPlayer().ToString()), guiStyle);
		}
		
	}
	
	public virtual void Update () {
		// The strap targets and the banner scale change only after the cooldown. Lerp with
		// deltaTime times a rate is per-frame easing that gets closer each frame.
		if (Time.time > readyCooldown) {
			showScale = Mathf.Lerp(showScale, 1f, Time.deltaTime*25);
			if (!lastReady) {
				if (MatchingManager.getCurrentPlayer().Equals(Players.P1)) {
					turn1Target = 0;
					turn2Target = -220;
				} else {
					turn1Target = -220;
					turn2Target = 0;
				}
			}
		}
		// The straps ease toward their targets every frame, cooldown or not.
		turn1Smooth = Mathf.Lerp(turn1Smooth,turn1Target,Time.deltaTime*5);
		turn2Smooth = Mathf.Lerp(turn2Smooth,turn2Target,Time.deltaTime*5);
		
		// Every map check scale eases back to 1 at rate 15.
		for (int i=0; i<mapAnim.Length; i++) {
				mapAnim[i] = Mathf.Lerp(mapAnim[i], 1, Time.deltaTime*15);
		}
	}
}
