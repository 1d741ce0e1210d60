/*
 * Controls one racing ship: its health starts at 100, its sailing animation and wake follow the
 * race speed, and raycasts ahead and to each side look for Obstacle objects and record their
 * danger values. Collision damage lowers health, updates the life texture and fire effect, and at
 * zero records the ship's place, removes it from ShipManager and starts a sinking coroutine. That
 * coroutine slows time, ends the race once only one ship is left, drifts the wreck backward and
 * destroys it. CompareTo orders ships by health.
 */
using UnityEngine;
using System;
using System.Collections;

public class Ship : MonoBehaviour, IComparable<Ship>
{
    private float shipLive = 100;
    public int shipID;
    bool wraked = false;
    public Texture2D brokenTexture;
    public Renderer brokenPart;
    StatkiGameController gameControl;
    public PlayerColor ShipColor = PlayerColor.Blue;
    public GameObject Ship3DModel;
    public ShipRealPosition RealPosition;
    public Transform explode;

    public GameObject shadow;

    public AudioClip zatoniecie;
    AudioSource zatoniecieSrc;

    /// <summary>
    /// These are set as side effects of IsObsticleBefore, LeftEmpty and RightEmpty, and are 0 when
    /// nothing was found.
    /// </summary>
    public int leftDanger { get; set; }
    public int rightDanger { get; set; }
    public int frontDanger { get; set; }

    public int points { get; set; }
    public ParticleSystem FireParticle;
    public ParticleSystem TrailParticle;
    public void StopAnimation()
    {
		if (Ship3DModel != null) {
			Ship3DModel.animation["statek_plynie"].speed = 0;
		}
    }

    public void PlayAnimation()
    {
        TrailParticle.startSpeed = StatkiGameController.GetCurSpeed();
    }

    void Start()
    {
        gameControl = FindObjectOfType(typeof(StatkiGameController)) as StatkiGameController;
    }

    void Update()
    {
        // Once wrecked, the sailing animation is no longer changed, so the sinking animation keeps
        // its speed of 5.
        if (wraked) return;
        // modify animation by speed
        if (Ship3DModel.animation["statek_plynie"].speed != StatkiGameController.GetCurSpeed() * 0.1f ) 
        {
            Ship3DModel.animation["statek_plynie"].speed = StatkiGameController.GetCurSpeed() * 0.1f;
        }

	
	// The wake and the floating effect are switched only when the particle's playing state has to
	// change.
	if (Ship3DModel.animation["statek_plynie"].normalizedSpeed > 0.2f ) 
        {
		if(! TrailParticle.isPlaying )
		{
			TrailParticle.Play();
			Ship3DModel.GetComponent<FloatingEffect>().enabled = true;
		}
            TrailParticle.startSpeed = StatkiGameController.GetCurSpeed() ;
	}
	else 
	{
		if(TrailParticle.isPlaying)
		{
			TrailParticle.Stop();
			Ship3DModel.GetComponent<FloatingEffect>().enabled = false;
		}
	}

    }

    public bool IsAlive()
    {
        return shipLive > 0;
    }

    public bool IsObsticleBefore()
    {
        RaycastHit hit;
        // Only the first collider within 12 units counts, so another object in front hides an
        // obstacle behind it and the method returns false.
        Physics.Raycast(transform.position, Vector3.forward, out hit, 12);
        if (hit.collider != null && hit.collider.gameObject.GetComponent<Obstacle>() != null)
        {
            frontDanger = hit.collider.gameObject.GetComponent<Obstacle>().danger;
            return true;
        }
        frontDanger = 0;
        return false;
    }

    public bool LeftEmpty()
    {
        Vector3 startPos = transform.position;
        // The side lanes are probed from 6 units left or right of the ship, out to 15 units.
        startPos.x = transform.position.x - 6;
        RaycastHit hit;
        Physics.Raycast(startPos, Vector3.forward, out hit, 15);
        if (hit.collider != null && hit.collider.gameObject.GetComponent<Obstacle>() != null)
        {
            leftDanger = hit.collider.gameObject.GetComponent<Obstacle>().danger;
            return false;
        }
        leftDanger = 0;
        return true;
    }

