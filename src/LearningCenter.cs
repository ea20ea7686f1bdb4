using UnityEngine;

[System.Serializable]
public class LearningCenter : MonoBehaviour {

	public Camera learnCamera;
	public Transform videoObj;
	public GUIStyle buttonStyle;

	AudioSource _audio;
	bool _started = false;
	bool _wasOn = false;

	/// <summary>
	/// deactivate runs before videoObj is read, so a scene opening on this screen starts with the
	/// learning camera off.
	/// </summary>
	public virtual void Awake () {
		deactivate();
		_audio = videoObj.GetComponent(typeof(AudioSource)) as AudioSource;
	}
	
	public virtual void deactivate() {
		learnCamera.enabled = false;
		Camera.main.enabled = true;
	}

	public virtual void activate() {
		learnCamera.enabled = true;
	}

	public virtual void back() {
		deactivate();
		MainMenu.setGameState(GUIStates.MainMenu);
	}

	public virtual void OnGUI() {
		// Input is handled only while the Tutorial layer is on top, so Escape and the button are
		// ignored under other menus.
		if(MainMenu.onTopLayer((int)GUIStates.Tutorial)) {
			if(Input.GetKeyUp(KeyCode.Escape))
				back();

			// The rectangle is in 960x540 design coordinates.
			if(GUI.Button(new Rect(740, 450,230,70), I18n.T("back"),buttonStyle)){
				MainMenu.playButtonSound();
				back();
			}
		}
	}
}
