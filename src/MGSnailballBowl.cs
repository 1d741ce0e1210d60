using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MGSnailballBowl : MonoBehaviour
{
    PlayerColor _color = PlayerColor.NoPlayer;

    private int cnt = 0, _lastScore = 0, _totalScore = 0;
	private bool _shooted = false;
	private float speed = 2f;

    private AudioSource _audio;
    private AudioClip _soundBowl, _soundCollision;
    private MGSnailballGameControl _control;
    public bool terazDelta=false, destroyed = false;
    Vector3 targetPos;
    Quaternion rot;
    GameObject objectText;
    bool _scoreTextIsVisible = false;
    Texture tex;

    public void Create(PlayerColor color, MGSnailballGameControl control, Texture texture, Texture pointsColor,
        float drag, float angularDrag, float mass,
        float dynamicFriction, float staticFriction, float bounciness)
    {
        _color = color;
        _control = control;
        // first the ball needs to be transformed towards to the direction of its player,
        // so it will always shoot in the correct direction (by pressing the forward arrow)
        int[] nn = { 140, 220, 320, 40 };       // calculate the correct degree for the player's new placement
        // Indexed by (int)color, so only colors 0 to 3 fit. rot only orients the score text
        // spawned in ShowScoreText.
        rot = Quaternion.Euler(90, nn[(int)color], 0);
        tex = pointsColor;
        renderer.material.mainTexture = texture;

        // add rigidbody to the bowl to create physics on it
        gameObject.AddComponent<Rigidbody>();
        rigidbody.drag = drag;
        rigidbody.angularDrag = angularDrag;
        rigidbody.mass = mass;
        collider.material.dynamicFriction = dynamicFriction;
        collider.material.staticFriction = staticFriction;
        collider.material.bounciness = bounciness;
		rigidbody.constraints = RigidbodyConstraints.FreezeRotationY; 
    }

    // Use this for initialization
    void Awake()
    {
        _soundBowl = Resources.Load("FPG_Snailball_sound_bowl") as AudioClip;
        _audio = gameObject.GetComponent<AudioSource>();
        _audio.clip = _soundBowl;
        _soundCollision = Resources.Load("FPG_Snaiball_sound_collision") as AudioClip;
    }

    void Update()
    {
        if (!GameManager.IsMiniGameStarted() || destroyed) return;

        PlaySound();

        if (_shooted && rigidbody)
        {
            if (rigidbody.velocity.magnitude < 1.05f)
            {
            }
        }

    }

    void FixedUpdate()
    {
		// Scores once per rest. _scoreTextIsVisible stays true until a new portal clears the text.
		if (_shooted && rigidbody && rigidbody.IsSleeping() && _scoreTextIsVisible==false)
		{
			bool showSign = false;

			// Read before _lastScore is overwritten, so the sign shows only when the previous
			// landing scored non-zero.
			if(_lastScore != 0)
			{
				showSign = true;
			}

			// translate scores before adding to total
			int previousScore = _lastScore;
			_lastScore = TranslateScores(cnt);
			// Running total of this ball's points, which EatenByDragon later takes back.
			_totalScore += _lastScore - previousScore;

			ShowScoreText(_lastScore, showSign);

			// update final scores here
			_control.Player[(int)_color].Score += _lastScore - previousScore;
			_control.UpdateScores();
			_scoreTextIsVisible = true;
		}
    }

    void PlaySound()
    {
        // First check, if you need to play a ball bowling sound
        if (rigidbody.velocity.magnitude >= 0.15f && !audio.isPlaying)
        {
            if (audio.volume != AudioManager.SoundVolume)
            {
                audio.volume = AudioManager.SoundVolume;
            }
            audio.Play();
            // Pitch follows speed, e.g. 6 units/s gives pitch 0.5.
            audio.pitch = rigidbody.velocity.magnitude / 12f;
        }
    }

    void ShowScoreText(int score, bool showSign)
    {
		float ofsetY = 0.4f;

        Vector3 ofsetvector3 = transform.position;
        ofsetvector3.y += ofsetY;

        // Create text about ball's body score and display it
        objectText = Instantiate(_control.textObject, ofsetvector3, rot) as GameObject;
        objectText.transform.localScale = Vector3.one * 0.2f;

        // Negative scores also land here. The null check covers digits with no matching "cyfra_"
        // child.
        if (score < 10)
        {
            objectText.GetComponent<PointsTXT>().pokazWynik(1, score, 0, 0);

            if (objectText.GetComponent<PointsTXT>().myTrDigit1anim.transform.FindChild("cyfra_" + score.ToString()) != null)
            {
                objectText.GetComponent<PointsTXT>().myTrDigit1anim.transform.FindChild("cyfra_" + score.ToString()).renderer.material.mainTexture = tex;
            }
                
        }
        else
        {
            // For example 27 gives 2 and 7. Scores of 100 or more yield a first digit above 9.
            int firstSplitDigit = (score - score % 10) / 10;
            int secondSplitDigit = score % 10;

            objectText.GetComponent<PointsTXT>().pokazWynik(2, firstSplitDigit, secondSplitDigit, 0);

            objectText.GetComponent<PointsTXT>().myTrDigit2anim.transform.FindChild("cyfra_" + secondSplitDigit.ToString()).renderer.material.mainTexture = tex;
            objectText.GetComponent<PointsTXT>().myTrDigit1anim.transform.FindChild("cyfra_" + firstSplitDigit.ToString()).renderer.material.mainTexture = tex;
        }

        if (showSign)
        {
            // A zero score shown with a sign gets the minus.
            if (score > 0)
            {
                objectText.GetComponent<PointsTXT>().PokazPlus();
                objectText.GetComponent<PointsTXT>().myTrDigit1anim.transform.FindChild("cyfra_plus").renderer.material.mainTexture = tex;
            }
            else
            {
                objectText.GetComponent<PointsTXT>().PokazMinus();
                objectText.GetComponent<PointsTXT>().myTrDigit1anim.transform.FindChild("cyfra_minus").renderer.material.mainTexture = tex;
            }

        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // check if collided object is a kula
        float minimumSoundVelocity = 0.3f;
        if (collision.gameObject.GetComponent<MGSnailballBowl>())
        {
            if (rigidbody.velocity.magnitude > minimumSoundVelocity)
            {
                AudioManager.PlayClip(_soundCollision);
            }

            // When a shot ball hits one not yet shot, the shot ball (the other object) is the one
            // destroyed.
            if (collision.gameObject.GetComponent<MGSnailballBowl>()._shooted == true && _shooted == false)
            {
                Destroy(collision.gameObject);
            }
        }
    }

    public IEnumerator WaitToDestroyText()
    {
        yield return new WaitForSeconds(1f);
        Destroy(objectText);
        _scoreTextIsVisible = false;
    }

    void OnTriggerEnter(Collider other)
    {
		string checkpointName = other.transform.name;
		
		// Check, if the portal, the ball flew through is even or odd
		if((checkpointName[0].Equals('p')) && (checkpointName[9] - '1' == (int)_color))
		{
			// Reacts only when the portal number changes, so re-entering the same portal keeps the
			// text.
			if (cnt != checkpointName[7] - '0')
			{
				cnt = checkpointName[7] - '0';
				
				if(!GameManager.IsMiniGameFinished())
				{
					// terazDelta keeps the old score text for one more second.
					if(terazDelta)
					{
						StartCoroutine(WaitToDestroyText());
					}
					else 
					{
						Destroy(objectText);
						_scoreTextIsVisible = false;
					}
				}
			}
		}

		// Check, if the portal, the ball flew through is special..
            if(checkpointName[1].Equals('a')){
                other.GetComponent<ParticleSystem>().Play();
            }

        // if Dragon is feeding..
        if (GameManager.IsMiniGameFinished())   
        {
            // if ball is flying between checkpoint and finish.. slow it down!
            if (other.transform.name == "checkPoint" + ((int)_color + 1).ToString())
            {
				speed = 1f;
				// Each increment moves DragonHeading's target on: checkpoint, then finish.
				cnt ++;
            }

            if (other.transform.name == "finish")
            {
                speed = 0;
				cnt ++;
            }
        }

        // when the game is not yet over, and the ball passes the 'finish', play the Dragon Feeding Sequence function
        if (!GameManager.IsMiniGameFinished())
        {
            if (other.transform.name == "finish")
            {
                StartCoroutine(EatenByDragon());
            }
        }
    }

    public IEnumerator DragonHeading()
    {
        // Let's speed up the process of dragon eating..
        float overTime = 12;
        float startTime = Time.time;
        // Ends after 12 s, when speed reaches 0 at the finish, or when destroyed is set.
        while (Time.time < startTime+overTime && speed > 0)
        {
            if (destroyed)
            {
                break;
            }

            // Move to next checkpoint after passing these checkpoints
            if (cnt < 9)
            {
				targetPos = GameObject.Find("portal_" + (cnt + 1) + "p" + ((int)_color + 1).ToString()).transform.position;
            }
            else if (cnt == 9)
            {
                targetPos = GameObject.Find("checkPoint" + ((int)_color + 1).ToString()).transform.position;
            }
            else
            {
                targetPos = GameObject.Find("finish").transform.position;
            }

            // Move to next position!
            rigidbody.velocity = (targetPos - transform.position).normalized * speed;

            yield return null;
        }

        destroyed = true;
    }



    public IEnumerator EatenByDragon()
    {
        // Start Eating the Player's score
        _control.DragonBowlCatch(_color);

        // Take from total Player's score
        _control.Player[(int)_color].Score -= _totalScore;
        // Zeroed so a later subtraction cannot take the same points twice.
        _totalScore = 0;
        _control.UpdateScores();

        // Stop with moving down the ramp
        Destroy(collider);
        Destroy(rigidbody);
        // Stops Update from reaching PlaySound, which reads rigidbody with no null check.
        destroyed = true;

        // Move to Dragon's mouth..
        transform.parent = _control.GetDragonJaw();
        transform.localScale = new Vector3(1, 1, 1);
        transform.localPosition = new Vector3(0, 0, 0);
        yield return new WaitForSeconds(1.5f);  // Wait for Dragon to close its mouth..

        Destroy(gameObject);
    }

    public void Shoot(float strength)
    {
        rigidbody.AddRelativeForce(-Vector3.forward * strength, ForceMode.Force);
        rigidbody.AddRelativeTorque(Vector3.left * strength, ForceMode.Force);
        rigidbody.WakeUp();
        // Delays _shooted by one physics step, so FixedUpdate cannot score the ball before the
        // force moves it.
        StartCoroutine(WaitUntilNextFrame());
    }

    IEnumerator WaitUntilNextFrame()
    {
        yield return new WaitForFixedUpdate();
        _shooted = true;
    }

    public void PerformEnd()
    {
        StartCoroutine(DragonHeading());
    }
    
    // Convert number of hit target to score
    private int TranslateScores(int transaltion)
    {
        // cnt is 0 until a portal is passed, so ScoreTable[0] is the score for no portal.
        return _control.ScoreTable[transaltion];
    }
}
