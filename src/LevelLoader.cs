/*
 * Shows a loading poster fitted to the screen and, about three seconds after Awake, starts loading
 * scene index 1 asynchronously.
 */
using UnityEngine;
[System.Serializable]
public class LevelLoader : MonoBehaviour {

	public long startLoading;
	public AsyncOperation loader;
	
	private int posterNum;
	public virtual void Awake () {
		startLoading = (long)Time.time;
		
	}
	
	public virtual void Update () {
		// The null check starts loading only once.
		if (loader == null && Time.time > startLoading+ 3) {
			Debug.Log ("Loaded!");
			loader = Application.LoadLevelAsync(1);
		} else
			Debug.Log ("wait for it");
	}
	
	public virtual void OnGUI() {
		// Fits the 960x540 poster using the smaller scale and centres it. Example: a 1920x1200
		// screen gives scale 2 and y offset 60.
		float scaleX = Screen.width/960f;
		float scaleY = Screen.height/540f;
		float x = 0;
		float y = 0;
		Debug.Log ("scaleX: "+scaleX+"     scaley:"+scaleY);
		float scaleMin = 0;
		if (scaleX==scaleY)
			scaleMin = scaleX;
		else if (scaleX<scaleY) {
			scaleMin = scaleX;
			y = (Screen.height-540*scaleMin)/2;
			Debug.Log ("Y: "+scaleMin);
		} else {
			scaleMin = scaleY;
			x = (Screen.width-960*scaleMin)/2;
			Debug.Log ("X: "+x);
		}
		GUI.DrawTexture (new Rect (x, y, 960*scaleMin, 540*scaleMin), (Texture2D) Resources.Load ("Guis/loading/poster_0", typeof(Texture2D)));
	}
}
