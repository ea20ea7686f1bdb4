/*
 * Shakes the camera about a stored origin. Intensity and decay are static, so any code can start a
 * shake through WarCamera.shake(), and Update plays it out frame by frame and also fires an
 * occasional random shake.
 */
using UnityEngine;

[System.Serializable]
public class WarCamera : MonoBehaviour {
	public Vector3 originPosition;
	public Quaternion originRotation;
	public static float shake_decay;
	public static float shake_intensity;
	
	public float _targetX;
	
	public void Awake(){
	  originPosition = transform.position;
      originRotation = transform.rotation;
      Ads.requestInterstitial();
	}
	
	public void Update(){

      	
		// A value below 0.05 out of 0 to 10 gives roughly a 0.5% chance per frame.
		if(Random.Range(0f,10f) < .05f)
			shake();
		if(shake_intensity > 0){
         transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
         transform.rotation = new Quaternion(
         originRotation.x + Random.Range(-shake_intensity,shake_intensity)*.2f,
         originRotation.y + Random.Range(-shake_intensity,shake_intensity)*.2f,
         originRotation.z + Random.Range(-shake_intensity,shake_intensity)*.2f,
         originRotation.w + Random.Range(-shake_intensity,shake_intensity)*.2f);
         // From 0.05, losing 0.002 each frame, the shake reaches the 0.002 snap-back point after
         // about 24 frames.
         shake_intensity -= shake_decay;
      	}
      	
      	if(shake_intensity <= 0.002f){
         transform.position = originPosition;
      	 transform.rotation = originRotation;
      	}
      	
		// The origin's x eases toward _targetX by a Time.deltaTime fraction of the gap each frame.
		originPosition.x = Mathf.Lerp(originPosition.x, _targetX, Time.deltaTime);
	}
	
	public static void shake(){
		
		shake_intensity = .05f;
        shake_decay = 0.002f;		
		// The explosion sound plays only in the battle state, on about 70% of shakes.
		if(MainMenu.onState((int)GUIStates.Battle) && Random.Range (0f,100.0f) < 70f) MusicManager.playUnique("SFX/FX/far_explosion");
	}
}
