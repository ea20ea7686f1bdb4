/*
 * Maps each stone type to a StoneInfo holding its class and either a DPS value or a modifier
 * effect. The map is built once on the first lookup and shared statically by every caller.
 */
using UnityEngine;
using System.Collections;

public enum stone_type
{
    infantry,
    heavy,
    bazooka,
    smoker,

    ammo,
    grenade,
    air_strike,
    reinforcements,

    tank,
    mortar,
    destroyer,
    plane,

    /// <summary>
    /// none marks a miss in GameManager.matched and has no entry, so getStone returns null for it.
    /// </summary>
    none
}

public enum class_type
{
    troop,
    modifier,
    instant_damage,
    vehicle
}

[System.Serializable]
public class StoneManager
{
    static public System.Collections.Hashtable hm = null;

    static void initStones()
    {
        // Hashtable.Add throws on a duplicate key; each type is added once, and initStones runs
        // only while hm is null.
        hm = new System.Collections.Hashtable();

        hm.Add(stone_type.infantry, new StoneInfo().setType(stone_type.infantry).setClassType(class_type.troop).setDPS(10));
        hm.Add(stone_type.heavy, new StoneInfo().setType(stone_type.heavy).setClassType(class_type.troop).setDPS(15));
        hm.Add(stone_type.bazooka, new StoneInfo().setType(stone_type.bazooka).setClassType(class_type.troop).setDPS(20));
        hm.Add(stone_type.smoker, new StoneInfo().setType(stone_type.smoker).setClassType(class_type.troop).setDPS(25));

        // Modifiers carry an effect factor instead of DPS: 1.3 for ammo and 1.5 for
        // reinforcements.
        hm.Add(stone_type.ammo, new StoneInfo().setType(stone_type.ammo).setClassType(class_type.modifier).setEfect(1.3f));
        hm.Add(stone_type.reinforcements, new StoneInfo().setType(stone_type.reinforcements).setClassType(class_type.modifier).setEfect(1.5f));

        // processStone applies these values once as instant damage, and getDPS leaves them out of
        // its sum.
        hm.Add(stone_type.grenade, new StoneInfo().setType(stone_type.grenade).setClassType(class_type.instant_damage).setDPS(100));
        hm.Add(stone_type.air_strike, new StoneInfo().setType(stone_type.air_strike).setClassType(class_type.instant_damage).setDPS(300));

        hm.Add(stone_type.tank, new StoneInfo().setType(stone_type.tank).setClassType(class_type.vehicle).setDPS(30));
        hm.Add(stone_type.mortar, new StoneInfo().setType(stone_type.mortar).setClassType(class_type.vehicle).setDPS(25));
        hm.Add(stone_type.destroyer, new StoneInfo().setType(stone_type.destroyer).setClassType(class_type.vehicle).setDPS(40));
        hm.Add(stone_type.plane, new StoneInfo().setType(stone_type.plane).setClassType(class_type.vehicle).setDPS(30));
    }

    static public StoneInfo getStone(stone_type sid)
    {
        // Built lazily on the first lookup; a missing key yields null through the as cast.
        if (hm == null) initStones();
        return hm[sid] as StoneInfo;
    }

}
