/*
 * Runs one player's crossbow: Update reloads it in two stages, and Shoot fires the loaded arrow.
 * After a shot, a non-colliding dummy arrow is shown while the Naciag animation plays. Once the
 * animation has ended, the fire delay has passed and the previous live arrow is gone, the dummy is
 * replaced by a live arrow parented to this object. arrowCount is the remaining shots reported to
 * CrossbowGameControl, while arrowCountTemp also gets shots back from ArrowScript; when it reaches
 * zero the crossbow goes inactive and asks the game whether to end.
 */
using UnityEngine;

[AddComponentMenu("Belrodor/Kusze/Crossbow Controller")]
public class CrossbowController : MonoBehaviour
{
	public float fireFreq = 1.0f;
    public PlayerColor color;
    public GameObject prefab;
    public Transform crossbow;
    public AudioSource naciaganie, strzal;
    public Transform dust;
    public int hitPoints;
    public int arrowCountTemp { get; set; }
    public int arrowCount { get; set; }
    private GameObject clone, clone2;
    private CrossbowGameControl gameControler;
    private float nextShot, nextArrow;
    private Vector3 targetDir;
    public bool ArrowReady, CrossbowInactive;
    private Animation animate;
    public Transform PointsCollider;
    public Transform ItemCollider;
	/// <summary>
	/// -1 marks no previous hit, so it never matches a ring index 0 to 4.
	/// </summary>
	private int _lastHitted = -1;
	public int LastHitted { get { return _lastHitted; } set { _lastHitted = value;} }
	
	private int _hitChain = 0;
	public int HitChain { get { return _hitChain; } set { _hitChain = value;} }
	public Texture2D playerPointsTex;

    /// <summary>
    /// Method for call shoot action by player.
    /// </summary>
    public void Shoot()
    {
        if (gameControler.cannotPlay)
        {
            return;
        }

        // clone is the loaded live arrow; ArrowReady stays false between a shot and the next load.
        if (Time.time >= nextShot && clone && ArrowReady && !CrossbowInactive)
        {
            clone.transform.GetComponent<ArrowScript>().shootTime = Time.time;

            animate.Play("Strzal");
            AudioManager.PlayClip(strzal.clip);
            // The dummy reload may start 0.5 s after the shot, but a live arrow only after
            // fireFreq.
            nextShot = Time.time + fireFreq;
            nextArrow = Time.time + 0.5f;
            // The force is the negated arrow position, so it points at the world origin and grows
            // with the arrow's distance from it.
            clone.rigidbody.AddForce(-clone.transform.position * gameControler.arrowSpeed, ForceMode.Force);
            ArrowReady = false;
            arrowCount--;
            arrowCountTemp--;

            gameControler.UpdateArrowCountForPlayer(color, arrowCount);
        }
    }

    /// <summary>
    /// Retrieves game rotation speed.
    /// </summary>
    public float GetRotationSpeed()
    {
        return gameControler.GetRotationSpeed();
    }

    // Use this for initialization
    void Start()
    {
        gameControler = GameObject.Find("CrossbowGameControl").GetComponent<CrossbowGameControl>();
        animate = crossbow.gameObject.GetComponent<Animation>();
        animate.Stop();
		HitChain = 0;
		LastHitted = -1;
    }
    // Update is called once per frame
    void Update()
    {
        if (gameControler.cannotPlay)
        {
            return;
        }

        Transform tempClon = crossbow.FindChild("BALISTA/POZYCJA/arrowStick");

        if (!ArrowReady && clone2 == null && arrowCount > 0 && !CrossbowInactive && Time.time >= nextArrow)
        {
            clone2 = Instantiate(prefab, tempClon.position, tempClon.parent.parent.rotation) as GameObject;
            clone2.transform.parent = tempClon;
			clone2.transform.name = "DUMMYARROW";
			clone2.rigidbody.detectCollisions = false;
			clone2.collider.enabled = false;
			crossbow.animation["Naciag"].speed = 2;
			animate.Play("Naciag");
			AudioManager.PlayClip(naciaganie.clip);
        }

        // clone == null holds only after the previous arrow object has been destroyed, since Unity
        // compares destroyed objects equal to null.
        if (Time.time >= nextShot && !animate.IsPlaying("Naciag") && clone == null && arrowCount > 0 && !CrossbowInactive)
        {
            ArrowReady = true;
            Destroy(clone2);
            clone = Instantiate(prefab, tempClon.position, tempClon.parent.parent.rotation) as GameObject;
			transform.localScale = new Vector3(0.09f, 0.09f, 0.09f);
            clone.transform.parent = transform;
        }

        if (!GameManager.IsMiniGameFinished() && arrowCountTemp == 0 && clone == null)
        {
            Destroy(clone);
            CrossbowInactive = true;
            gameControler.CheckIfEnd();
        }
    }
}
