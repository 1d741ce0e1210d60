/*
 * Moves one flower light along a waypoint path in a timing race. A ghost scale grows every frame.
 * A press, either from a player calling OnPress or from AIPlay for a computer flower, turns the
 * current size into forward speed and resets the size. Speed keeps decaying toward minSpeed, which
 * is negative past the first waypoint, so the flower slides back unless it keeps pressing well.
 * Start gives each waypoint a LineRenderer, and Update stretches the current segment to the
 * flower. Reaching the last waypoint calls OnFinish, which reports to FlowerGameManager. Update
 * relies on the waypoints and line that Start sets up.
 */
using UnityEngine;
using System.Collections;

public class FlowerPlayer : MonoBehaviour {


	public int ID;
	/// <summary>
	/// Found by type search in Start. It supplies the score, AI level and backward mode, and it
	/// receives finish reports.
	/// </summary>
	FlowerGameManager flowerGameManager;
	public int place;
	public Transform ghost;
	public int points;
	public Texture texture;
	public GameObject txtFlower;

	/// <summary>
	/// Ghost scale. It grows in Update, wraps to 0 at maxSize, and is converted into speed by
	/// OnPress.
	/// </summary>
	float size;
	float resizeSpeed = 200f;
	float maxResizeSpeed = 200f;
	public bool isFinished{ get; set;}
	float maxSize = 200f;
	Vector3 target;
	/// <summary>
	/// Starts at 5. The first OnTargetChange made below waypoint 5 raises it to 80, and nothing in
	/// this class lowers it again.
	/// </summary>
	float pushBackForce = 5f;
	/// <summary>
	/// Speed that the decay aims for once past the first waypoint. A negative value makes the
	/// flower drift backward. SetMinSpeed replaces it.
	/// </summary>
	float minSpeed = -20f;
	bool tap;
    /// <summary>
    /// Size threshold at which AIPlay presses. It is rerolled by randomize after every AI press and
    /// on every size wrap.
    /// </summary>
    int rand;
    Vector3 lastPosition;
    public Color pathColor = Color.white;
    float distanceTraveled;
    int distancePoints;
    float progress;
    float speed;
	float speedRatio = 0.003f;

	public WaypointsDraw waypointContainer;
	Transform[] waypoints;
	int currentWaypoint;
	
	float min;
	float max;
	LineRenderer line;
	public Material material;
	Color color;

    void Start()
    {
        flowerGameManager = FindObjectOfType(typeof(FlowerGameManager)) as FlowerGameManager;
        color = pathColor;
		foreach(Renderer rend in txtFlower.GetComponentsInChildren<Renderer>())
		{
			rend.material.mainTexture = texture;
		}
        //light random flicker
        min = GetComponent<Light>().intensity-1f;
        max = GetComponent<Light>().intensity+1f;
		//path init
		waypoints = waypointContainer.GetWaypoints();
		// currentWaypoint is still 0 here, so the flower starts on the first waypoint.
		transform.position = waypoints[currentWaypoint].position;
		StartCoroutine(Flicker());
		for(int i = 0; i<waypoints.Length; i++)
		{
			// Every waypoint gets a zero-length line. Update later moves point 1 of the current
			// segment's line to follow the flower.
			waypoints[i].gameObject.AddComponent<LineRenderer>();
			waypoints[i].GetComponent<LineRenderer>().SetVertexCount(2);
			waypoints[i].GetComponent<LineRenderer>().SetPosition(0, waypoints[i].transform.position);
			waypoints[i].GetComponent<LineRenderer>().SetPosition(1, waypoints[i].transform.position);
			waypoints[i].GetComponent<LineRenderer>().SetWidth(15f,15f);
			waypoints[i].GetComponent<LineRenderer>().material = material;
			waypoints[i].GetComponent<LineRenderer>().SetColors(color,color);
		}
		// The first segment fades in from black.
		waypoints[0].GetComponent<LineRenderer>().SetColors(Color.black, color);
		line = waypoints[currentWaypoint].GetComponent<LineRenderer>();
	}

	public void SetMinSpeed(float val)
	{
		minSpeed = val;
	}

