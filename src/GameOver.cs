/*
 * winner records the winning player and experience, resets the static animation state and plays
 * victory or defeat music. gameOverGUI then fades in a backdrop and eases one or two tilted
 * posters into place. The left poster shows victory only if P1 won; outside single mode, a right
 * poster shows the opposite result. The animation state is static, so winner or initAnimation must
 * run before gameOverGUI for the posters to start below the screen.
 */
using UnityEngine;
[System.Serializable]
public class GameOver : MonoBehaviour {
	
	
	[System.NonSerialized]
	private static Players winnerPid;
	[System.NonSerialized]
	private static int experience;
	[System.NonSerialized]
	private static GameMode gameMode;
	private GameManager gameManager;
	
	[System.NonSerialized]
	private static float leftAngle;
	[System.NonSerialized]
	private static Vector3 leftPos;
	[System.NonSerialized]
	private static float rightAngle;
	[System.NonSerialized]
	private static Vector3 rightPos;
	[System.NonSerialized]
	private static Color backColor;
	
	private Vector3 vsPos = new Vector3(50,70,1);
	private Vector3 singlePos = new Vector3(250,70,1);
	
	public GUIStyle guiStyle;
	public GUIStyle promotedText;
	public GUIStyle rankStyle;
	
	public virtual void Awake () {
		gameManager = ((MainMenu) GetComponent(typeof(MainMenu))).gameManager;
	}
	
	public virtual void gameOverGUI() {
		Color c = GUI.color;
		// The backdrop's alpha eases from 0 toward 0.5.
		backColor = Color.Lerp(backColor, new Color(1,1,1,0.5f), Time.deltaTime);
		GUI.color = backColor;
		GUI.DrawTexture (new Rect (0,0,960,540), (Texture2D) Resources.Load ("Guis/tarja", typeof(Texture2D)));
		GUI.color = c;
		Player p = gameManager.getPlayer(winnerPid);
			
		int rank =	p.getRank();
		// A player without a name gets the enum name of the winner's id.
		if (p.getName()==string.Empty || p.getName()==null)
			p.setName ( winnerPid.ToString());
		if (p.hasLeveled())
			rank --;
		
		leftAngle = Mathf.Lerp(leftAngle, -5, Time.deltaTime*1);
		Vector3 middlePos = vsPos;
		if (gameManager.getGameMode().Equals(GameMode.Single))
			middlePos = singlePos;
		// Single mode centres the lone poster at x 250 instead of 50.
		leftPos = lerpV3(leftPos, middlePos, 1.5f);
		Texture2D win_poster = (Texture2D)Resources.Load("Guis/"+I18n.T("poster_victory"));
		Texture2D def_poster = (Texture2D)Resources.Load("Guis/"+I18n.T("poster_defeat"));

		drawRotate(new Rect(leftPos.x,leftPos.y, 400, 400), (!winnerPid.Equals(Players.P1))?def_poster:win_poster, leftAngle, new Vector2(0.5f,0.5f));
		if (!gameManager.getGameMode().Equals(GameMode.Single)) {
			rightAngle = Mathf.Lerp(rightAngle, 5, Time.deltaTime*1);
			rightPos = lerpV3(rightPos, new Vector3(510,0,1), 1.5f);
			drawRotate(new Rect(rightPos.x,rightPos.y, 400, 400), (winnerPid.Equals(Players.P1))?def_poster:win_poster, rightAngle, new Vector2(0.5f,0.5f));
		}
	}
	
	public virtual void drawRotate(Rect rect, Texture2D texture, float angle, Vector2 pivot) {
		// The pivot is that share of the rect, e.g. its centre for 0.5, taken through the GUI matrix
		// into the screen pixels that RotateAroundPivot works in.
		Vector3 pivotVector = GUI.matrix.MultiplyPoint(new Vector3(rect.x + rect.width*pivot.x , rect.y + rect.height*pivot.y, 1));
			
		GUIUtility.RotateAroundPivot(angle, pivotVector);
		GUI.DrawTexture(rect, texture);
			
		// Rotating back by -angle undoes the GUI matrix change, so later draws are not tilted.
		GUIUtility.RotateAroundPivot(-angle, pivotVector);
	}
	
	/// <summary>
	/// Lerps each component separately with t = deltaTime * multiplier.
	/// </summary>
	public virtual Vector3 lerpV3(Vector3 value, Vector3 target, float multiplier) {
		float x,y,z;
		x = Mathf.Lerp(value.x, target.x, Time.deltaTime*multiplier);
		y = Mathf.Lerp(value.y, target.y, Time.deltaTime*multiplier);
		z = Mathf.Lerp(value.z, target.z, Time.deltaTime*multiplier);
		return new Vector3(x,y,z);
	}
	/// <summary>
	/// Posters start at y 700, below the 540-high layout, tilted opposite to their resting angles
	/// of -5 and 5.
	/// </summary>
	public static void initAnimation () {	
		leftAngle = 10;
		rightAngle = -10;
		leftPos = new Vector3(480,700,1);
		rightPos = new Vector3(80,700,1);
		backColor = new Color(1,1,1,0);
	}
	
	public static void winner (Players pid,int exp) {
		winnerPid = pid;
		experience = exp;
		initAnimation();
		
		if (winnerPid.Equals(Players.P1))
			MusicManager.playVictoryMusic();
		else
			MusicManager.playDefeatMusic();
	} 
}
