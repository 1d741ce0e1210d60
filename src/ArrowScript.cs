/*
 * Drives one crossbow arrow from its spawn to its removal, scoring hits on a target face for the
 * crossbow that owns it. Start picks random values that the shared CrossbowGameControl holds for
 * this shot. OnCollisionEnter either lodges the arrow in a LUDEK object, or raycasts to find which
 * ring was hit and awards points with a chain and rotation bonus. OnCollisionStay pins the arrow
 * to whatever it struck, and about a second later Update restores the target texture and removes
 * the arrow with a dust effect. The arrow needs a CrossbowController on its parent and a
 * CrossbowGameControl object in the scene.
 */
using UnityEngine;

/// <summary>
/// Arrow control script.
/// </summary>
[AddComponentMenu("Belrodor/Kusze/Arrow Script")]
public class ArrowScript : MonoBehaviour {

    public Transform dust;
    /// <summary>
    /// Set once the arrow has struck something; together with destroyArrow it gates removal in
    /// Update.
    /// </summary>
    public bool IsDestroyed;
    /// <summary>
    /// Delay in seconds between the arrow sticking and its removal; destroyArrow holds the
    /// resulting absolute time.
    /// </summary>
    private float destroyTime = 1f;
    private float destroyArrow = 0f;
    private Transform arrow;
    
    /// <summary>
    /// This gameobjects hold crossbow game control script.
    /// </summary>
    private CrossbowGameControl cgc;
    public CrossbowController cbc;
    private Quaternion rotation, rotate;
	public string colName = string.Empty;
    /// <summary>
    /// Stays true until the first scoring hit, so one arrow scores at most once.
    /// </summary>
    public bool isKnocked = true;
	public AudioSource wbicie;
	[SerializeField]
	private Material lerpedColor;
	
	/// <summary>
	/// Base points by ring index 0 to 4, for rings t6, t7, t8, t9 and t10; the bullseye is worth
	/// 20, and the same index also picks the hit texture.
	/// </summary>
	private int[] _pointsToEarn = 
	{
		6,7,8,9,20
	};
	
	public Texture hit6, hit7, hit8, hit9, hit10;
	public Texture normalTex;
	/// <summary>
	/// Target face whose texture is swapped on a hit and restored in Update.
	/// </summary>
	private Transform hittedTexture;
	
	private Color originalColour;
    public GameObject dummyArrow;
    public GameObject scorePrefab;
    public float shootTime;

    // Use this for initialization
    void Start ()
    {
        cgc = GameObject.Find("CrossbowGameControl").GetComponent<CrossbowGameControl>();
        transform.localScale = new Vector3(7, 7, 7);
        dummyArrow.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        // Chain state and point totals live on this parent controller, so all arrows of one player
        // share them.
        cbc = transform.parent.GetComponent<CrossbowController>();

        #region Random for Ludek

        // randomTimer counts spawned arrows. Inside [min, max] the flag is 0 or 1 at random, since
        // integer Random.Range excludes the upper bound; past max the counter restarts and the
        // flag keeps its last value; below min it is 0.
        if (cgc.randomTimer >= cgc.randomTimerAmountMin && cgc.randomTimer <= cgc.randomTimerAmountMax)
        {
            cgc.ifLudek = Random.Range(0, 2);
        }
        else if (cgc.randomTimer >= cgc.randomTimerAmountMax)
        {
            cgc.randomTimer = 0;
        }
        else
        {
            cgc.ifLudek = 0;
        }
        cgc.randomTimer++;

        #endregion

        #region Random target for CPU

        // Integer ranges exclude the upper bound: below 0.4 difficulty isTarget is 1 to 6, from
        // 0.4 to below 0.8 it is 3 to 6, and from 0.8 on it is 4 or 5.
        if (GameManager.GetCpuDifficult() < 0.4)
        {
            cgc.isTarget = Random.Range(1, 7);
        }
		
        if (GameManager.GetCpuDifficult() >= 0.4 && GameManager.GetCpuDifficult() < 0.8)
        {
            cgc.isTarget = Random.Range(3, 7);
        }
		
        if (GameManager.GetCpuDifficult() >= 0.8)
        {
            cgc.isTarget = Random.Range(4, 6);
        }
        #endregion
    }
	
	// Update is called once per frame
	void Update()
    {
        // destroyArrow starts at 0, so this mainly waits for IsDestroyed; after OnCollisionStay it
        // also waits one destroyTime.
        if (Time.time >= destroyArrow && IsDestroyed)
        {
            if (hittedTexture)
            {
				hittedTexture.renderer.material.mainTexture = normalTex;
            }

            Destroy(arrow.gameObject);
            Instantiate(dust, transform.position, transform.rotation);
        }
	}
	