	// Update is called once per frame
	void Update () 
	{
		if (GameManager.IsMiniGameFinished() || GameManager.IsPaused() || !GameManager.IsMiniGameStarted())
		{
			return;
		}
		if(isFinished)
		{
			return;
		}
		// resizeSpeed eases toward the current tier's maximum at 25 per second, so a tier change
		// ramps in gradually.
		resizeSpeed = Mathf.MoveTowards(resizeSpeed, maxResizeSpeed, Time.deltaTime*25f);
        size+=Time.deltaTime*resizeSpeed;
		line.SetPosition(1, transform.position);
        // At 200 per second the size reaches 200 after one second and wraps. A missed press costs
        // 15 speed, but only when speed is already at least 15.
        if(size>=maxSize)
		{
            rand = randomize();
            size = 0;
            if(speed>=15f)
            {
                speed -= 15f;
            }
		}
		ghost.localScale = new Vector3(size, size, size);
        distancePoints = (int)distanceTraveled;
        // Distance maps to a 0–100 percentage. For example, 975 traveled gives 50 points.
        progress = (distanceTraveled / 1950) * 100;
        progress = Mathf.Clamp(progress, 0, 100);
        points = (int)progress;
		// Past waypoint 22, speed is floored at 40 before this frame's decay, so the flower keeps
		// moving forward near the end.
		if(currentWaypoint>22 && speed < 40f)
		{
			speed = 40f;
		}
		//too far? push player back!
		if(currentWaypoint>0)
		{
	        speed = Mathf.MoveTowards(speed, minSpeed, Time.deltaTime*pushBackForce);
		}else{
	        speed = Mathf.MoveTowards(speed, 0f, Time.deltaTime*pushBackForce);
		}

		// The position is saved before the move so that DistanceTraveled measures only this
		// frame's step.
		lastPosition = transform.localPosition;

        // Positive speed heads to the current waypoint. Negative speed heads back to the previous
        // one, using the absolute value as the step size.
        if (speed > 0)
		{
			target = waypoints[currentWaypoint].position;
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		} else if (currentWaypoint > 0){
			target = waypoints[currentWaypoint-1].position;
			transform.position = Vector3.MoveTowards(transform.position, target, -speed * Time.deltaTime);
		}
        DistanceTraveled();

		// Within one unit counts as arrival. Going forward reveals and tints the waypoint, then
		// advances. Going backward hides the current waypoint and steps back. A forward arrival at
		// the last waypoint finishes the race.
		if ((target-transform.position).magnitude < 1)
		{
			if (speed > 0)
			{
				if (currentWaypoint < waypoints.Length-1)
				{
					waypoints[currentWaypoint].gameObject.renderer.enabled = true;
					waypoints[currentWaypoint].gameObject.renderer.material.SetColor("_TintColor", pathColor);
					currentWaypoint += 1;
					OnTargetChange();
				} else {
					if(!isFinished)
					OnFinish();
				}
			}	else if (currentWaypoint > 0)
			{
				waypoints[currentWaypoint].gameObject.renderer.enabled = false;
				currentWaypoint -= 1;
				OnTargetChange();
			}
		}
	}

	void OnFinish()
	{
		isFinished = true;
		StartCoroutine(LightOff(gameObject.GetComponent<Light>().intensity, 2f));
		// The manager's score replaces the progress-based points. Update returns early once
		// isFinished is set, so it does not overwrite this.
		points = flowerGameManager.GetScore();
		flowerGameManager.PlayFlower(ID);
		ghost.renderer.enabled = false;
		txtFlower.transform.FindChild("OK").renderer.enabled = false;
		txtFlower.transform.FindChild("GREAT").renderer.enabled = false;
		txtFlower.transform.FindChild("PERFECT").renderer.enabled = false;
        flowerGameManager.CheckFinishCondition();

	}

	/// <summary>
	/// Fades the light and hides the labels for a flower that has not finished. It leaves
	/// isFinished unchanged.
	/// </summary>
	public void ifNotFinished()
	{
		if(!isFinished)
		{
			StartCoroutine(LightOff(gameObject.GetComponent<Light>().intensity, 2f));
			txtFlower.transform.FindChild("OK").renderer.enabled = false;
			txtFlower.transform.FindChild("GREAT").renderer.enabled = false;
			txtFlower.transform.FindChild("PERFECT").renderer.enabled = false;
		}
	}

	/// <summary>
	/// Interpolates by elapsed Time.time. The final assignment is needed because the last frame
	/// inside the loop may stop short of exactly 0.
	/// </summary>
	IEnumerator LightOff(float curIntesity, float overTime) {
		float startTime = Time.time;
		while (Time.time < startTime + overTime) {
			gameObject.GetComponent<Light>().intensity = Mathf.Lerp(curIntesity, 0f, (Time.time - startTime) / overTime);
			yield return null;
		}
		gameObject.GetComponent<Light>().intensity = 0f;
		gameObject.GetComponent<Light>().enabled = false;
	}

