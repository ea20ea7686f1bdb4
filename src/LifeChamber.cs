/*
 * Each frame, places two tank transforms at fixed points of a 960×540 layout scaled by
 * MainMenu.getScreenScale and centred on the real screen, then scales them and the orthographic
 * camera to match.
 */
using UnityEngine;

[System.Serializable]
public class LifeChamber : MonoBehaviour {

	public Camera lcamera;
	public Transform tankEsquerdo;
	public Transform tankDireito;
	public int x = 0;
	
	public virtual void Update () {
		float scale = MainMenu.getScreenScale();
		// Margin left when the scaled layout is centred; scale 1 on a 1280-wide screen gives (1280
		// - 960) / 2 = 160.
		float deltaScreenWidth = -(scale * 960 - Screen.width) / 2;
		float deltaScreenHeight = -(scale * 540 - Screen.height) / 2;
		
		float leftTankX = deltaScreenWidth + 140 * scale;
		float rightTankX = deltaScreenWidth + 820 * scale;
		float tankY = deltaScreenHeight + 48 * scale;
		
		Vector3 vLeft = new Vector3(leftTankX, tankY, lcamera.nearClipPlane + 1);
		Vector3 vRight = new Vector3(rightTankX, tankY, lcamera.nearClipPlane + 1);
		tankEsquerdo.position = lcamera.ScreenToWorldPoint(vLeft);
		tankDireito.position = lcamera.ScreenToWorldPoint(vRight);
		tankEsquerdo.localScale = new Vector3(scale, scale, scale);
		tankDireito.localScale = new Vector3(scale, scale, scale);
		lcamera.orthographicSize = 5 * scale;
	}

}