	/// <summary>
	/// Adds the chain bonus for repeat hits on the same ring, then the rotation bonus, then caps
	/// the total. Example: a second straight hit on ring 1 gives 7 + 1 × 3.5 = 10.5; at rotation
	/// speed 60 or more that becomes × 1.5 = 15.75, truncated to 15.
	/// </summary>
	private int CalculatePointsForPlayer(int target)
	{
		const int extraRotationThreshold = 60;
		
		float earnedPoints = _pointsToEarn[target];
		
		// Is this player the same as previous? Bonus for his multichain!
		if (cbc.LastHitted == target)
		{
			// LastHitted starts at -1, so the first hit never counts as a repeat; each further
			// repeat raises the bonus by another half of the base.
			cbc.HitChain++; // Yes it is
			earnedPoints += cbc.HitChain * (earnedPoints * 0.5f);
		}
		else
		{			
			cbc.LastHitted = target; // No it is not
			cbc.HitChain = 0;
		}
		
		// Did target hit in extra rotation speed? He has bonus for it!
		if (cbc.GetRotationSpeed() >= extraRotationThreshold)
		{
			earnedPoints *= 1.5f;
		}
		
	    // 5. Upewniamy się, że gracz nie zarobił na starcie za dużo punktów (gdyby multichain okazał się zbyt imba).
		if (earnedPoints > _pointsToEarn[target] + 99)
			earnedPoints = _pointsToEarn[target] + 99;
		
		// The cap keeps the bonus at 99 or less, which the two-digit popup in SetPoints depends
		// on.
		return (int)earnedPoints;
	}
	
	/// <summary>
	/// Spawns the base score popup and, when the bonus is positive, a second bonus popup; the pair
	/// are pushed further apart when a number has two digits. Example: base 7 with bonus 8 shifts
	/// each by 0.225, and base 20 shifts each by 0.30.
	/// </summary>
	private void InstantiatePointsTXT(int score, int bonus)
	{
		Vector3 aboveTargetPos = transform.position + new Vector3(0, 1, 0);
		Quaternion rotation = transform.rotation * Quaternion.Euler(90, 270, 0);
		GameObject scorePopup = Instantiate(cgc.P1Points, aboveTargetPos, rotation) as GameObject;
		GameObject bonusPopup = null;
		
		if (bonus > 0)
		{
			bonusPopup = Instantiate(cgc.P1Points, aboveTargetPos, rotation) as GameObject;
		}
		
		if (bonus > 0)
		{
			if (score < 10)
			{
				if (bonus < 10)
				{
					scorePopup.transform.Translate(Vector3.left * 0.225f);
					bonusPopup.transform.Translate(Vector3.right * 0.225f);
				}
				else
				{
					scorePopup.transform.Translate(Vector3.left * 0.25f);
					bonusPopup.transform.Translate(Vector3.right * 0.25f);
				}
			}
			else
			{
				scorePopup.transform.Translate(Vector3.left * 0.30f);
				bonusPopup.transform.Translate(Vector3.right * 0.30f);
			}
			
			SetPoints(bonusPopup, bonus, true);
        }
		
		SetPoints(scorePopup, score, false);
	}
	
	/// <summary>
	/// Recolors the digit meshes with the player's texture and shows one or two digits; bonus
	/// popups also get a plus sign. Callers pass a base of at most 20 or a bonus capped at 99, so
	/// two digits are enough.
	/// </summary>
	private void SetPoints(GameObject pointsGameObject, int score, bool showSing)
	{
		if (showSing)
		{
			pointsGameObject.GetComponent<PointsTXT>().PokazPlus();
			pointsGameObject.GetComponent<PointsTXT>().myTrDigit1anim.transform.FindChild("cyfra_plus").renderer.material.mainTexture = cbc.playerPointsTex;
		}
	
		if (score < 10)
		{
			if (pointsGameObject.GetComponent<PointsTXT>().transform.FindChild("oTXTanimCYFRA1/gCYFRA_anim/cyfra_" + score.ToString()) != null)
				pointsGameObject.GetComponent<PointsTXT>().transform.FindChild("oTXTanimCYFRA1/gCYFRA_anim/cyfra_" + score.ToString()).renderer.material.mainTexture = cbc.playerPointsTex;
			
			pointsGameObject.GetComponent<PointsTXT>().pokazWynik(1, score, 0, 0);
		}
		else
		{
			// Splits tens and units: 15 gives digit1 = (15 - 5) / 10 = 1 and digit2 = 5.
			int digit1 = (score - score % 10) / 10;
			int digit2 = score % 10;
			
			pointsGameObject.GetComponent<PointsTXT>().transform.FindChild("oTXTanimCYFRA1/gCYFRA_anim/cyfra_" + digit1.ToString()).renderer.material.mainTexture = cbc.playerPointsTex;
			pointsGameObject.GetComponent<PointsTXT>().transform.FindChild("oTXTanimCYFRA2/gCYFRA_anim/cyfra_" + digit2.ToString()).renderer.material.mainTexture = cbc.playerPointsTex;
			
			pointsGameObject.GetComponent<PointsTXT>().pokazWynik(2, digit1, digit2, 0);
		}
	}
	