	/// <summary>
	/// The active line becomes the segment starting at the previous waypoint. Higher waypoints
	/// raise the grow-rate cap: 200 below 5, 250 below 10, 300 below 15, and unchanged from 15 on.
	/// </summary>
	public void OnTargetChange()
	{
		if(currentWaypoint > 0)
		{
			line = waypoints[currentWaypoint-1].GetComponent<LineRenderer>();
		}
        if (currentWaypoint < 5)
        {
            pushBackForce = 80f;
            maxResizeSpeed = 200f;
        }
        else if (currentWaypoint < 10)
        {
            maxResizeSpeed = 250f;
        }
        else if (currentWaypoint < 15)
        {
            maxResizeSpeed = 300f;
        }
	}
	
	/// <summary>
	/// Presses once the truncated size passes the rolled threshold, then rolls a new one.
	/// </summary>
	public void AIPlay()
	{
		if(!tap && (int)size > rand)
        {
            rand = randomize();
            OnPress();
        }
	}

    static System.Random sharedRandom = new System.Random();

    public int randomize()
    {
        // The upper bound is exclusive. AI level 0 gives 45–169, and level 1 gives 100–189.
        int ranNum = sharedRandom.Next((int)(45 + flowerGameManager.GetAILevel()*55), (int)(170 + flowerGameManager.GetAILevel()*20));
        return ranNum;
    }

	public void Dsync()
	{
		// Puts the ghost at a random point in its cycle, so several flowers do not pulse together.
		size = Random.Range(0f, maxSize);
	}

	public void OnPress()
	{
		txtFlower.transform.FindChild("OK").renderer.enabled = false;
		txtFlower.transform.FindChild("GREAT").renderer.enabled = false;
		txtFlower.transform.FindChild("PERFECT").renderer.enabled = false;
        // Rating bands by size: OK for 106–139, GREAT for 140–169, PERFECT for 170 and up. No
        // rating shows once distance reaches 1850.
        if (size > 105 && size < 140 && distanceTraveled < 1850)
        {
            txtFlower.animation.Stop();
            txtFlower.animation.Play();
			txtFlower.transform.FindChild("OK").renderer.enabled = true;
			AudioManager.PlayClip(Resources.Load("FPG_MazeRace_sound_ok") as AudioClip);

        }
		else if (size >= 140 && size < 170 && distanceTraveled < 1850)
        {
            txtFlower.animation.Stop();
            txtFlower.animation.Play();
			txtFlower.transform.FindChild("GREAT").renderer.enabled = true;
			AudioManager.PlayClip(Resources.Load("FPG_MazeRace_sound_great") as AudioClip);
        }
		else if (size >= 170 && distanceTraveled < 1850)
        {
            txtFlower.animation.Stop();
            txtFlower.animation.Play();
			txtFlower.transform.FindChild("PERFECT").renderer.enabled = true;
			AudioManager.PlayClip(Resources.Load("FPG_MazeRace_sound_perfect") as AudioClip);
        }
		// Speed is replaced, not added, and is equal to size squared × 0.003 × ratio. Size 170 at
		// ratio 1 gives 86.7. Outside backward mode, a press at size 50 or less leaves speed
		// unchanged but still resets the size.
		if(!flowerGameManager.backward())
		{
			if(size>50)
			speed = size * size * speedRatio * flowerGameManager.gameObject.GetComponent<FlowerSettings>().GetRatio();
		} else {
			speed = size * size * speedRatio * flowerGameManager.gameObject.GetComponent<FlowerSettings>().GetRatio();
		}
		size = 0;
	}

	public float GetDistancePoints()
	{
		return distancePoints;
	}

    /// <summary>
    /// Adds the step when speed is positive and subtracts it when negative. A still frame or zero
    /// speed changes nothing.
    /// </summary>
    void DistanceTraveled()
    {
        Vector3 currentPosition = transform.localPosition;
        if (currentPosition != lastPosition)
        {
            if (speed > 0)
            {
                distanceTraveled += Vector3.Distance(currentPosition, lastPosition);
            }
            if (speed < 0)
            {
                distanceTraveled -= Vector3.Distance(currentPosition, lastPosition);
            }
        }
        lastPosition = currentPosition;
    }

    /// <summary>
    /// Picks a random intensity, waits 0 to 0.45 seconds in 0.05 steps, then starts a fresh copy of
    /// itself.
    /// </summary>
    IEnumerator Flicker()
    {
        GetComponent<Light>().intensity = Random.Range(min, max);
        yield return new WaitForSeconds(Random.Range(0, 10) * 0.05f);
        StartCoroutine(Flicker());
    }
}
