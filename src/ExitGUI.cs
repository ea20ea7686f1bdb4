/*
 * Draws an exit-confirmation poster with a tilted label and yes/no buttons; yes calls the game
 * manager's exit, no removes the Exit state from the main menu. Start must run first so the
 * manager is set.
 */
using System;
using UnityEngine;

[Serializable]
public class ExitGUI : MonoBehaviour
{
	private GameManager _gameManager;

	public GUIStyle textStyle;

	public ExitGUI()
	{
	}

	public virtual void Start()
	{
		MainMenu mainMenu = (MainMenu)GetComponent(typeof(MainMenu));
		_gameManager = mainMenu.gameManager;
	}

	public virtual void exitGUI()
	{
		GUI.DrawTexture(new Rect(237f, 27f, 486f, 486f), (Texture)Resources.Load("GUIS/Poster_Sair"));
		Vector2 pivot = GUI.matrix.MultiplyPoint(new Vector3(237f, 27f, 0));
		// Tilts every control drawn after this call by 7 degrees around the poster's top-left
		// corner.
		GUIUtility.RotateAroundPivot(-7f, pivot);
		GUI.Label(new Rect(290f, 188f, 200f, 40f), I18n.T("leave"), textStyle);

		if (GUI.Button(new Rect(237f, 345f, 200f, 40f), I18n.T("yes"), textStyle))
			_gameManager.exit();
		if (GUI.Button(new Rect(437f, 345f, 200f, 40f), I18n.T("no"), textStyle))
			MainMenu.removeState((int)GUIStates.Exit);
		// Rotating back by the same angle undoes the tilt, so later GUI drawing is not left
		// rotated.
		GUIUtility.RotateAroundPivot(7f, pivot);
	}

	public virtual void Main()
	{
	}
}
