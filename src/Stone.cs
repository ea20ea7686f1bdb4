/*
 * A board piece owned by a player. It falls in on Awake and turns when selected and back when
 * deselected. playAnimation reveals it by spawning its model as a child, facing it by the owner's
 * side, tinting it in the owner's colours and firing its effects. playActionAnimation and
 * stopActionAnimation drive a looping action clip and sound on that spawned model, so they depend
 * on playAnimation having produced one; setPlayer must come first, because facing and colour read
 * the owner.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Stone : MonoBehaviour {

	public stone_type s_type;
	public class_type c_type;
	public string attack_sound;

	/// <summary>
	/// Cleared by select and set again by deselect, so a selected stone cannot be selected twice.
	/// </summary>
	bool _available;
	int _index;
	Vector3 startPosition;
	bool _isTurned;

	protected Transform _instanceModel;

	public Transform stone;
	public Transform model;
	public Vector3 modelPosition;
	public string actionAnimationName;
	public string animationName;
	public string animationDefault;
	private Player _player;
	public int difpos;
	protected AnimationState _instanceAnimation;
	
	public virtual void Awake () {
		this._available = true;
		this.startPosition = transform.position;
		this.stone.animation.Play("stoneFall");
	}
	
	// Update is called once per frame
	public virtual void Update () {
	}

	public virtual void setPlayer(Player player) {
		_player = player;
	}

	public virtual Player getPlayer() {
		return _player;
	}

	public virtual stone_type getStoneType() {
		return s_type;
	}

	public virtual class_type getClassType() {
		return c_type;
	}

	public virtual void specialEffects(Transform model) {
		ModelFX mfx;
		mfx = model.gameObject.GetComponent(typeof(ModelFX)) as ModelFX;

		if (mfx != null) 
			mfx.play();

	}



	/// <summary>
	/// P1's model turns right and any other player's turns left; the clip blends in on layer 2 from
	/// weight 0, and ClampForever holds its last pose.
	/// </summary>
	public virtual void turnModel(Transform model) {
		string turnModalAnimationRotate = "turnAtackLeft";
		
		if(_player.pid.Equals(Players.P1)){
			turnModalAnimationRotate = "turnAtackRight";
		}
		model.animation[turnModalAnimationRotate].layer = 2;
		model.animation[turnModalAnimationRotate].weight = 0;
		model.animation[turnModalAnimationRotate].wrapMode = WrapMode.ClampForever;
		model.animation.Blend(turnModalAnimationRotate, 1);
	}

	/// <summary>
	/// Names containing "light" get the pale shade and others the dark one, for magenta, red and
	/// green; any other colour falls back to the blue shades. StrongHold uses the same shades for
	/// its lifebar.
	/// </summary>
	public static Color getColorFor(string mname, Color c) {
		if(mname.Contains("light")) {
			return Color.magenta == c ?
				new Color (1.0f, .8f, .85f, 1f) :
					Color.red == c ?
				new Color(.956f, .480f, .480f, 1) :
					Color.green == c ?
				new Color(.666f, .933f, .733f, 1) :
				new Color (.568f, .666f, .956f, 1);
		}

		return Color.magenta == c ?
			new Color(.46f, .1f, .53f, 1) :
				Color.red == c ?
			new Color (.537f, .109f, .145f, 1) :
				Color.green == c ?
			new Color (.109f, .537f, .145f, 1) :
			new Color (.109f, .145f, .537f, 1);
	}

	/// <summary>
	/// Uses the owner's getColor, so the badass avatar's magenta applies here too.
	/// </summary>
	public virtual void changeMaterial(Transform model) {
		Material[] materials;
		materials = model.renderer.materials;
		foreach (Material m in materials) {
			m.color = getColorFor(m.name, _player.getColor());
		}
	}

	/// <summary>
	/// Spawns the model at this stone's position as its child and starts aname; returns null when
	/// no model prefab is set.
	/// </summary>
	public virtual Transform instantiateAndAnimate(string aname) {
		if(model != null) {
			Transform icopy;
			icopy = Instantiate(model, this.transform.position, Quaternion.identity)as Transform; 
			icopy.transform.parent = transform;
			icopy.animation.Play(aname);
			return icopy;
		}
		return null;
	}
	
	/// <summary>
	/// Coroutine: turns the stone back, waits half a second, then shows the model.
	/// </summary>
	public virtual IEnumerator playAnimation() {
		this.turnStone(false);
		yield return new WaitForSeconds(0.5f);
		Transform modelI = instantiateAndAnimate(animationName);
		_instanceModel = modelI;
		if(modelI != null) {
			this.turnModel(modelI);
			// The idle clip is queued to start after animationName and then loops.
			if(animationDefault != null && animationDefault != System.String.Empty) {
				AnimationState stand = modelI.animation.PlayQueued(animationDefault);
				stand.wrapMode = WrapMode.Loop;
			}
			this.changeMaterial(modelI);
			this.specialEffects(modelI);
		}
		// Starts one modifyWith coroutine per modifier that GameManager reports for the owner; the
		// base modifyWith ends at once.
		foreach(stone_type mod in GameManager.modifiersOf(_player.getID())) {
			StartCoroutine(modifyWith(mod));
		}
	}
	
	public virtual void setAvailable(bool on) {
		_available = on;
	}
	
	public virtual bool isAvailable() {
		return _available;
	}
	
	/// <summary>
	/// Returns false and changes nothing when the stone is already taken.
	/// </summary>
	public virtual bool select() {
		if(_available == true) {
			turnStone(true);
			setAvailable(false);
			return true;
		} else {
			return false;
		}
	}
	
	public virtual void deselect() {
		this.turnStone(false);
		this.setAvailable(true);
	}

	/// <summary>
	/// Repeated calls with the same value do nothing; turning back plays the same clip in reverse
	/// from its end (normalizedTime 1, speed -1).
	/// </summary>
	public virtual void turnStone(bool turn) {
		if(turn == _isTurned)
			return;

		_isTurned = turn;
		if(_isTurned) {
			stone.animation["turnStone"].normalizedTime = 0;
			stone.animation["turnStone"].speed = 1;
			stone.animation.Play("turnStone", PlayMode.StopAll);
		} else {
			stone.animation["turnStone"].normalizedTime = 1;
			stone.animation["turnStone"].speed = -1;
			stone.animation.Play("turnStone", PlayMode.StopAll);
		}
	}
	
	public virtual void setIndex(int index) {
		_index = index;
	}
	
	public virtual int getIndex() {
		return _index;
	}

	public virtual void destroyMe() {
		animation.Play("destroyStone");
	}

	public virtual void destroyStone() {
		Destroy(gameObject);
	}

	public virtual IEnumerator modifyWith(stone_type modif) {
		yield break;
	}

	/// <summary>
	/// Rewinds the action clip to time 0 and samples it before stopping, which leaves the model at
	/// the clip's first pose.
	/// </summary>
	public virtual void stopActionAnimation() {
		if(actionAnimationName != System.String.Empty && _instanceAnimation != null) {
			_instanceAnimation.time = 0;
			_instanceModel.animation.Sample();
			_instanceModel.animation.Stop(actionAnimationName);
		}
		if(attack_sound != System.String.Empty)
			MusicManager.stop(attack_sound);
	}

	/// <summary>
	/// Needs _instanceModel from playAnimation; the looping clip's state is kept so
	/// stopActionAnimation can rewind it.
	/// </summary>
	public virtual void playActionAnimation() {
		if(actionAnimationName != System.String.Empty) {
			AnimationState an = _instanceModel.animation.PlayQueued(actionAnimationName);
			an.wrapMode = WrapMode.Loop;
			an.time = 0;
			_instanceAnimation = an;
		}
		if(attack_sound != System.String.Empty)
			MusicManager.playUnique(attack_sound, true);
	}

	public virtual bool isTurned() {
		return _isTurned;
	}
}
