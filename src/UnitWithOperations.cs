/*
 * Represents a unit icon that fires at targets and plays hit and destruction effects, using
 * coroutines that run over a span of Sec seconds. Shooting and BeingHit start a coroutine only
 * when the object is active. The virtual Shoot, CanShoot and HideShootingObjects are hooks whose
 * base versions do nothing or always allow shooting. DestructOperations, when set, carries the hit
 * and destroy behavior.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnitWithOperations : MonoBehaviour
{
    /// <summary>
    /// One generator shared by all units for the 30% firing chance on each check.
    /// </summary>
    protected static System.Random Rnd = new System.Random();
    public PlaneDestruct DestructOperations;
    protected FxCriticalPlane CriticalShootObject;
    public GameObject UnitObject;
    /// <summary>
    /// ShootTime is waited out after the last check, before shooting objects are hidden; CheckTime
    /// is the interval between firing chances.
    /// </summary>
    protected float ShootTime = 1f;
    protected float CheckTime = 0.2f;

    public void Shooting(float Sec, UnitTriple Target)
    {
        if (CanShoot() && gameObject.activeSelf)
        {
            if (Target != null)
                StartCoroutine(MakeShoots(Sec, Target));
        }
    }

    public void Shooting(float Sec, Transform Target)
    {
        if (CanShoot() && gameObject.activeSelf)
        {
            if (Target != null)
                StartCoroutine(MakeShoots(Sec, Target));
        }
    }

    /// <summary>
    /// Without DestructOperations a hit is ignored, and an inactive unit only logs without starting
    /// a coroutine.
    /// </summary>
    public void BeingHit(TdObject ShootingUnit, bool Critical, float Sec, bool Destroy)
    {
        if (DestructOperations != null)
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine(MakeDamages(ShootingUnit, Critical, Sec, Destroy));
            }
            else
            {
                DebugLayer.SendLog("Unit beeing shoot, but it is inactive!!", DebugLayer.MessagePriority.LEVEL_2);
            }
        }
    }

    protected virtual void Shoot(UnitWithOperations Target)
    {
    }

    protected virtual void Shoot(Vector3 Target)
    {
    }

    protected virtual bool CanShoot()
    {
        return true;
    }

    /// <summary>
    /// Also toggles the destruct object's original plane so the two stay in step.
    /// </summary>
    public void SetActive(bool Active)
    {
        gameObject.SetActive(Active);
        if (DestructOperations != null)
            DestructOperations.planeOriginal.gameObject.SetActive(Active);
    }

    protected virtual void HideShootingObjects()
    {
    }

    /// <summary>
    /// The critical effect is created and parented once, then reused for later critical shots.
    /// </summary>
    public void CriticalShoot(Transform target)
    {
        if (!gameObject.activeSelf)
            return;
        if (CriticalShootObject == null)
        {
            CriticalShootObject = TDPrefabManager.GetCriticalEffect();
            P3Tools.AddSubObject(gameObject, CriticalShootObject.gameObject, 1f);
        }
        CriticalShootObject.initMe(transform, target);
    }

    /// <summary>
    /// Makes one firing check every CheckTime across Sec minus ShootTime. Sec 1 gives 0/0.2 + 1 = 1
    /// check, while Sec 0.5 gives -2 + 1 = -1, so the loop is skipped. The first target comes from
    /// NextActiveObject(null). A check fires at the current target with 30% chance and then
    /// advances to the next active icon. On a firing check, the volley ends if no active target is
    /// left or this unit's object is inactive.
    /// </summary>
    private IEnumerator MakeShoots(float Sec, UnitTriple target)
    {
        int CheckNumber = (int) ((Sec - ShootTime)/CheckTime) + 1;

        if (target == null)
            yield break;
        UnitWithOperations SingleTarget = target.NextActiveObject(null);
        if (SingleTarget == null)
            yield break;
        while (CheckNumber > 0)
        {
            if (CanShoot() && (Rnd.NextDouble() < 0.3))
            {
                if (SingleTarget && UnitObject.activeSelf && SingleTarget.UnitObject.activeSelf)
                {
                    Shoot(SingleTarget);
                    SingleTarget = target.NextActiveObject(SingleTarget);
                }
                else
                {
                    break;
                }
            }
            CheckNumber--;
            yield return new WaitForSeconds(CheckTime);
        }
        yield return new WaitForSeconds(ShootTime);
        HideShootingObjects();
    }

    private IEnumerator MakeShoots(float Sec, Transform Target)
    {
        int CheckNumber = (int) ((Sec - ShootTime)/CheckTime) + 1;

        if (Target == null)
            yield break;
        while (CheckNumber > 0)
        {
            if (CanShoot() && (Rnd.NextDouble() < 0.3))
            {
                if (UnitObject.activeSelf)
                {
                    var rnd = new System.Random();
                    Vector3 pos = Target.position;
                    // Aims one unit above the target and randomly -0.5, 0 or +0.5 off in x and z.
                    pos = new Vector3(pos.x + rnd.Next(-1, 2)*0.5f, pos.y + 1, pos.z + rnd.Next(-1, 2)*0.5f);
                    Shoot(pos);
                }
                else
                {
                    break;
                }
            }
            CheckNumber--;
            yield return new WaitForSeconds(CheckTime);
        }
        yield return new WaitForSeconds(ShootTime);
        HideShootingObjects();
    }

    /// <summary>
    /// A non-critical fighter hit that destroys starts a delayed destroy. A critical fighter hit or
    /// a hit from any other shooter only marks the plane. Either way, a destroying hit ends with
    /// destroyMe one second after Sec.
    /// </summary>
    private IEnumerator MakeDamages(TdObject ShootingUnit, bool Critical, float Sec, bool Destroy)
    {
        DestructOperations.ResetDestroyedFlag();
        DestructOperations.gameObject.SetActive(true);
        float totalDuration = Sec;
        if (ShootingUnit == TdObject.tdoFighter)
        {
            if (!Critical)
            {
                if (Destroy)
                    DestructOperations.DelayedDestroy(Sec, true);
            }
            else if (Destroy)
                DestructOperations.Marked = true;
        }
        else
        {
            if (Destroy)
                DestructOperations.Marked = true;
        }
        yield return new WaitForSeconds(totalDuration + 1);
        if (Destroy)
            DestructOperations.destroyMe(true);
    }
}
