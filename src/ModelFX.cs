/*
 * When play is called, plays the sound if one is set and spawns the effect at the world origin.
 */
using UnityEngine;

[System.Serializable]
public class ModelFX : MonoBehaviour {
	
	public string sound;
	public Transform specialEffect;

	public virtual void play() {
		if(sound != null)
			MusicManager.playUnique(sound);
		if(specialEffect != null)
			Instantiate(specialEffect, Vector3.zero, Quaternion.identity);
	}
}
