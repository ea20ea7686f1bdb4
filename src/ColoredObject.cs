/*
 * Tints each renderer material every frame as its Start colour times 1.5 times color; working from
 * the stored originals stops the tint from compounding.
 */
using UnityEngine;

[System.Serializable]
public class ColoredObject : MonoBehaviour {

	public Color color;
	
	Color[] mColors;
	
	public virtual void Start () {
		Material[] materials = renderer.materials;
		mColors = new Color[materials.Length];
		for(int i = 0; i < materials.Length; i++) {
			mColors[i] = materials[i].color;
		}
	}
	
	public virtual void Update () {
		Material[] materials = renderer.materials;
		for(int i = 0; i < materials.Length; i++) {
			materials[i].color = mColors[i] * 1.5f * color;
		}
	}
}