	void OnCollisionEnter(Collision collision)
    {
		// Only the first contact is inspected, and its collider name decides the branch.
		colName = collision.contacts[0].otherCollider.name;

        if (colName != "pCube2" && !colName.Contains("LUDEK"))
        {
			AudioManager.PlayClip(wbicie.clip);
        }

        // A LUDEK hit leaves a non-colliding copy of the arrow attached to that object, removes
        // this arrow, and gives the shot back to arrowCountTemp, which the crossbow checks before
        // going inactive.
        if (colName.Contains("LUDEK"))
        {
            GameObject clone = Instantiate(dummyArrow, transform.position, transform.rotation) as GameObject;
			clone.transform.parent = collision.contacts[0].otherCollider.transform;
            Destroy(gameObject);

            IsDestroyed = true;
            Instantiate(dust, collision.contacts[0].otherCollider.transform.position,
                        collision.contacts[0].otherCollider.transform.rotation);

            cbc.arrowCountTemp++;
        }
		
		RaycastHit hit;
		
		// Casts 1 unit along the arrow's -right axis to find the ring collider in front of it;
		// scoring needs the hit within 0.5 units, an arrow not yet scored, and play allowed.
		if (Physics.Raycast(transform.position, -transform.right, out hit, 1.0f))
		{
			if (hit.distance <= 0.5f && isKnocked && !cgc.cannotPlay)
			{
				if (!colName.Contains("LUDEK"))
				{
					// Rings are looked up two levels under the target root, whose Tarcza child
					// holds the face texture; on a LUDEK hit the previous hittedTexture is kept.
					hittedTexture = hit.collider.transform.parent.parent.FindChild("Tarcza");
				}
	
				if (hittedTexture)
				{
					// A ring name outside the list leaves index 0, which scores as the 6 ring.
					int target = 0;
					if (hit.collider.name == "t6" || hit.collider.name == "t61")
					{
						target = 0;
						hittedTexture.renderer.material.mainTexture = hit6;
					}
					
					if (hit.collider.name == "t7" || hit.collider.name == "t71")
					{
						target = 1;
						hittedTexture.renderer.material.mainTexture = hit7;
					}
					
					if (hit.collider.name == "t8" || hit.collider.name == "t81")
					{
						target = 2;
						hittedTexture.renderer.material.mainTexture = hit8;
					}
					
					if (hit.collider.name == "t9" || hit.collider.name == "t91")
					{
						target = 3;
						hittedTexture.renderer.material.mainTexture = hit9;
					}
					
					if (hit.collider.name == "t10" || hit.collider.name == "t101")
					{
						target = 4;
						cgc.bullseye.Play();
						hittedTexture.renderer.material.mainTexture = hit10;
					}
					
					// Cleared before scoring so later contacts of the same arrow do not score
					// again.
					isKnocked = false;
					
					// 4. Liczymy punkty
					int earnedPoints = CalculatePointsForPlayer(target);
					
					// 6. Dodajemy končové punkty do stanu gracza
					cbc.hitPoints += earnedPoints;

					cgc.UpdatePoints();
					// The popups show the base and, separately, the extra earned over it.
					InstantiatePointsTXT(_pointsToEarn[target], earnedPoints - _pointsToEarn[target]);
				}
			}
		}
    }

    private void OnCollisionStay(Collision collision)
    {
		string otherName = collision.contacts[0].otherCollider.name;
		
        // Anything but pCube2, LUDEK objects and other arrows pins the arrow: it is parented to
        // the hit object and made kinematic, and its removal is rescheduled one destroyTime after
        // each such call.
        if (otherName != "pCube2" && !otherName.Contains("LUDEK") && !otherName.Contains("STRZALA") && !otherName.Contains("DUMMYARROW"))
        {
            arrow = collision.contacts[0].thisCollider.transform;
            destroyArrow = Time.time + destroyTime;
            IsDestroyed = true;
            transform.parent = collision.contacts[0].otherCollider.transform;
            rigidbody.isKinematic = true;
        }
    }

	/// <summary>
	/// Restores the per-shot fields to their starting values; Unity calls Reset in the editor when
	/// the component is added or reset.
	/// </summary>
	private void Reset()
	{
		colName = string.Empty;
        isKnocked = true;
        destroyTime = 1f;
        destroyArrow = 0f;
	}
}
