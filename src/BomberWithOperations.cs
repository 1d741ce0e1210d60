/*
 * Bomber unit with spinning propellers and a looping engine sound. Each shot drops two bombs,
 * offset to the left and right of the bomber, aimed either at a unit or at a world position.
 * Another drop is allowed while either bomb slot is empty or either bomb has stopped flying.
 */
using System;
using UnityEngine;

public class BomberWithOperations : UnitWithOperations
{
    MissileScript Missile1;
    MissileScript Missile2;
    /// <summary>
    /// Speed given to every propeller by SetPropellers; StopPropellers sets them to 0.
    /// </summary>
    public int propellersSpeed;
    
    AutoRotate[] propellers;
    public void StopPropellers()
    {
        foreach(AutoRotate propeller in propellers)
        {
            propeller.speed=0;
        }
    }

    public void SetPropellers()
    {
        foreach (AutoRotate propeller in propellers)
        {
            propeller.speed = propellersSpeed;
        }
    }

    private void Awake()
    {
        // Propellers are gathered from the children in Awake so that StopPropellers and
        // SetPropellers can use them from the start.
        propellers = GetComponentsInChildren<AutoRotate>();
    }

    private void Start()
    {
        // The looping engine sound starts when the bomber starts.
        AudioManager.PlayLooped((AudioClip)Resources.Load("Clash/test2"), UnitObject);
    }

    protected override void Shoot(UnitWithOperations Target)
    {
        Missile1 = UnityEngine.Object.Instantiate(TDPrefabManager.GetMissilePrototype(), this.gameObject.transform.position, this.gameObject.transform.rotation) as MissileScript;
        // Two bombs are spawned 0.35 units to the left and right along the bomber's local x axis.
        Missile1.gameObject.transform.Translate(new Vector3(-0.35f, 0, 0), Space.Self);
        Missile1.initMe(Target, MissileScript.ProjectileTypes.bomb, false);

        Missile2 = UnityEngine.Object.Instantiate(TDPrefabManager.GetMissilePrototype(), this.gameObject.transform.position, this.gameObject.transform.rotation) as MissileScript;
        Missile2.gameObject.transform.Translate(new Vector3(0.35f,0,0), Space.Self);
        Missile2.initMe(Target, MissileScript.ProjectileTypes.bomb, false);
    }

    /// <summary>
    /// Same two-bomb drop as the unit overload, but aimed at a fixed position.
    /// </summary>
    protected override void Shoot(Vector3 Target)
    {
        Missile1 = UnityEngine.Object.Instantiate(TDPrefabManager.GetMissilePrototype(), this.gameObject.transform.position, this.gameObject.transform.rotation) as MissileScript;
        Missile1.gameObject.transform.Translate(new Vector3(-0.35f, 0, 0), Space.Self);
        Missile1.initMe(Target, MissileScript.ProjectileTypes.bomb, false);

        Missile2 = UnityEngine.Object.Instantiate(TDPrefabManager.GetMissilePrototype(), this.gameObject.transform.position, this.gameObject.transform.rotation) as MissileScript;
        Missile2.gameObject.transform.Translate(new Vector3(0.35f,0,0), Space.Self);
        Missile2.initMe(Target, MissileScript.ProjectileTypes.bomb, false);
    }

    /// <summary>
    /// Returns false only when both bombs exist and both are still flying. Otherwise a null or
    /// landed bomb allows the next drop.
    /// </summary>
    protected override bool CanShoot()
    {
        if (Missile1 == null || Missile2 == null)
        {
            return true;
        }
        if (Missile1 != null && !Missile1.IsMissileFlying())
        {
            return true;
        }
        if (Missile2 != null && !Missile2.IsMissileFlying())
        {
            return true;
        }
        return false;
    }
}
