/*
 * Empty component; its Start and Update hooks do nothing.
 */
using UnityEngine;

[System.Serializable]
public class Efects : MonoBehaviour {

	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
}
