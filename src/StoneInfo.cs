/*
 * Fluent holder for a stone's type, class, flat DPS bonus and efect multiplier, whose process
 * returns (base + DPS) * efect. efect starts at 1, so an unset multiplier leaves the sum
 * unchanged; for example, base 10, DPS 5 and efect 2 give 30.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StoneInfo {

	private stone_type type;
	
	private float efect;

	private float DPS;

	private class_type classType;
	
	public StoneInfo() {
		this.efect = 1;
	}
	
	public virtual float process(float @base) {
		return (@base + this.DPS) * this.efect;
	}
	
	public virtual stone_type getType() {
		return type;
	}
	
	public virtual StoneInfo setType(stone_type type) {
		this.type = type;
		return this;
	}

	public virtual class_type getClassType() {
		return classType;
	}

	public virtual StoneInfo setClassType(class_type classType) {
		this.classType = classType;
		return this;
	}
	
	public virtual StoneInfo setEfect(float efect) {
		this.efect = efect;
		return this;
	}

	public virtual float getDPS() {
		return DPS;
	}

	public virtual StoneInfo setDPS(float DPS) {
		this.DPS = DPS;
		return this;
	}

}
