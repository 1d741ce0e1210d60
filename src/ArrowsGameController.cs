/*
 * Runs a four-seat arrow-reaction minigame as a per-frame state machine driven from Update. Each
 * round resets the per-round state, picks the scoring directions and the octopus arms, raises dice
 * on those arms and then opens a timed answer window. Human touch handlers and the AI both submit
 * answers through PlayerSelectRelDirection. When the window closes, seats are ranked by answer
 * time, and WinnerSequence awards points and throws the dice away. After MaxRoundCount rounds the
 * end branch plays the outro and reports the winner. Per-round lists must be reset before
 * SetupRound runs, because the answer generators rely on their loop flags and on wrongAnswers
 * starting with all four directions.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
using System;

public class ArrowsGameController : LorraTix {
	
	/// <summary>
	/// The values 0 to 3 run Right, Down, Left, Up; the modulo-4 relative/absolute conversions in
	/// TryAIAnswer and PlayerSelectRelDirection depend on this order and on ArrowDirCount being 4.
	/// </summary>
	enum ArrowDir {NoDir = -1, Right = 0, Down = 1, Left = 2, Up = 3};
	int ArrowDirCount = 4;
		
	/// <summary>
	/// ActDecideSlice maps the answer window onto slices 0 to this value, and AIAnswer lets each AI
	/// seat try at most once per slice.
	/// </summary>
	private const int DecideIntervals = 100;
		
    public GameObject TextObj;
    public Transform[] arms;
    public Transform[] dice;
	public Transform[] dummyDices;
	public Transform[] istanceDices;
	public Animation[] armAnim;
    public ArrowsPlayerControl[] players;
	public GameObject[] objectsToReset;
    /// <summary>
    /// Indexed by a seat's rank in answer-time order: the first correct answerer gets 5, the second
    /// 3, and so on.
    /// </summary>
    private int[] _pointsToEarn = {5, 3, 2, 1};
    /// <summary>
    /// Per-seat Y angles for the result text popups, indexed by seat number in WinnerSequence.
    /// </summary>
    int[] answerBestTextRot = { 105, 195, 285, 385 };
    int[] answerOkTextRot = { 285, 385, 105, 195 };
    int[] answerWrongTextRot = { 285, 385, 105, 195 };
	
	bool _winnerSeqPlaying = false;

    float animTime =0;
	float diceTime=0;
	
	int armsCount = 0;
	int currentRound = 0;
	private const int MaxRoundCount = 10;

	public int shortRoundStart = 8;
	public float timeOut;
    public float timeOutRound;    
    public float timeNextRound;
    public float spinTime = 2f;
	bool notDone = true;
	bool notDoneArms = true;
	bool showArms = false;
	bool nextRound = true; 
	/// <summary>
	/// Sized 8 because it is indexed by position in armsList, which can hold up to eight distinct
	/// arm indices.
	/// </summary>
	bool[] dummyDiceCreated = new bool[8];
	bool[] animPlayed = new bool[8];
	bool dummyDiceDestroy = false;
		
	/// <summary>
	/// Per-seat result for the round: 0 for no answer, 1 for a correct answer, 2 for a wrong one;
	/// set in PlayerSelectRelDirection and read in WinnerSequence.
	/// </summary>
	int[] goodAnswer = new int[4];

    public GUISkin defaultSkin;
    private bool canClick;
    public bool splashPlay;
	public bool wasPaused;
    public bool playRoll;

	
	public Texture2D upArrowTexture;            
	public Texture2D downArrowTexture;          
	public Texture2D leftArrowTexture;          
	public Texture2D rightArrowTexture;
	
	public Texture2D upArrowTexture_g;          
	public Texture2D downArrowTexture_g;        
	public Texture2D leftArrowTexture_g;        
	public Texture2D rightArrowTexture_g;
	
	public Texture2D waitTexture;
    public Texture2D waitTextureRev;    
	public Texture2D neutralTexture;
    public Texture2D noAnswerTexture;
    public Texture2D noAnswerTextureRev;
	
	private Texture2D[] answerTextures = new Texture2D[4];
    private Texture2D[] badAnswerTextures = new Texture2D[4];

	/// <summary>
	/// goodAnswers holds the scoring directions. wrongAnswers starts with all four and loses each
	/// good one; it also sets the dice facing. playerAnswers is prefilled each round so it can be
	/// written by seat index.
	/// </summary>
	List<ArrowDir> goodAnswers = new List<ArrowDir>();
    List<ArrowDir> wrongAnswers = new List<ArrowDir>();
    List<ArrowDir> playerAnswers = new List<ArrowDir>(4);
	public List<int> armsList = new List<int>();
	public List<int> resultList = new List<int>();
	string msg = string.Empty;
	string msg2 = string.Empty;
	
	public bool cannotPlay= true;
	
	bool gameEnd = true;
	bool gameEnd2 = true;	
	bool gameEnd5 = true;
	bool gameEnd7 = true;
	bool gameEnd8 = true;
    
	public AudioSource source;
	public AudioSource woda;
	public AudioClip s1;
	public AudioClip s2;
	public AudioSource pauza;
	public AudioSource krecenie;
	public AudioSource plusk;
	
	public AudioClip koniecRundy;
	public AudioClip winnerSound;
    public AudioClip bestSound;
    public AudioClip okSound;
    public AudioClip failSound;
    public AudioClip noAnswerSound;
	
    public AudioClip buttonPress;
	
	bool oneSound = true;
    public AudioSource intro;
    public AudioSource outro;
    public AudioSource napisyOut;
	
	GameObject p1; GameObject p2; GameObject p3; GameObject p4; float nextFirework; 
	public GameObject greatAnswerText;
    public GameObject goodAnswerText1;	
	public GameObject wrongAnswerText1;	
    public AnimationClip padAnimation;
    /// <summary>
    /// Per-round tables, read at RoundId - 1 in SetupRound, so each needs MaxRoundCount entries.
    /// </summary>
    public int[] answerWaitTimeTable = new int[MaxRoundCount];
    public int[] diceWaitTimeTable = new int[MaxRoundCount];
    public int[] goodAnswersCountTable = new int[MaxRoundCount];
    [Range(1, 8)]
    public int totalArmsCount = 4;
    /// <summary>
    /// Each entry must be at most 8, or GenerateArms cannot find enough distinct arms.
    /// </summary>
    public int[] armsCountTable = new int[MaxRoundCount];
    /// <summary>
    /// Limits each seat to one answer per round; both PlayerSelectRelDirection and TryAIAnswer
    /// check it.
    /// </summary>
    bool[] playerClicked = new bool[4];
    public List<ArrowsPlayer> _players = new List<ArrowsPlayer>();
    /// <summary>
    /// Per-seat records, recreated every round; a record's time is set only when that seat answers
    /// correctly, and SortTimeScore orders by it.
    /// </summary>
    ArrowsPlayer[] ap = new ArrowsPlayer[4];
    /// <summary>
    /// Cycling index into wrongAnswers, used to choose the facing of newly spawned dice.
    /// </summary>
    int qq;
    bool gameended;
    public GameObject finishAnimOcto;
	public GameObject toHideOcto;
	public GameObject splashParticles;
	public GameObject glowParticles;
	
    /// <summary>
    /// 1e10f keeps these end-sequence times out of reach until the end branch assigns real values.
    /// </summary>
    float finishTime = 1e10f;
    float finishWinnerTime =1e10f;
    float splashTime = 1e10f;
    float finishTimeEnd = 1e10f;
    float introEndTime;
    float introEndTime1;
    float introEndTime2;
    bool quest = true, quest1 = true, quest2 = true, quest3 = true;
    bool questIntro = true;
	
	public GameObject mainCam;
	public bool startTimer;
	public bool introOnceGameRun = true;
	
	public bool winnerAnimBool = true; 
	public GameObject winnerAnimP1;
	public GameObject winnerAnimP2;
	public GameObject winnerAnimP3;
	public GameObject winnerAnimP4;
	public GameObject winnerSpawnP1;
	public GameObject winnerSpawnP2;
	public GameObject winnerSpawnP3;
	public GameObject winnerSpawnP4;
	
    private bool shortMode = true;
    private bool playAnims = true;
    float volume;
		
	/// <summary>
	/// Last decide slice that AIAnswer processed; the initial -1 lets slice 0 run.
	/// </summary>
	int LastDecidePart = -1;
	
	int AIDecisionsCount;
	int AICorrectDecisionsCount;
	int AIDecideCycleSum;
	
	/// <summary>
	/// Besides clearing the click flags, this gives each seat a fresh ArrowsPlayer, so answer times
	/// never carry over between rounds.
	/// </summary>
	void ClearPlayerClicked()
	{
		for(int a = 0 ; a < 4 ; a++)
        {
			playerClicked[a] = false;
			ap[a] = new ArrowsPlayer();			
		}
	}
		
	void ClearAIDecisionsStat()
	{
		AIDecisionsCount = 0;
		AICorrectDecisionsCount = 0;
		AIDecideCycleSum = 0;
	}
	
	/// <summary>
	/// CycleId is the decide slice of the answer, so AIDecideCycleSum divided by the count gives
	/// the mean slice at which AI seats answered.
	/// </summary>
	void RegisterAIDecision(bool Correct, int CycleId)
	{
		AIDecisionsCount++;
		if(Correct)
			AICorrectDecisionsCount++;
		AIDecideCycleSum += CycleId;
	}
	
	void ShowAIStat()
	{
		DebugLayer.SendLog("AI avg correct = " + (100f*AICorrectDecisionsCount/AIDecisionsCount).ToString("F")+" %, avg cycle: "+(AIDecideCycleSum / (float)AIDecisionsCount).ToString("F"), DebugLayer.MessagePriority.LEVEL_2);
	}
	
	public override void Awake()
	{
		base.Awake ();
		// The volume is read once here; every later clip and source in this class uses this cached
		// value.
		volume = AudioManager.SoundVolume;
		source = GetComponent<AudioSource>();
	}

    void SkipIntro()
    {
    }

    void StartIntro()
    {
    }

    void Start()
    {		
		mainCam = Camera.main.gameObject;
        mainCam.transform.rotation = GameObject.Find("CamPosition").transform.rotation;
        mainCam.transform.position = GameObject.Find("CamPosition").transform.position;
		
		// Each arm's idle loop starts 0.5 s later in the clip than the previous one (arm 3 at 1.5
		// s), so the arms do not move in step.
		for(int a = 0 ; a < armAnim.Length; a++)
		{
			armAnim[a]["arm_idle"].wrapMode=WrapMode.Loop;
			
			armAnim[a]["arm_idle"].time= 0.5f * a;
		}
		
		toHideOcto.SetActive(false);
        krecenie.volume = volume;
        plusk.volume = volume;
    }

    IEnumerator WaitSec(float sec)
    {
        yield return new WaitForSeconds(sec);
    }

    /// <summary>
    /// Update starts this every frame in full mode. Each run waits 0.1 s and then advances the
    /// intro by time checks. The first run starts the intro and fixes its end times; later runs
    /// swap the intro model for the game model when the clip ends. Five seconds after the start,
    /// they start the timer and clear cannotPlay.
    /// </summary>
    IEnumerator Wait() 
    {
        yield return new WaitForSeconds(0.1f);
        if (!LorraTix.scrLoading.IsActive && !LorraTix.scrTutorial.IsActive &&
            !LorraTix.scrScoreBoardPause.IsActive)
        {
            if (quest)
            {
				woda.Play();
                intro.Play();
                finishAnimOcto.SetActive(true);
                finishAnimOcto.transform.animation.Play("intro");
                introEndTime = Time.time + finishAnimOcto.transform.animation["intro"].clip.length;
                introEndTime1 = Time.time + finishAnimOcto.transform.animation["intro"].clip.length - 0.5f;
                introEndTime2 = Time.time + 5;
                LorraTix.scrTimer.SetRoundBar(0);

                quest = false;
            }
            if (Time.time >= introEndTime1 && quest2)
            {
               quest2 = false;
            }
            if (Time.time >= introEndTime && questIntro)
            {
                toHideOcto.SetActive(true);
                finishAnimOcto.SetActive (false);
                questIntro = false;

                for(int a = 0 ; a < armAnim.Length; a++)
                {
                    armAnim[a]["arm_idle"].wrapMode=WrapMode.Loop;
                    armAnim[a]["arm_idle"].time= 0.5f * a;
                }
            }
            if (Time.time >= introEndTime2 && introOnceGameRun)
            {
                LorraTix.scrTimer.Go();
                introOnceGameRun = false;
            }
            if (Time.time >= introEndTime2)
            {
                cannotPlay = false;
            }
        }
    }

    /// <summary>
    /// Resets every pad to the neutral texture, removes leftover winner animations tagged
    /// "WinnerAnim", and clears the AI statistics.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < LorraTix.scrPads.player.Length; ++i)
        {
			LorraTix.scrPads.player [i].ApplyItemTexture(neutralTexture);
        }
		
		foreach(GameObject obj in GameObject.FindGameObjectsWithTag("WinnerAnim"))
		{
			Destroy(obj);
		}
		
		DebugLayer.SendLog("Starting octopussy", DebugLayer.MessagePriority.LEVEL_2);
		
		ClearAIDecisionsStat();
    }

    public void OnLetsGo()
    {
        LorraTix.scrTimer.SetRoundBar(0);
    }

    public void ClearAudio()
    {
        source.clip = null;
    }

    void OnDisable()
    {
    }

	/// <summary>
	/// RoundId is 1-based. Callers must first set notDone and notDoneArms to true, empty
	/// goodAnswers and armsList, and fill wrongAnswers, or the generators below return at once or
	/// produce wrong lists.
	/// </summary>
	void SetupRound(int RoundId)
	{
		armsCount = armsCountTable[RoundId - 1];
		// animTime is an absolute time: the arms start rising this many seconds from now.
		animTime = Time.time + diceWaitTimeTable[RoundId - 1];
		timeOut = answerWaitTimeTable[RoundId - 1];

		GenerateAnswers(goodAnswersCountTable[RoundId - 1]);
		GenerateArms(armsCount);
	}
	
	void Update () 
	{
        if (introOnceGameRun)
        {
            source.Stop();
        }

        if (cannotPlay)
        {
            for(int a = 0 ; a < armAnim.Length; a++)
            {
	            armAnim[a].CrossFade("arm_idle", 1.5f);
			}    
        }

        if (!LorraTix.scrLoading.IsActive && !LorraTix.scrTutorial.IsActive &&
            !LorraTix.scrScoreBoardPause.IsActive && !LorraTix.scrOptions.IsActive)
        {

            // Full mode plays the intro through Wait. Short mode skips it once: it swaps the
            // models, jumps to shortRoundStart and lets play begin, so only the rounds after that
            // point up to MaxRoundCount are played.
            if (!BuildSettings.Instance.ShortMiniGames)
            {
                StartCoroutine(Wait());
            }
            else
            {
                if (shortMode)
                {
                    woda.Play();
                    intro.Play();
                    toHideOcto.SetActive(true);
                    finishAnimOcto.SetActive(false);

                    currentRound = shortRoundStart;
                    LorraTix.scrTimer.SetRoundBar(shortRoundStart);
                    LorraTix.scrTimer.Go();
                    cannotPlay = false;
                    shortMode = false;
                }
            }
        }

        // While paused, not started or already finished, the rest of the frame is skipped and
        // wasPaused is raised. Once gameended is set this return no longer applies, so the end
        // sequence keeps running after EndMiniGame.
        if( GameManager.IsPaused() || !GameManager.IsMiniGameStarted() || GameManager.IsMiniGameFinished() )
		{                
			if(!gameended)
			{
				wasPaused = true;
				
                GameObject.Find("RollDiceSound").audio.Stop();
                GameObject.Find("SplashSound").audio.Stop();				
				return;
			}
		}
		
		// A pause forces the next-round block to run again. That block replays the current round
		// without advancing it and destroys any dice still in the scene.
		if(wasPaused) 
		{
            nextRound = true;
        }
		
 		if(!cannotPlay)
        {
            // Per-round reset. After the last round, currentRound reaches MaxRoundCount + 1, so
            // SetupRound is skipped and the end branch below takes over.
            if (nextRound && currentRound <= MaxRoundCount)
            {
                StopCoroutine("Wait");
				showArms = false;
				notDone = true;
				notDoneArms = true;
				nextRound = true;
				dummyDiceCreated = new bool[8];
				animPlayed = new bool[8];
                goodAnswer = new int[4];
                answerTextures = new Texture2D[4];
				badAnswerTextures = new Texture2D[4]; 
				dummyDiceDestroy = false;
                goodAnswers = new List<ArrowDir>();
                wrongAnswers = new List<ArrowDir>();
                playerAnswers = new List<ArrowDir>(4);
                armsList = new List<int>();
                ClearPlayerClicked();
                _players = new List<ArrowsPlayer>();
                timeOut = 0f;
                
                if(!wasPaused)
                {
                    currentRound++; 
                }
                else
                {
                    if(currentRound == 0) 
				        currentRound++; 
					
                    wasPaused = false;
                    
					DestroyDices();
                }
                
				if(currentRound <= MaxRoundCount)
					LorraTix.scrTimer.SetRoundBar(currentRound);
								
                LorraTix.scrPads.player[0].ApplyItemTexture(neutralTexture);
                LorraTix.scrPads.player[1].ApplyItemTexture(neutralTexture);
                LorraTix.scrPads.player[2].ApplyItemTexture(neutralTexture);
                LorraTix.scrPads.player[3].ApplyItemTexture(neutralTexture);
				for (int i=0;i<armAnim.Length;i++) 
				{
					armAnim[i].Stop("show_box");
					armAnim[i]["show_box"].speed=1;
					armAnim[i]["show_box"].wrapMode=WrapMode.Once;
					armAnim[i].CrossFade("arm_idle", 1);
				}
				qq= 0;
				// wrongAnswers must hold all four directions before SetupRound, because
				// GenerateAnswers removes the good ones from it.
				wrongAnswers.Add(ArrowDir.Down);
                wrongAnswers.Add(ArrowDir.Left);
                wrongAnswers.Add(ArrowDir.Right);
                wrongAnswers.Add(ArrowDir.Up);
                playerAnswers.Add(ArrowDir.Down);
                playerAnswers.Add(ArrowDir.Left);
                playerAnswers.Add(ArrowDir.Right);
                playerAnswers.Add(ArrowDir.Up);
                playRoll = true;
				oneSound = true;
				if(currentRound <= MaxRoundCount)
				{
					SetupRound(currentRound);
					GameManager.ResetTimer(timeOut);
					GameManager.StopTimer();
					// Round timeline, for example: a dice wait of 2 s, a show_box clip of 1.5 s, a
					// timeOut of 5 s and the default spinTime of 2 s, starting at time t. The arms
					// rise at t+2, diceTime is t+3.5, and answers are open from t+5.5 to t+10.5.
					// The next reveal starts at t+14.
					diceTime = animTime + armAnim[0]["show_box"].clip.length;
					timeOutRound = diceTime + timeOut + spinTime;
					timeNextRound = diceTime + timeOut + spinTime + armAnim[0]["show_box"].clip.length + 2;
				}
				nextRound = false;
            }
                       
            // Runs every frame after the last round, so each step is gated by a one-shot flag or a
            // time that is set once.
            if (currentRound > MaxRoundCount)
            {
				GameManager.EndMiniGame();
				float time2 = 0;
                
				
				// Ranks the seats by total points each frame; this reuses _players, which held
				// answer-time order during rounds.
				SortScore(players[0].pointsEarned, players[1].pointsEarned, players[2].pointsEarned, players[3].pointsEarned);
				
				nextRound = false;
                gameended = true;                
                
				// time2 is local, so it holds now + 1 s only on the first end frame; on later
				// frames it is 0 and the winner-timer check below passes.
				if(quest3)
				{
					time2 = Time.time + 1f;
					quest3 = false;
				}
				
				// Full mode only: at finishWinnerTime the outro and the "skok" jump play, the
				// splash follows 2 s later, and "finloop" replays each frame from 1 s after that.
				if(!BuildSettings.Instance.ShortMiniGames)
                {
                    if(Time.time >= finishWinnerTime && gameEnd8) 
                    {
                        outro.Play();
                        gameEnd8 = false;
                    }
                    
                    if(Time.time >= finishWinnerTime && gameEnd2) 
                    {
                        toHideOcto.SetActive(false);
                        finishAnimOcto.SetActive(true);
                        finishAnimOcto.transform.animation.Play("skok");
                        splashTime= Time.time+ 2;
                        gameEnd2 = false;
                    }
    				if (Time.time >= splashTime && gameEnd5) 
    				{
    					Instantiate (splashParticles, splashParticles.transform.position, splashParticles.transform.rotation);
    					finishTime= Time.time + 1;
    					gameEnd5 = false;
    				}
    				if (Time.time >= finishTime)
    				{
    					finishAnimOcto.transform.animation.Play("finloop");
    				}
                }
				
				// Runs once and fixes finishWinnerTime 4 s ahead and finishTimeEnd 12 s ahead, or
				// 5 s in short mode.
				if(Time.time >= time2 && winnerAnimBool)
				{					
						finishWinnerTime= Time.time + 4;
						
						float winAnimTimer = 12f;
						
						if(BuildSettings.Instance.ShortMiniGames)
						{
							winAnimTimer = 5f;
						}
						
						finishTimeEnd= Time.time + winAnimTimer;
						winnerAnimBool = false;
				}

                // Sends the final totals, shows the winner and logs the AI statistics, once.
                if (Time.time >= finishTimeEnd && gameEnd)
				{
                    GameManager.UpdateList(players[0].pointsEarned, players[1].pointsEarned, players[2].pointsEarned, players[3].pointsEarned);
                    GameManager.ShowWinner();
					gameEnd = false;
					DebugLayer.SendLog("End of octopussy", DebugLayer.MessagePriority.LEVEL_2);
					
					ShowAIStat();
				}
			}

			if(!gameended) 
			{
                int pom1 = 0;
                bool pom2 = true;
				// Arms rise one after another, 0.1 s apart in the order of armsList. Each arm's
				// die is spawned the first frame its delay has passed.
				if(Time.time >= animTime && !showArms)
				{		
					for(int a = 0 ; a < armsList.Count; a++ )
					{
			  			if(Time.time >= animTime + 0.1f * a)
			  			{	
                            armAnim[armsList[a]].Play("show_box");
			  				// The die spot is found by a fixed path in the arm hierarchy, so that
			  				// path must exist in every arm model.
			  				Transform _diceSpot = arms[armsList[a]].FindChild("OSMIOR_Ramie/joint12/joint2/joint3/joint4/joint5/joint6/diceSpot");
			  				if(!dummyDiceCreated[a])
			  				{
								istanceDices[a] = Instantiate(dummyDices[a], new Vector3(_diceSpot.position.x, _diceSpot.position.y + 0.2f, _diceSpot.position.z), Quaternion.identity) as Transform;
								
                                // pom2 is local and starts true each frame, so only the first die
                                // created in a given frame gets a rotation from this switch. Dice
                                // created later in the same frame keep identity rotation.
                                ArrowDir d = wrongAnswers[qq];

                                if(pom2)
                                {	
								    switch(d) 
								    {
									    case ArrowDir.Down:
									    istanceDices[a].rotation = Quaternion.Euler( 0, 270, 0);
									    break;
									
									    case ArrowDir.Right:
									    istanceDices[a].rotation = Quaternion.Euler( 0, 180, 0);
									    break;
									
									    case ArrowDir.Left:
									    istanceDices[a].rotation = Quaternion.Euler( 0, 0, 0);
									    break;
								
									    default:
									    istanceDices[a].rotation = Quaternion.Euler( 0, 90, 0);
									    break;
								    }
                                    pom2 = false;
                                }
							

								// qq wraps at the end of wrongAnswers; with two entries it goes 0,
								// 1, 0, 1 across the dice.
								qq++;

                                if(qq > wrongAnswers.Count-1)
                                {
                                    qq = 0;
                                }
								// The spin animation starts 2 s before the end of its clip, so
								// only its last 2 s play.
								istanceDices[a].animation["krecenie"].time = (istanceDices[a].animation["krecenie"].clip.length - 2);
								istanceDices[a].animation.Play("krecenie");
								dummyDiceCreated[a] = true;
								istanceDices[a].parent = _diceSpot;
                                Vector3 originalScale = istanceDices[a].localScale;
								
								// The die grows from zero to its prefab scale over 0.2 s less than
								// spinTime.
								StartCoroutine(DiceScale(istanceDices[a],new Vector3(0,0,0),originalScale, spinTime -0.2f));

                                if(playRoll)
                                {
                                    krecenie.Play();
                                    playRoll = false;
                                }
                            }
                        }

                        // pom1 counts every arm once diceTime has passed, so it reaches
                        // armsList.Count in that same frame. That ends spawning and arms the timer
                        // start below.
                        if(Time.time >= diceTime)
                        {
							pom1++;
						}
						
                        if(pom1 == armsList.Count)
                        {
							showArms = true;
							startTimer = true;
						}

                    }
				}
				
				
				
				if(splashPlay)
				{
					plusk.Play();
					splashPlay = false;
				}

                // Once the dice have spun, the visible timer is reset and the interface enabled a
                // single time, while canClick is set every frame until the window closes.
                if(Time.time >= diceTime + spinTime)
                {
					if(startTimer)
					{
						LorraTix.scrTimer.ResetTimer(timeOut);
						startTimer = false;
						GameManager.ActiveInterface(true);
					}
					canClick = true;
                }
				
                if(dummyDiceDestroy)
                {
                    dummyDiceDestroy = false;
                }

                // The end-of-round clip plays once, one second before the answer window closes.
                if (Time.time >= timeOutRound - 1 && currentRound <= MaxRoundCount && oneSound)
                {
                    AudioSource.PlayClipAtPoint(koniecRundy, base.transform.position, volume);
                    oneSound = false;
                }
				
				// From this point canClick stays false and _players is rebuilt every frame in
				// answer-time order; WinnerSequence ranks the seats by it.
				if(Time.time >= timeOutRound)
				{	
                SortTimeScore(); 					
				canClick = false;
				}
				
				if (canClick)
				{
					AIAnswer(ActDecideSlice());
				}
               
				GameManager.UpdateList(players[0].pointsEarned, players[1].pointsEarned, players[2].pointsEarned, players[3].pointsEarned);			 
			   
				 // The reveal starts once timeNextRound passes; _winnerSeqPlaying keeps a second
				 // coroutine from starting until the running one sets nextRound and finishes.
				 if(Time.time >= timeNextRound && !wasPaused)
				 {
					if(gameEnd7)
					{
						gameEnd7 = false;
					}
					
					if(!_winnerSeqPlaying)
					{
						StartCoroutine(WinnerSequence());
						_winnerSeqPlaying = true;
					}					
				 }
            }
        }
    }
	
	/// <summary>
	/// Elapsed fraction of the answer window times DecideIntervals, truncated. For a window from
	/// 5.5 s to 10.5 s, at 8 s this gives (2.5 / 5) × 100 = 50.
	/// </summary>
	int ActDecideSlice()
	{
		return (int)((Time.time - diceTime - spinTime)/(timeOutRound-diceTime-spinTime)*DecideIntervals);
	}

    void OnResume()
    {
    }

    void OnTimerEnd()
    {
    }

    /// <summary>
    /// Reveals seats 0 to 3 in turn, showing each seat's text, sound and pad texture before adding
    /// its points. A correct answer earns _pointsToEarn at its answer-time rank, with the best text
    /// for rank 0; no answer costs 1 and a wrong answer costs 3. The dice are then thrown and the
    /// arms retract.
    /// </summary>
    IEnumerator WinnerSequence()
    {		
		GameManager.ActiveInterface(false);
		
		for(int i = 0 ; i < 4; i++)
		{
			if(!playerClicked[i])
			{
				LorraTix.scrPads.player[i].ApplyItemTexture(noAnswerTextureRev);
			}			
		}

        int cnt = 0;
        while (cnt < _players.Count)
        {
            GameObject anim = null;
            int points = 0;
            // The text rotations are indexed by seat, not by rank.
            Quaternion bestRot = Quaternion.Euler(90, answerBestTextRot[cnt], 0);
            Quaternion okRot = Quaternion.Euler(0, answerOkTextRot[cnt], 0);
            Quaternion wrongRot = Quaternion.Euler(0, answerWrongTextRot[cnt], 0);
            int rank = _players.IndexOf(ap[cnt]); // seat cnt's place in answer-time order
			if (goodAnswer[cnt] == 1 && rank == 0) 
			{
                anim = Instantiate(greatAnswerText, players[cnt].fireworksOrigin.position*1f, bestRot) as GameObject;
                anim = anim.transform.FindChild("oTXTanimBest").gameObject;
				points += _pointsToEarn[rank];
				LorraTix.scrPads.player[cnt].ApplyItemTexture(answerTextures[cnt]);
				AudioSource.PlayClipAtPoint(bestSound,players[0].fireworksOrigin.position, volume);
				yield return new WaitForSeconds(goodAnswerText1.animation.clip.length - 1);
			}
			else if (goodAnswer[cnt] == 1)
			{
                anim = Instantiate(goodAnswerText1, players[cnt].fireworksOrigin.position, okRot) as GameObject;
                points += _pointsToEarn[rank];
				LorraTix.scrPads.player[cnt].ApplyItemTexture(answerTextures[cnt]);
				AudioSource.PlayClipAtPoint(okSound, players[cnt].fireworksOrigin.position, volume);
				yield return new WaitForSeconds(goodAnswerText1.animation.clip.length - 1);
			}
            else if (goodAnswer[cnt] == 0)
            {
                anim = Instantiate(wrongAnswerText1, players[cnt].fireworksOrigin.position, wrongRot) as GameObject;
                points--;
				AudioSource.PlayClipAtPoint(noAnswerSound, players[cnt].fireworksOrigin.position, volume);
				yield return new WaitForSeconds(wrongAnswerText1.animation.clip.length - 1);
            } else if (goodAnswer[cnt] == 2)
            {
                anim = Instantiate(wrongAnswerText1, players[cnt].fireworksOrigin.position, wrongRot) as GameObject;
				LorraTix.scrPads.player[cnt].ApplyItemTexture(badAnswerTextures[cnt]);
                points -= 3;
				AudioSource.PlayClipAtPoint(failSound, players[cnt].fireworksOrigin.position, volume);
				yield return new WaitForSeconds(wrongAnswerText1.animation.clip.length - 1);
            }
            // Totals below zero are raised to 0 here, before this seat's points are added.
            foreach (ArrowsPlayerControl player in players)
            {
                if (player.pointsEarned < 0)
                {
                    player.pointsEarned = 0;
                }

            }

            if (anim)
            {
                anim.animation.Play("animOut");
                yield return new WaitForSeconds(anim.animation.clip.length);
            }

            GameObject txtObject = Instantiate(TextObj, players[cnt].fireworksOrigin.position, wrongRot) as GameObject;
            // Points are added only after the score popup coroutine finishes.
            yield return StartCoroutine(ShowScores((PlayerColor)cnt,txtObject, points));
            players[cnt].pointsEarned += points;
             cnt++;
        }

       if (Time.time >= nextFirework && currentRound <= MaxRoundCount) 
       { 
			nextRound = true;
       }
		
		if(Time.time >= nextFirework)
		{
			// Each remaining die is detached, given a Rigidbody and pushed by an impulse whose
			// offsets depend on which arm held it.
			for(int c = 0 ; c < armsList.Count; c++ )
			{
				if(istanceDices[c] != null)
				{
	                plusk.Play();
	                istanceDices[c].parent = null;
					istanceDices[c].gameObject.AddComponent<Rigidbody>();
					if(armsList[c] == 0 || armsList[c] == 1 || armsList[c] == 7)
					{
						istanceDices[c].rigidbody.AddForce(new Vector3(istanceDices[c].position.x - 0.5f,istanceDices[c].position.y + 1,istanceDices[c].position.z - 0.5f), ForceMode.Impulse);                                                
		            }
		            if(armsList[c] == 2 || armsList[c] == 3 || armsList[c] == 4 || armsList[c] == 5)
		            {
						istanceDices[c].rigidbody.AddForce(new Vector3(istanceDices[c].position.x + 0.5f,istanceDices[c].position.y + 1,istanceDices[c].position.z + 0.5f), ForceMode.Impulse);
		            }
		            if(armsList[c] == 6)
		            {
						istanceDices[c].rigidbody.AddForce(new Vector3(istanceDices[c].position.x + 0.5f,istanceDices[c].position.y + 1,istanceDices[c].position.z - 0.3f), ForceMode.Impulse);
					}
	            }
	            istanceDices[c] = null;
				
				// Plays show_box backwards from its end to lower the arm, once per arm per round.
				if(!animPlayed[c])
				{	                
	                Debug.LogWarning(" DICES AWAY ");
					armAnim[armsList[c]]["show_box"].speed=-1;
					armAnim[armsList[c]]["show_box"].time=armAnim[armsList[c]]["show_box"].length;
					armAnim[armsList[c]].CrossFade("show_box", 0.5f);
					animPlayed[c] = true;
                    // In full mode this raises cannotPlay, which idles the arms. The Wait
                    // coroutine started the next frame clears it again, because introEndTime2 has
                    // passed.
                    if(!BuildSettings.Instance.ShortMiniGames)
                    {
                        cannotPlay=true;
                    }
				}
	        }
        }
		
		_winnerSeqPlaying = false;
    }
	
    /// <summary>
    /// Colours the popup by seat and shows a plus or minus sign and the number's magnitude. liczba
    /// -= 2 * liczba negates a negative value, so -3 becomes 3 and the "cyfra_3" child is coloured.
    /// Zero shows no sign.
    /// </summary>
    IEnumerator ShowScores(PlayerColor player, GameObject score,int liczba)
    {
        PointsTXT txtScript= score.GetComponent<PointsTXT>();
        Texture txtImage = null;
        switch ((int)player)
        {
            case (int)PlayerColor.Red : txtImage = Resources.Load("txt_RED_map") as Texture;
                break;
            case (int)PlayerColor.Blue: txtImage = Resources.Load("txt_BLUE_map") as Texture;
                break;
            case (int)PlayerColor.Green: txtImage = Resources.Load("txt_GREEN_map") as Texture;
                break;
            case (int)PlayerColor.Yellow: txtImage = Resources.Load("txt_GOLD_map") as Texture;;
                break;
        }
        if (liczba>0)
        {
            txtScript.PokazPlus();
            txtScript.myTrDigit1anim.transform.FindChild("cyfra_plus").renderer.material.mainTexture = txtImage;
        }
        if (liczba<0)
        {
            txtScript.PokazMinus();
            txtScript.myTrDigit1anim.transform.FindChild("cyfra_minus").renderer.material.mainTexture = txtImage;
            liczba -= 2 * liczba;
        }

        txtScript.pokazWynik(1, liczba, 0, 0);

        if (txtScript.myTrDigit1anim.transform.FindChild("cyfra_" + liczba.ToString())!=null)
        {
			txtScript.myTrDigit1anim.transform.FindChild("cyfra_" + liczba.ToString()).renderer.material.mainTexture = txtImage;
        }
        yield return new WaitForSeconds(1f);    
    }

    /// <summary>
    /// Sets the plain texture as correctTextureName and the "_g" variant as textureName. Each
    /// texture shows the arrow opposite the given direction: Right gives the left arrow, Up gives
    /// the down arrow. For odd seats Left and Right are swapped first, so Right on seat 1 gives the
    /// right arrow. NoDir falls to the right-arrow default.
    /// </summary>
    void SetupAnswerTexture(ArrowDir Dir, out Texture2D textureName, out Texture2D correctTextureName, bool SwitchLeftRight)
    {
        if (SwitchLeftRight && Dir == ArrowDir.Left)
        {
            Dir = ArrowDir.Right;
        }
        else
            if (SwitchLeftRight && Dir == ArrowDir.Right)
        {
            Dir = ArrowDir.Left;
        }
        
		switch (Dir)
		{
			case ArrowDir.Right:
				correctTextureName = leftArrowTexture;
				textureName = leftArrowTexture_g;
				break;
			case ArrowDir.Up:
				correctTextureName = downArrowTexture;
				textureName = downArrowTexture_g;
				break;
			case ArrowDir.Down:
				correctTextureName = upArrowTexture;
				textureName = upArrowTexture_g;
				break;
			case ArrowDir.Left:
				correctTextureName = rightArrowTexture;
				textureName = rightArrowTexture_g;
				break;
			default:
				correctTextureName = rightArrowTexture;
				textureName = rightArrowTexture_g;
				break;
		}
    }

	/// <summary>
	/// Skips seats that have already answered, human seats, and slices up to 8 + currentRound, so
	/// in round 3 slices 0 to 11 are never used. Example with GetCpuDifficult of 0.5: CpuDifficult
	/// is 5, so the seat answers in a given slice with chance 0.06. When it answers, it is correct
	/// when a roll in 0 to 20 is below 14, that is 70 %.
	/// </summary>
	void TryAIAnswer(int PlayerIndex, int DecideCycle)
	{
		if(playerClicked[PlayerIndex])			
			return;
			
		if(DecideCycle <= 8 + currentRound)
			return;
			
		Player p = PlayerManager.GetPlayerByColor((PlayerColor)PlayerIndex);
		if(p.IsHumanPlayer)
			return;
			
			
		float CpuDifficult =  GameManager.GetCpuDifficult()*10f;
		
		
		float DecideProgress = (CpuDifficult*0.01f+0.01f);
		
		if(UnityEngine.Random.Range(0, 1f) > DecideProgress)
			return;		
		
		bool CorrectAnswer = UnityEngine.Random.Range(0f, 20f) < CpuDifficult+9f;		
		
		RegisterAIDecision(CorrectAnswer, DecideCycle);
			
		ArrowDir Ans = ArrowDir.NoDir;
	
		if(CorrectAnswer)
		{
			Ans = goodAnswers[UnityEngine.Random.Range(0, goodAnswers.Count)];
		}else
		{
			Ans = wrongAnswers[UnityEngine.Random.Range(0, wrongAnswers.Count)];			
		}
		
		// Converts the absolute direction into the seat's relative one; PlayerSelectRelDirection
		// adds the seat back. For Up (3) on seat 2 this gives (3 - 2 + 4) % 4 = 1 (Down), and (1 +
		// 2) % 4 = 3 recovers Up.
		ArrowDir RelAns = (ArrowDir)(((int)Ans-PlayerIndex+ArrowDirCount)%ArrowDirCount);
		
		PlayerSelectRelDirection((PlayerColor)PlayerIndex, RelAns, false);
	}	

	/// <summary>
	/// Runs at most once per decide slice, giving every seat one chance in that slice.
	/// </summary>
	void AIAnswer(int DecideSlice)
	{
		if(!canClick)
			return;
		
		if(DecideSlice == LastDecidePart)
			return;
			
		LastDecidePart = DecideSlice;

		for(int p = 0 ; p < 4 ; ++p)
		{
			TryAIAnswer(p, DecideSlice);
		}
	}

	/// <summary>
	/// Caps count at 3 and draws that many distinct good directions, removing each from
	/// wrongAnswers. The inner redraw loops end because at least one direction stays free. With
	/// count 0 or less, one good direction is drawn and one more non-good direction is appended to
	/// wrongAnswers, so that entry may appear twice. msg lists the values, for example "2|0|".
	/// </summary>
	void GenerateAnswers(int count)
	{
		msg = string.Empty;

        if(count > 3) count = 3;

        if (count > 0)
        {
            while (notDone)
            {
                if (goodAnswers.Count >= count)
                {
                    notDone = false;
                    foreach (ArrowDir dir in goodAnswers)
                    {
                        msg += ((int)dir).ToString() + "|";
                    }
                    return;
                }

                ArrowDir randomDir = (ArrowDir)UnityEngine.Random.Range(0, ArrowDirCount);
                while (goodAnswers.Contains(randomDir))
                {
                    randomDir = (ArrowDir)UnityEngine.Random.Range(0, ArrowDirCount);
                }
                goodAnswers.Add(randomDir);
                wrongAnswers.Remove(randomDir);
            }
        }
        else
        {
             while (notDone)
            {
                if (goodAnswers.Count >= 1)
                {
                    notDone = false;
                    foreach (ArrowDir dir in goodAnswers)
                    {
                        msg += ((int)dir).ToString() + "|";
                    }
					
                    return;
                }

                ArrowDir randomDir1 = (ArrowDir)UnityEngine.Random.Range(0, ArrowDirCount);
                while (goodAnswers.Contains(randomDir1))
                {
                    randomDir1 = (ArrowDir)UnityEngine.Random.Range(0, ArrowDirCount);
                }
                goodAnswers.Add(randomDir1);
                wrongAnswers.Remove(randomDir1);
				
				ArrowDir randomDir = (ArrowDir)UnityEngine.Random.Range(0, ArrowDirCount);
                while (goodAnswers.Contains(randomDir))
                {
                    randomDir = (ArrowDir)UnityEngine.Random.Range(0, ArrowDirCount);
                }
                wrongAnswers.Add(randomDir);
            }            
        }
		
	}

	/// <summary>
	/// Draws count distinct arm indices in 0 to 7 into armsList; count must not exceed 8, or no
	/// free index can be found. Note msg2 records them as "3|7|".
	/// </summary>
	void GenerateArms(int count)
    {
		msg2 = string.Empty;

        while (notDoneArms)
        {
            if (armsList.Count >= count)
            {
                notDoneArms = false;
                foreach (int l in armsList)
                {
                    msg2 += l.ToString() + "|";
                }
                return;
            }

            int randomArm = UnityEngine.Random.Range(0, 8);
            while (armsList.Contains(randomArm))
            {
                randomArm = UnityEngine.Random.Range(0, 8);
            }
            armsList.Add(randomArm);
        }
    }

    /// <summary>
    /// Interpolates the scale by elapsed time over totalTime and sets the end scale exactly
    /// afterwards. It stops quietly if the die is destroyed, since a destroyed Transform compares
    /// equal to null in Unity.
    /// </summary>
    IEnumerator DiceScale(Transform diceRot, Vector3 start, Vector3 end, float totalTime)
    {
        float t = 0.0f;
        do
        {
            if (diceRot != null)
            {
                diceRot.localScale = Vector3.Lerp(start, end, t / totalTime);
                yield return null;
                t += Time.deltaTime;
            }
            else
            {
                yield break;
            }
        } while (t < totalTime);
        diceRot.localScale = end;
    }

	/// <summary>
	/// Ignored once the seat has answered or while the answer window is closed. Relative directions
	/// turn by the seat number, so Right (0) pressed on seat 1 becomes Down (1). Only a correct
	/// answer records the seat's time for ranking. The pad textures are chosen from the relative
	/// direction.
	/// </summary>
	void PlayerSelectRelDirection(PlayerColor Player, ArrowDir RelDir, bool Absolute = false)
	{
		int PlayerId = (int)Player;
		if(playerClicked[(int)Player] || !canClick)
			return;
			
		AudioSource.PlayClipAtPoint(buttonPress, base.transform.position, volume);
	
		ArrowDir Dir;
		if(Absolute)
		{
			Dir = RelDir;
		}else
		{
			Dir = (ArrowDir)(((int)RelDir+(int)Player)%4);
		}
		
		bool good = goodAnswers.Contains(Dir);

		if (good)
        {
			goodAnswer[PlayerId] = 1;
			ap[PlayerId].time= Time.time;
		}
        else
        {
			goodAnswer[PlayerId] = 2;
		}
			
		LorraTix.scrPads.player[PlayerId].ApplyItemTexture(waitTexture);

		playerAnswers[PlayerId] = Dir;
		playerClicked[PlayerId] = true;

        SetupAnswerTexture(RelDir, out badAnswerTextures[PlayerId], out answerTextures[PlayerId], (PlayerId%2 == 1));
	}
    
	/// <summary>
	/// Each seat's four handlers send relative directions; for seat 0 the relative and absolute
	/// directions are the same.
	/// </summary>
	void OnTouchOneW0()
	{
		PlayerSelectRelDirection(PlayerColor.Red, ArrowDir.Up);
	}
	
	void OnTouchOneS0()
	{
		PlayerSelectRelDirection(PlayerColor.Red, ArrowDir.Down);
	}
	
	void OnTouchOneD0()
	{
		PlayerSelectRelDirection(PlayerColor.Red, ArrowDir.Right);
	}
	
	void OnTouchOneA0()
	{
		PlayerSelectRelDirection(PlayerColor.Red, ArrowDir.Left);
	}
	
	void OnTouchOneS1()
	{
		DebugLayer.SendLog("S1", DebugLayer.MessagePriority.LEVEL_2);
		PlayerSelectRelDirection(PlayerColor.Blue, ArrowDir.Down);
	}
	
	void OnTouchOneW1()
	{
		DebugLayer.SendLog("W1", DebugLayer.MessagePriority.LEVEL_2);
		PlayerSelectRelDirection(PlayerColor.Blue, ArrowDir.Up);
	}
	
	void OnTouchOneD1()
	{
		DebugLayer.SendLog("D1", DebugLayer.MessagePriority.LEVEL_2);
		PlayerSelectRelDirection(PlayerColor.Blue, ArrowDir.Right);
	}
	
	void OnTouchOneA1()
	{
		DebugLayer.SendLog("A1", DebugLayer.MessagePriority.LEVEL_2);
		PlayerSelectRelDirection(PlayerColor.Blue, ArrowDir.Left);
	}
	
	void OnTouchOneS2()
	{
		PlayerSelectRelDirection(PlayerColor.Green, ArrowDir.Down);
	}
	
	void OnTouchOneW2()
	{
		PlayerSelectRelDirection(PlayerColor.Green, ArrowDir.Up);
	}
	
	void OnTouchOneD2()
	{
		PlayerSelectRelDirection(PlayerColor.Green, ArrowDir.Right);
	}
	
	void OnTouchOneA2()
	{
		PlayerSelectRelDirection(PlayerColor.Green, ArrowDir.Left);
	}
	
	void OnTouchOneS3()
	{
		PlayerSelectRelDirection(PlayerColor.Yellow, ArrowDir.Down);
	}
	
	void OnTouchOneW3()
	{
		PlayerSelectRelDirection(PlayerColor.Yellow, ArrowDir.Up);
	}
	
	void OnTouchOneD3()
	{
		PlayerSelectRelDirection(PlayerColor.Yellow, ArrowDir.Right);	
	}
	
	void OnTouchOneA3()
	{
		PlayerSelectRelDirection(PlayerColor.Yellow, ArrowDir.Left);	
	}

    void PauseEndGame()
    {
        canClick = false;
    }

    /// <summary>
    /// Removes every object tagged "Dice"; Update calls it when a round restarts after a pause.
    /// </summary>
    void DestroyDices()
    {
        GameObject[] td;
        td = GameObject.FindGameObjectsWithTag("Dice");
        for (int i = 0; i < td.Length; i++)
        {
            GameObject.Destroy(td[i]);
        }
    }
	
	/// <summary>
	/// Rebuilds _players from the per-seat records with IDs equal to seat numbers and sorts them by
	/// answer time, earliest first. List.Sort is not stable, so the order of tied times is not
	/// fixed.
	/// </summary>
	void SortTimeScore()
    {
		_players.Clear();
     
		_players.Add(ap[0]);
     
		_players.Add(ap[1]);
     
		_players.Add(ap[2]);
     
		_players.Add(ap[3]);

        _players[0].ID = 0;
        _players[1].ID = 1;
        _players[2].ID = 2;
        _players[3].ID = 3;

        _players.Sort((ArrowsPlayer p1p, ArrowsPlayer p2p) =>
                                                p1p.time.CompareTo(p2p.time));
    }

	/// <summary>
	/// Stores each seat's total on its record and sorts _players by points, highest first.
	/// </summary>
	void SortScore(int p1points, int p2points, int p3points, int p4points)
    {
		_players.Clear();
     
		_players.Add(ap[0]);
     
		_players.Add(ap[1]);
     
		_players.Add(ap[2]);
     
		_players.Add(ap[3]);

		_players[0].points= p1points;
		_players[1].points= p2points;
		_players[2].points= p3points;
		_players[3].points= p4points;
		
        _players[0].ID = 0;
        _players[1].ID = 1;
        _players[2].ID = 2;
        _players[3].ID = 3;

        _players.Sort((ArrowsPlayer p1p, ArrowsPlayer p2p) =>
                                                p2p.points.CompareTo(p1p.points));
    }
}
