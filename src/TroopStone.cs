/*
 * Extends Stone with two extra troop models that copy the main model's looping action animation.
 * modifyWith adds them for the reinforcements modifier, and play and stop then drive them
 * alongside the main model.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TroopStone : Stone {
	public Transform troop1, troop2;
	public AnimationState troop1Animation, troop2Animation;
	
	public override IEnumerator  modifyWith(stone_type modif){
		// After 2.5 seconds, two reinforcement models are stored as troop1 and troop2, so later
		// play and stop calls cover them too.
		if (modif ==  stone_type.reinforcements){
			yield return new WaitForSeconds(2.5f);
			Transform modelI= instantiateAndAnimate("troopReinforcement1");		
			Transform modelII = instantiateAndAnimate("troopReinforcement2");	
			turnModel(modelI);
			turnModel(modelII);
			changeMaterial(modelI);
			changeMaterial(modelII);
			troop1 = modelI;
			troop2 = modelII;
		}
	}
			
	public override void stopActionAnimation(){
		// Each model's time is set to 0 and sampled before stopping, so it rests on the first
		// frame's pose.
		if (actionAnimationName != string.Empty && _instanceAnimation != null){
			_instanceAnimation.time = 0;
			_instanceModel.animation.Sample();
			_instanceModel.animation.Stop(actionAnimationName);
			if (troop1){
				troop1Animation.time = 0;
				troop1.animation.Sample();
				troop1.animation.Stop(actionAnimationName);
			}
			if (troop2){
				troop2Animation.time = 0;
				troop2.animation.Sample();
				troop2.animation.Stop(actionAnimationName);
			}
		}
		if (attack_sound != string.Empty)
			MusicManager.stop(attack_sound);
	}
	
	public override void playActionAnimation(){
		if(actionAnimationName != string.Empty)
		{
			var state = _instanceModel.animation.PlayQueued(actionAnimationName);
		
			state.wrapMode = WrapMode.Loop;
			state.time = 0;
			_instanceAnimation = state;
			if (troop1){
				state = troop1.animation.PlayQueued(actionAnimationName);
				state.wrapMode = WrapMode.Loop;
				// The random start, between 10% and 90% of the clip, keeps the troops out of step;
				// for a 2 second clip it falls between 0.2 and 1.8 seconds.
				state.time = Random.Range(0.1f,0.9f) * state.length;
				troop1Animation = state;
			}
			if (troop2){
				state = troop2.animation.PlayQueued(actionAnimationName);
				state.wrapMode = WrapMode.Loop;
				state.time =  Random.Range(0.1f,0.9f) *state.length;
				troop2Animation = state;
			}
		}
		if(attack_sound != string.Empty)
			MusicManager.playUnique(attack_sound,true);
	}

}
