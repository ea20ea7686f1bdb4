/*
 * Tracks a base's life from 1000 down to 0 and shows it on the lifebar material, whose _Cutoff
 * hides the spent part. The bar flashes between the owner's dark and light shades after each hit.
 * startGame sets the colours and refills life.
 */
using UnityEngine;

[System.Serializable]
public class StrongHold : MonoBehaviour {

	private float _life = 1000;
	private Color _lifebarDarkColor;
	private Color _lifebarLightColor;
	/// <summary>
	/// -5 keeps the first frames outside the two-second flash window.
	/// </summary>
	private long _lastHit = -5; 
	public Transform lifebar;
	public Player player;
	private float _frameColor = 0;
	private bool tookDamage = false;
		
	public virtual bool damage (float dps) {
		_life -= dps;
		if(_life < 0)
			_life = 0;
		if(dps > 0)
			_lastHit = (long) Time.time;
		changeLifeBar ();
		// Returns true once life has reached zero.
		return _life > 0 ? false : true;
	}
	
	public virtual float getLife() {
		return _life/1000f;
	}
	
	public virtual void reset() {
		_life = 1000;
		changeLifeBar();
	}
	
	public virtual void startGame () {
		changeColor ();
		reset ();
	}

	public virtual void changeLifeBar () {
		// Full life gives 0.0001 and zero life about 1, so the cutoff grows with damage.
		float rate = (1.0001f - _life  / 1000);
		lifebar.gameObject.renderer.material.SetFloat("_Cutoff", rate );
	}

	public virtual void changeColor () {
		_lifebarDarkColor = Stone.getColorFor("dark", player.getColor());
		_lifebarLightColor = Stone.getColorFor("light", player.getColor());

		lifebar.gameObject.renderer.material.color = _lifebarDarkColor ;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		float parityR = Mathf.Sin(_frameColor);
		// Flashes within 2 s of the last hit, stored as whole seconds, and after that until the
		// sine of the phase falls back near zero; then the dark colour is restored once.
		if(Time.time < (_lastHit + 2f) || parityR > 0.01f) {
			lifebar.gameObject.renderer.material.color = Color.Lerp (_lifebarDarkColor, _lifebarLightColor, parityR);
			_frameColor = (_frameColor + 0.2f) % 60;
			tookDamage = true;
		} else if(tookDamage) {
			lifebar.gameObject.renderer.material.color = _lifebarDarkColor;
			tookDamage = !tookDamage;
		}

	}
}