    public bool RightEmpty()
    {
        Vector3 startPos = transform.position;
        startPos.x = transform.position.x + 6;
        RaycastHit hit;
        Physics.Raycast(startPos, Vector3.forward, out hit, 15);
        if (hit.collider != null && hit.collider.gameObject.GetComponent<Obstacle>() != null)
        {
            rightDanger = hit.collider.gameObject.GetComponent<Obstacle>().danger;
            return false;
        }
        rightDanger = 0;
        return true;
    }

    public void StartShip()
    {
        Ship3DModel.animation.CrossFade("statek_plynie", 2.0f);
    }

    IEnumerator DestroyShip()
    {
        // This guard lets the sinking run at most once, and only during unpaused active play.
        if (GameManager.IsPaused() || GameManager.IsMiniGameFinished() || !GameManager.IsMiniGameStarted() || wraked)
            yield break;

        wraked = true;
        RealPosition.StopAllCoroutines();
        // Slow motion during the sinking; it is set back to 1 near the end of the animation. If
        // the animation stops before 0.9, it is set back to 1 when the ship is destroyed.
        Time.timeScale = 0.1f;
        transform.parent = null;
        Ship3DModel.animation["statek_ginie"].speed = 5;
        Ship3DModel.animation.CrossFade("statek_ginie", 0.5f);
        AudioManager.PlayClip(zatoniecie);
        Destroy(shadow);

        FireParticle.Stop();
        TrailParticle.Stop();

        // This ship was already removed from ShipManager in OnCollisionWithObsticle, so the check
        // counts only the ships still racing.
        if (ShipManager.OnlyOneLeft())
        {
            gameControl.EndShipRace();
        }
        while (Ship3DModel.animation.isPlaying)
        {
            if(Ship3DModel.animation["statek_ginie"].normalizedTime > 0.9f && Time.timeScale != 1)
            {
                Time.timeScale = 1;
            }
            // Time.deltaTime is scaled, so during the 0.1 slow motion the wreck drifts backward at
            // a tenth of the normal rate.
            transform.Translate(Vector3.back * (StatkiGameController.GetCurSpeed() * Time.deltaTime), Space.World);
            yield return null;
        }

        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (wraked && Time.timeScale == 0.1f)
        {
            Time.timeScale = 1;
        }
    }
    public void SetPlace()
    {
        points = gameControl.GetPlace();
    }
    public void OnCollisionWithObsticle(float damage)
    {
        if (GameManager.IsPaused() || GameManager.IsMiniGameFinished() || !GameManager.IsMiniGameStarted() || wraked)
            return;
        // Health stops at 0; for example, 20 health taking 35 damage becomes 0 and the ship sinks.
        shipLive = Mathf.Max(shipLive - damage, 0);
        if (shipLive <= 0)
        {
            // The place is taken before the ship leaves ShipManager, and the collider is turned
            // off so that no further hits arrive.
            SetPlace();
            ShipManager.DeleteFromTable();
            collider.enabled = false;
            StartCoroutine(DestroyShip());
            explode.particleSystem.Play();

        }
        SetShipLive();
        ShipManager.RearangeShipsOnTrack(RealPosition.Track);
    }

    public float GetShipLive()
    {
        return shipLive;
    }

    void SetShipLive()
    {
        // The life texture index is health divided by 10 and rounded, so life needs 11 entries;
        // RoundToInt rounds halves to even, so 45 gives index 4 and 37 also gives 4. shipID is
        // 1-based, so ship 1 updates PlayerColor 0.
        GameManager.UpdateItemTexture((PlayerColor)(shipID - 1), gameControl.life[Mathf.RoundToInt(ShipManager.GetShipByNumber(shipID - 1).shipLive / 10)]);
        // Under 25 health, the fire and broken texture appear, and nothing here removes them
        // again.
        if (shipLive < 25)
        {
            FireParticle.gameObject.SetActive(true);
            brokenPart.material.mainTexture = brokenTexture;
        }
    }
    /// <summary>
    /// Sorts healthier ships first. Ships with equal health compare as 0.
    /// </summary>
    public int CompareTo(Ship otherShip)
    {
        return otherShip.shipLive.CompareTo(shipLive);
    }

}
