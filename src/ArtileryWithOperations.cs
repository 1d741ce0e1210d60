/*
 * Gives the artillery unit its attack: each shot spawns a missile at one third of its prototype's
 * scale, aims it at a target unit and plays a sound. A new shot is allowed only when there is no
 * earlier missile or that missile is no longer flying.
 */
using System;
using UnityEngine;

public class ArtileryWithOperations : UnitWithOperations
{
    private MissileScript Missile;

    protected override void Shoot(UnitWithOperations Target)
    {
        Missile = UnityEngine.Object.Instantiate(TDPrefabManager.GetMissilePrototype(), this.gameObject.transform.position, this.gameObject.transform.rotation) as MissileScript;
        Missile.gameObject.transform.Translate(new Vector3(0, 0, 0), Space.Self);
        Missile.gameObject.transform.localScale = Missile.gameObject.transform.localScale/3;
        Missile.initMe(Target, MissileScript.ProjectileTypes.missile, false);
        AudioManager.PlayClip((AudioClip)Resources.Load("Clash/test4"));
        
    }

    protected override bool CanShoot()
    {
        // Unity's overloaded equality also treats a destroyed missile object as null, so a missile
        // that has been removed permits the next shot.
        if (Missile == null)
        {
            return true;
        }
        if (Missile != null && !Missile.IsMissileFlying())
        {
            return true;
        }
        return false;
    }
}
