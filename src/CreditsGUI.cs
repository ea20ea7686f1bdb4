/*
 * Shows five credit pages that slide over a background as the user pages with buttons, arrow keys
 * or vertical swipes, and returns to the main menu on Back or Escape. current_page runs from 0 to
 * 5, where 5 means no page is shown. creditsGUI draws each page at its _currentPosition y. While
 * only the Credits state is active, Update eases those positions: pages up to current_page move
 * toward 0, and the rest move toward 1000.
 */
using UnityEngine;
[System.Serializable]
public class CreditsGUI : MonoBehaviour {
	/// <summary>
	/// Y of each page; 540 is the bottom edge of the 960x540 layout.
	/// </summary>
	private float[] _currentPosition = new float[] 
		{ 540, 540, 540, 540, 540 };
	private float targetYShow = 0;
	private float targetYHide = 1000;
	
	/// <summary>
	/// Starts at 5, so no page is shown when the credits open.
	/// </summary>
	private int current_page = 5;
	private float startTime;
	private Vector2 startPos;
	private bool couldBeSwipe;
	/// <summary>
	/// A swipe needs more than 300 pixels of vertical travel in under 2 seconds.
	/// </summary>
	private float minSwipeDist = 300;
	private float maxSwipeTime = 2;
	
	public GUIStyle buttonStyle;
	public GUIStyle textStyle;

	/// <summary>
	/// Start positions of the touches, indexed by touch index.
	/// </summary>
	private UnityScript.Lang.Array start_sw_pos;
	
	public virtual void Start() {
		start_sw_pos = new UnityScript.Lang.Array();
	}
	public virtual void creditsGUI() {
		MainMenu.background((int)GUIStates.Credits);
		GUI.DrawTexture (new Rect (0, 0,  960, 540), (Texture2D) Resources.Load ("Guis/creditos_fundo", typeof(Texture2D)));
		
		GUI.DrawTexture (new Rect (0, 0,  960, 540), (Texture2D) Resources.Load ("Guis/creditos_dogtags", typeof(Texture2D)));
		
		int i = 0;
		for (i=0; i<5; i++)
			GUI.DrawTexture (new Rect (250, _currentPosition[i],  500, 500), (Texture2D) Resources.Load ("Guis/creditos_pag"+(i+1), typeof(Texture2D)));
		
		if (GUI.Button (new Rect (740, 540-90, 230, 70), I18n.T("back"), buttonStyle)) {
			MainMenu.changeStateTo (GUIStates.MainMenu);
			MainMenu.playButtonSound();
		}
		if (GUI.Button (new Rect (830, 250, 140, 70), I18n.T("nex"), buttonStyle))
			nextPage();
			
		if (GUI.Button (new Rect (-10, 250, 140, 70), I18n.T("prev"), buttonStyle)) 
			previousPage();
	}
	
	
	public virtual void updatePositions() {
		int i;
		if (current_page < 5) {
			for (i=0; i<=current_page ; i++)
				_currentPosition[i] = Mathf.Lerp(_currentPosition[i], targetYShow, Time.deltaTime*5);
			for (i = current_page+1; i<5; i++)
				_currentPosition[i] = Mathf.Lerp(_currentPosition[i], targetYHide, Time.deltaTime*5);
		} else
			for (i=0; i<5; i++)
				_currentPosition[i] = Mathf.Lerp(_currentPosition[i], targetYHide, Time.deltaTime*5);
	}
	
	
	public virtual void Update () {
		if (MainMenu.onlyOnState((int)GUIStates.Credits)) {
			checkForSwipe();
			checkArrows();
			if (Input.GetKeyUp(KeyCode.Escape))
				MainMenu.changeStateTo (GUIStates.MainMenu);
			updatePositions();
		}
	}
	public virtual void nextPage() {
		current_page++;
		// Wraps 5 to 0. A page that becomes shown jumps to -540, above the layout, so it drops in
		// from the top; for example, 2 -> 3 puts page index 3 at -540.
		if (current_page > 5) current_page = 0;
		if (current_page != 5) _currentPosition[current_page] = -540;
		MusicManager.play("SFX/FX/paper_flip");
	}
	
	public virtual void previousPage() {
		current_page--;
		// Wraps -1 to 5. The page just left is not moved here; updatePositions slides it down to
		// 1000.
		if (current_page < 0) current_page = 5;
		MusicManager.play("SFX/FX/paper_flip");
	}
	
	public virtual void checkForSwipe() {
		if (Input.touchCount>0) {
			for (int i = 0; i<Input.touchCount;i++) {
				Touch touch = Input.touches[i];
				// Began and Stationary restart the swipe's start point and time; Moved and Ended
				// test the swipe.
				switch (touch.phase) {
					case TouchPhase.Began:
					case TouchPhase.Stationary:
					couldBeSwipe = true;
					start_sw_pos[i] = touch.position;
					startTime = Time.time;
					break;
					case TouchPhase.Moved:
					case TouchPhase.Ended:
					swipe(i);
					break;
				}
			}
		}
	}
	
	public virtual void swipe(int i) {
		Touch swipe = Input.touches[i];
		float swipeTime = Time.time - startTime;
		Vector2 start = (Vector2) start_sw_pos[i];
		float swipeDist = swipe.position.y - start.y ; 
		
		// An upward drag (positive y) goes back and a downward drag goes forward. Clearing
		// couldBeSwipe stops one drag from paging again until the touch begins or rests once more.
		if (couldBeSwipe && 
				!(swipeTime >= maxSwipeTime) && 
				!(Mathf.Abs(swipeDist) <= minSwipeDist))  {
			if (swipeDist >= 0)
				previousPage();
			else
				nextPage();
			
			couldBeSwipe = false;
		}
	}
	
	public virtual void checkArrows() {
		if (Input.GetKeyDown(KeyCode.RightArrow))
			nextPage();
		else if (Input.GetKeyDown(KeyCode.LeftArrow))
			previousPage();
	}
}
