/*
 * Runs a four-player crossbow round against a rotating target. Each frame, Update checks the pause
 * and overlay screens and then either drives the intro sequence through the Wait coroutine or does
 * the short-game setup. Once cannotPlay is cleared, Update slows the target back down after a
 * figure is hit and fires AI crossbows whose raycast lands on the chosen collider. Human shots
 * arrive through OnTouchOne0 to OnTouchOne3, which go through the same PlayerShoot as the AI.
 * OnTimerEnd and CheckIfEnd both start Outro, which stops the target, plays the closing animations
 * and shows the winner. tRot and startRotationSpeed are only set in Init, and the hit damping and
 * pause handling depend on them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Belrodor/Kusze/Game Control")]
public class CrossbowGameControl : LorraTix
{
    public float arrowSpeed = 0.5f;

    //czas gry
    public float gameover = 60f;
    //czas hamowania po hicie
    public float slowDownTime = 3f;
    /// <summary>
    /// Gates all touch input and every per-frame gameplay step. Init, pausing and Outro set it to
    /// true. It is cleared again only when the mini game has started and is not paused.
    /// </summary>
    public bool cannotPlay = true;
    //lista graczy - id oraz punkty
    public List<CrossbowPlayer> _players = new List<CrossbowPlayer>();
    /// <summary>
    /// Indexed 0 to 3, both by the AI checks in Red, Blue, Green, Yellow order and by OnTouchOne0
    /// to OnTouchOne3. Every method here except UpdatePoints looks up the crossbow as a child
    /// component on each call.
    /// </summary>
    public List<Transform> players;
    public GameObject[] objectsToReset;
    private bool once = true;

    //jak bardzo przyspiesza tarcza po hicie
    public float speedupAmount = 20f;

    public int randomTimerAmountMin = 20;
    public int randomTimerAmountMax = 40;

    //togglable in inspector, decides which part of the target the AI aims at
    public int isTarget = 1;
    /// <summary>
    /// Its testRotacja.rotacjaMult is the rotation speed that this class reads and writes
    /// everywhere. The AI rays are aimed at its x and z position.
    /// </summary>
    public Transform target;
    public Transform[] ludki;
    public bool debug = true;

    public MeshCollider[] targetColliders;
    //zmienna do zmniejszania szybkosci tarczy
    private float slowDown;
    /// <summary>
    /// Cached in Init. GetRotationSpeed, the hit damping, the pause handling and Outro all read it.
    /// </summary>
    private testRotacja tRot;
    /// <summary>
    /// The speed that the post-hit damping in Update falls back to. It is captured in Init before
    /// Init zeroes the rotation.
    /// </summary>
    private float startRotationSpeed;
    /// <summary>
    /// Set when any figure reports a hit. Cleared once the rotation has decayed back to
    /// startRotationSpeed.
    /// </summary>
    private bool speedUp;
    public bool cannotPlayX;
    
    public AudioSource source;                              //sound for target movement
    public AudioSource pause;                               //pause sound
    public AudioClip s1;                                    //unused
    public AudioClip s2;                                    //unused
    public AudioSource bullseye;                            //bullseye sound
    public AudioClip winnerSound;                           //unused
    public AudioClip kierat;                                //target rotation sound
    public AudioSource buttonPress;                         //button press sound
    public AudioSource kieratSound;                         //target rotation AudioSource
    public AudioSource intro;                               //intro AudioSource
    public AudioClip oklaski;                               //applause AudioClip
    /// <summary>
    /// The earliest Time.time at which each AI player may fire. It needs at least four entries
    /// because Update indexes 0 to 3.
    /// </summary>
    public float[] nextTouch;
    public bool AI1Shoot;                                   //AI shoot, set to true in: Update()
    public bool AI2Shoot;
    public bool AI3Shoot;
    public bool AI4Shoot;
    public bool introOnce = true;
    public bool introOnceStartCam = true;
    public bool introOnceStartRun = true;
    public bool introOnceGameRun = true;
    public bool introOnceGameCanPlay = true;
    /// <summary>
    /// These large start values keep the Time.time comparisons in Wait false until the intro
    /// schedules real times.
    /// </summary>
    public float startCamTime = 99999f;
    public float startRunTime = 99999f;
    public float startGameTime = 99999f;
    public bool introOnce1 = true;
    public bool introOnceUpdt = true;
    /// <summary>
    /// Records that a pause stopped the target. The resume branch in Update uses it to restart the
    /// rotation, the sound and the animations exactly once.
    /// </summary>
    bool wasPaused;
    public GameObject P1Points;
    public bool winnerAnimBool = true;
    public bool winnerAnimBool2 = true;
    public GameObject winnerAnimP1;
    public GameObject winnerAnimP2;
    public GameObject winnerAnimP3;
    public GameObject winnerAnimP4;
    public GameObject winnerSpawnP1;
    public GameObject winnerSpawnP2;
    public GameObject winnerSpawnP3;
    public GameObject winnerSpawnP4;
    public GameObject introCam;                             //intro camera animation GameObject
    public int randomTimer;
    /// <summary>
    /// When this is 1, the AI fires only on colliders whose name contains "ludek_zbijak", and
    /// isTarget is ignored.
    /// </summary>
    public int ifLudek;
    /// <summary>
    /// One-shot guard, so the short-mode setup in Update runs on a single frame.
    /// </summary>
    bool shortPlay = true;
    public int shortGameTime = 30;
    public int longGameTime = 50;
    public bool debugMode;

    /// <summary>
    /// Cached in OnEnable. It stays disabled during the intro and is re-enabled when play begins or
    /// when this component is disabled.
    /// </summary>
    Camera mainCam;

    public override void Awake()
    {
        base.Awake();

        // Replaces any AudioSource assigned in the inspector with the one on this object, after
        // the base Awake has run.
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Returns the target's current speed multiplier through the tRot reference cached by Init.
    /// </summary>
    public float GetRotationSpeed()
    {
        return tRot.rotacjaMult;
    }

    void OnEnable()
    {
        mainCam = Camera.main;
        // Places the main camera at the pose of the object named MainCamPos, then disables it so
        // the intro camera is what the player sees.
        mainCam.gameObject.transform.rotation = GameObject.Find("MainCamPos").transform.rotation;
        mainCam.gameObject.transform.position = GameObject.Find("MainCamPos").transform.position;
        mainCam.enabled = false;
    }
    
    void OnDisable()
    {
        // mainCam is only assigned in OnEnable, hence the check before re-enabling it.
        if(mainCam)
        {
            mainCam.enabled = true;
        }
    }
    
    #region start camera
    /// <summary>
    /// Update starts a new run of this on every unpaused frame in full mode. Each run waits 0.1 s
    /// and then moves the intro along, with one-shot flags keeping each stage to a single run.
    /// Example: at Time 10, with a 3 s "intro" clip and a 4 s camera clip, startCamTime becomes 13
    /// and startGameTime becomes 17. At 13 the camera flies in and the target spins. At 17 the
    /// timer starts.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.1f);
        // The overlay check is repeated after the delay because a screen may have opened during
        // the 0.1 s wait.
        if (!scrLoading.IsActive
            && !scrTutorial.IsActive
            && !scrScoreBoardWin.IsActive)
        {
            if (introOnceStartCam)
            {
                introOnce1 = true;
                intro.Play();
                startCamTime = Time.time + ludki[0].animation["intro"].clip.length;
                startGameTime = startCamTime + introCam.animation["camera_intro"].clip.length;
                ludki[0].animation.CrossFade("intro", 0.5f);
                ludki[1].animation.CrossFade("intro", 0.5f);
                ludki[2].animation.CrossFade("intro", 0.5f);
                introOnceStartCam = false;
            }
            if (introOnce && Time.time >= startCamTime)
            {

                ludki[0].animation.Stop();
                ludki[1].animation.Stop();
                ludki[2].animation.Stop();
                introCam.animation["camera_intro"].speed = 1f;
                introCam.animation.Play("camera_intro");
                // 40 is the running speed. The resume branch restores the same value, and Update
                // divides the pitch by it.
                target.GetComponent<testRotacja>().rotacjaMult = 40f;
                kieratSound.clip = kierat;
                kieratSound.Play();
                ludki[0].animation.CrossFade("ludek_biegnie", 0.5f);
                ludki[1].animation.CrossFade("ludek_biegnie", 0.5f);
                ludki[2].animation.CrossFade("ludek_biegnie", 0.5f);
                introOnce = false;
            }
            if (Time.time >= startGameTime && introOnceGameRun)
            {
                scrTimer.Go();
                introOnceGameRun = false;
            }
            // This block has no one-shot flag, so it runs on every pass after the game starts and
            // clears cannotPlay again after a pause.
            if (GameManager.IsMiniGameStarted() && !GameManager.IsPaused())
            {
                mainCam.enabled = true;
                introCam.SetActive(false);
                cannotPlay = false;
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Hands every pad player the item count from GameManager as both arrow counters. The loop is
    /// bounded by scrPads.player.Length, so players needs at least that many entries.
    /// </summary>
    void Init()
    {
        tRot = target.GetComponent<testRotacja>();
        startRotationSpeed = tRot.rotacjaMult;
        cannotPlay = true;
        for(int i = 0; i < scrPads.player.Length; i++)
        {
            players[i].GetComponentInChildren<CrossbowController>().arrowCount = GameManager.GetItemsCount();
            players[i].GetComponentInChildren<CrossbowController>().arrowCountTemp = GameManager.GetItemsCount();
        }        

        //randomowanie startów animacji (DRZEWKA)
        for (int index = 0; index < 4; index++)
        {
            // Every pass writes the same animation states, so the times left are those of the last
            // pass: 3, 1.5, 2 and 2.5 seconds.
            GameObject.Find("o_DRZEWO2").animation["drzewo2"].time = 1f * index;
            GameObject.Find("o_KWIATEK_new1").animation["kwiat1"].time = 0.5f * index;
            GameObject.Find("o_KWIATEK_new2").animation["kwiat2"].time = (0.5f * index) + 0.5f;
            GameObject.Find("o_KWIATEK_new3").animation["kwiat3"].time = (0.5f * index) + 1f;
        }

        //randomowanie startów animacji (LUDKI: gesty)
        for (int index = 0; index < 3; index++)
        {
            // Here too only the last pass (index 2) remains: 1, 1.5 and 2 seconds. StopMinions
            // later overrides the second and third figures.
            ludki[0].animation["zakonczenie"].time = 0.5f * index;
            ludki[1].animation["zakonczenie"].time = (0.5f * index) + 0.5f;
            ludki[2].animation["zakonczenie"].time = (0.5f * index) + 1f;
        }

        ludki[0].animation.Stop();
        ludki[1].animation.Stop();
        ludki[2].animation.Stop();

        // Keeps the target still until the intro or the short-game setup sets it to 40.
        target.GetComponent<testRotacja>().rotacjaMult = 0f;
        kieratSound.Stop();
        
        // In full mode the camera clip is frozen at 0.1 s with speed 0 until Wait sets its speed
        // to 1. Short mode skips the intro and uses the main camera straight away.
        if (!BuildSettings.Instance.ShortMiniGames)
        {
            introCam.animation["camera_intro"].time = 0.1f;
            introCam.animation["camera_intro"].speed = 0f;
            introCam.animation.Play("camera_intro");
        }
        else
        {
            mainCam.enabled = true;
            introCam.SetActive(false);
        }
    }

    public void ClearAudio()
    {
        source.clip = null;
    }

    /// <summary>
    /// Ends the round through the same Outro coroutine that CheckIfEnd uses.
    /// </summary>
    void OnTimerEnd()
    {
        StartCoroutine(Outro());
    }
        
    public void StartIntro()
    {
    }


    void Update()
    {
        // Volumes are copied from AudioManager every frame, so a settings change takes effect
        // immediately.
        bullseye.volume = AudioManager.SoundVolume;
        intro.volume = AudioManager.SoundVolume;
        kieratSound.volume = AudioManager.SoundVolume;
        // The movement sound stays silent while introOnceGameRun is true; Wait clears that flag
        // when it starts the timer.
        if (introOnceGameRun) {
            source.Stop();
        }
        // Test setup: for one frame every player gets a single arrow, then the debug flag turns
        // off.
        if(debugMode && debug)
        {
            players[0].GetComponentInChildren<CrossbowController>().arrowCount = 1;
            players[1].GetComponentInChildren<CrossbowController>().arrowCount = 1;
            players[2].GetComponentInChildren<CrossbowController>().arrowCount = 1;
            players[3].GetComponentInChildren<CrossbowController>().arrowCount = 1;
            debug = false;
        }

        // Intro progression stops while loading, the tutorial, the pause scoreboard or the options
        // screen is shown.
        if (!scrLoading.IsActive
             && !scrTutorial.IsActive
             && !scrScoreBoardPause.IsActive
             && !scrOptions.IsActive)
        {
            if (!BuildSettings.Instance.ShortMiniGames)
            {
                StartCoroutine(Wait());
            }
            else
            {
                // Short mode uses a 30 s timer by default, starts running and spinning at speed 40
                // immediately, and starts the timer on the same frame.
                if (shortPlay)
                {
                    scrTimer.SetTimer(shortGameTime);
                    ludki[0].animation.CrossFade("ludek_biegnie", 0.5f);
                    ludki[1].animation.CrossFade("ludek_biegnie", 0.5f);
                    ludki[2].animation.CrossFade("ludek_biegnie", 0.5f);
                    target.GetComponent<testRotacja>().rotacjaMult = 40f;
                    kieratSound.clip = kierat;
                    kieratSound.Play();
                    shortPlay = false;
                    scrTimer.Go();
                }
                if (GameManager.IsMiniGameStarted() && !GameManager.IsPaused())
                {
                    cannotPlay = false;
                }
            }
        }

        // While cannotPlay is set, nothing below runs. After a pause this also holds the intro
        // camera animation still.
        if (cannotPlay)
        {
            if(wasPaused)
            {
                introCam.animation.Stop();
            }
            return;
        }

        if (GameManager.IsMiniGameStarted())
        {
            // Pausing zeroes the speed and sets cannotPlay, so later frames return early until the
            // Wait or short-mode branch clears it again.
            if(GameManager.IsPaused())
            {
                tRot.rotacjaMult = 0f;
                kieratSound.Stop();
                cannotPlay = true;
                wasPaused = true;
                ludki[0].animation.Stop();
                ludki[1].animation.Stop();
                ludki[2].animation.Stop();
                return;
            }
            else
            {
                if(wasPaused)
                {
                    wasPaused = false;
                    // Resumes at a fixed 40 rather than the speed before the pause, so a speed-up
                    // from a hit (say 60) comes back as 40.
                    tRot.rotacjaMult = 40f;
                    kieratSound.clip = kierat;
                    kieratSound.Play();
                    ludki[0].animation.Play();
                    ludki[1].animation.Play();
                    ludki[2].animation.Play();
                }
            }
        }

        if (!cannotPlay)
        {
            if (once)
            {
                once = false;
            }
            // A hit on any figure restarts the damping window and clears all three flags, so each
            // hit is counted once.
            if (ludki[0].GetComponent<LudekHit>().isHit ||
                ludki[1].GetComponent<LudekHit>().isHit ||
                ludki[2].GetComponent<LudekHit>().isHit)
            {
                slowDown = Time.time + slowDownTime;
                ludki[0].GetComponent<LudekHit>().isHit = false;
                ludki[1].GetComponent<LudekHit>().isHit = false;
                ludki[2].GetComponent<LudekHit>().isHit = false;
                speedUp = true;
            }
            // Example: a hit at Time 10 with slowDownTime 3 means that from 13 onward the speed
            // drops by 1 per frame until it reaches startRotationSpeed. The decay rate therefore
            // depends on the frame rate.
            if (Time.time >= slowDown && speedUp)
            {
                tRot.rotacjaMult--;
                if (tRot.rotacjaMult <= startRotationSpeed)
                {
                    tRot.rotacjaMult = startRotationSpeed;
                    speedUp = false;
                }
            }

            // An AI player fires only when it is not human, its raycast is on the chosen collider,
            // and its cooldown has passed. PlayerShoot still requires ArrowReady, while the AI
            // flag is set either way.
            if (!PlayerManager.GetPlayerByColor(PlayerColor.Red).IsHumanPlayer && AIShoot(0) && Time.time >= nextTouch[0])
            {
                PlayerShoot(0, true);
                AI1Shoot = true;
            }

            if (!PlayerManager.GetPlayerByColor(PlayerColor.Blue).IsHumanPlayer && AIShoot(1) && Time.time >= nextTouch[1])
            {
                PlayerShoot(1, true);
                AI2Shoot = true;
            }

            if (!PlayerManager.GetPlayerByColor(PlayerColor.Green).IsHumanPlayer && AIShoot(2) && Time.time >= nextTouch[2])
            {
                PlayerShoot(2, true);
                AI3Shoot = true;
            }

            if (!PlayerManager.GetPlayerByColor(PlayerColor.Yellow).IsHumanPlayer && AIShoot(3) && Time.time >= nextTouch[3])
            {
                PlayerShoot(3, true);
                AI4Shoot = true;
            }

            // The pitch follows the speed relative to 40: 40 gives 1 and 80 gives 2.
            kieratSound.pitch = tRot.rotacjaMult / 40f;
        }
    }

    public void CheckIfEnd()
    {
        if(NoPlayersLeft())
        {
            StartCoroutine(Outro());
        }
    }

    void SkipIntro()
    {
    }

    /// <summary>
    /// A crossbow that is still active ends the scan early. An empty list counts as no players
    /// left.
    /// </summary>
    bool NoPlayersLeft()
    {
        for(int i = 0; i < players.Count; i++)
        {
            if(!players[i].GetComponentInChildren<CrossbowController>().CrossbowInactive)
            {
                return false;
            }
        }

        return true;
    }

    IEnumerator Outro()
    {
        // cannotPlay is set first so that Update and the touch handlers stop acting during the
        // outro.
        cannotPlay = true;
        GameManager.EndMiniGame();

        ludki[0].GetComponent<LudekHit>().ThrowArrow();
        ludki[1].GetComponent<LudekHit>().ThrowArrow();
        ludki[2].GetComponent<LudekHit>().ThrowArrow();
        
        // Blocks until the spin has eased from its current speed to 0 over 2 s. Starting at 60,
        // the speed is 30 after 1 s.
        yield return StartCoroutine(StopShootingTarget(tRot.rotacjaMult, 0f, 2f));
        StopMinions();

        // Short mode shows the winner straight after the figures stop and skips the camera and
        // applause.
        if(BuildSettings.Instance.ShortMiniGames)
        {
            GameManager.ShowWinner();
            yield break;
        }

        // The camera move runs alongside the wait below and is not awaited.
        StartCoroutine(OutroCamera());

        // Clapping starts 1.5 s before the "zakonczenie" clip of the third figure would end.
        yield return new WaitForSeconds(ludki[2].animation["zakonczenie"].clip.length - 1.5f);
        ludki[0].animation.Play("klaskanie");

        AudioManager.PlayClip(oklaski);
        ludki[1].animation.Play("klaskanie");
        AudioManager.PlayClip(oklaski);
        ludki[2].animation.Play("klaskanie");
        AudioManager.PlayClip(oklaski);
        GameManager.ShowWinner();
    }

    /// <summary>
    /// Setting timeEnd switches each LudekHit into spinning and then destroying its arrows. The
    /// "zakonczenie" offsets of 0, 0.5 and 1.5 s stagger the figures.
    /// </summary>
    void StopMinions()
    {
        tRot.rotacjaMult = 0f;
        ludki[0].GetComponent<LudekHit>().timeEnd = true;
        ludki[1].GetComponent<LudekHit>().timeEnd = true;
        ludki[2].GetComponent<LudekHit>().timeEnd = true;

        ludki[0].animation.Stop();
        ludki[1].animation.Stop();
        ludki[2].animation.Stop();

        ludki[0].animation.Play("zakonczenie");
        ludki[1].animation["zakonczenie"].time = 0.5f;
        ludki[1].animation.Play("zakonczenie");
        ludki[2].animation["zakonczenie"].time = 1.5f;
        ludki[2].animation.Play("zakonczenie");
    }

    /// <summary>
    /// The parameter named source shadows the AudioSource field inside this method. The
    /// interpolation factor runs from 0 toward 1, and because the loop exits before reaching 1, the
    /// final assignment pins the speed exactly to destination.
    /// </summary>
    IEnumerator StopShootingTarget(float source, float destination, float overTime)
    {
        float startTime = Time.time;
        
        while(Time.time < startTime + overTime)
        {
            tRot.rotacjaMult = Mathf.Lerp(source, destination, (Time.time - startTime) / overTime);
            ludki[0].animation["ludek_biegnie"].normalizedSpeed = Mathf.Lerp(1.0f, 0f, (Time.time - startTime) / overTime);
            ludki[1].animation["ludek_biegnie"].normalizedSpeed = Mathf.Lerp(1.0f, 0f, (Time.time - startTime) / overTime);
            ludki[2].animation["ludek_biegnie"].normalizedSpeed = Mathf.Lerp(1.0f, 0f, (Time.time - startTime) / overTime);
            yield return null;
        }

        tRot.rotacjaMult = destination;
    }

    /// <summary>
    /// Over 5 s, eases Camera.main toward height 4, keeping its x and z, while rolling it 6 degrees
    /// per second around its own forward axis, about 30 degrees in all.
    /// </summary>
    IEnumerator OutroCamera()
    {
        float startTime = Time.time;
        float overTime = 5;
        Vector3 source = Camera.main.transform.position;
        float cameraFinalY = 4f;

        while(Time.time < startTime + overTime)
        {
            Camera.main.transform.position = Vector3.Lerp(source, new Vector3(Camera.main.transform.position.x, cameraFinalY, Camera.main.transform.position.z), (Time.time - startTime) / overTime);
            Camera.main.transform.Rotate(Vector3.forward, Time.deltaTime * 6);
            yield return null;
        }
    }

    IEnumerator WaitForMe(float sec)
    {
        yield return new WaitForSeconds(sec);
    }

    /// <summary>
    /// Sends the four players' hitPoints to GameManager in index order. Unlike the other methods,
    /// it reads CrossbowController from each player transform itself.
    /// </summary>
    public void UpdatePoints()
    {
        GameManager.UpdateList(
            players[0].GetComponent<CrossbowController>().hitPoints,
            players[1].GetComponent<CrossbowController>().hitPoints,
            players[2].GetComponent<CrossbowController>().hitPoints,
            players[3].GetComponent<CrossbowController>().hitPoints
        );
    }

    private void PlayerShoot(int id, bool shoot)
    {
        // Fires only while the crossbow reports ArrowReady, so shots requested before then are
        // dropped.
        CrossbowController crossControl = players[id].GetComponentInChildren<CrossbowController>();
        if (crossControl.ArrowReady)
        {
            crossControl.Shoot();
        }
    }

    #region controls
    
    #region normal gameplay controls

    void OnTouchOne0()
    {
        // Every touch handler checks cannotPlay, so presses during the intro, a pause or the outro
        // do nothing.
        if(!cannotPlay)
            PlayerShoot(0,true);
    }

    void OnTouchOne1()
    {
        if (!cannotPlay)
            PlayerShoot(1,true);
    }

    void OnTouchOne2()
    {
        if (!cannotPlay)
            PlayerShoot(2,true);
    }

    void OnTouchOne3()
    {
        if (!cannotPlay)
            PlayerShoot(3,true);
    }

    #endregion
    #endregion

    /// <summary>
    /// Casts one ray from the crossbow and returns true when the first collider hit matches the
    /// current aim: the "ludek_zbijak" name when ifLudek is 1, otherwise the name fragment selected
    /// by isTarget. An isTarget outside 1 to 6 never matches, and a crossbow with no arrows never
    /// fires.
    /// </summary>
    bool AIShoot(int id)
    {
        CrossbowController crossControl = players[id].GetComponentInChildren<CrossbowController>();
        RaycastHit Hit;
        // This is a point, not a direction. For a crossbow at (2,1,5) and a target at (0,3,0), the
        // point is (0,1,0) and the ray direction is (-2,0,-5), which keeps the ray horizontal.
        Vector3 dir = new Vector3(target.position.x, crossControl.transform.position.y, target.position.z);
        if (crossControl.arrowCount > 0 && Physics.Raycast(crossControl.transform.position, dir - crossControl.transform.position, out Hit))
        {
            if (ifLudek == 1)
            {
                if (Hit.collider.name.Contains("ludek_zbijak"))
                {
                    Debug.DrawLine(crossControl.transform.position, Hit.point, Color.magenta);
                    return true;
                }
            }
            else
            {
                if (isTarget == 6 && Hit.collider.name.Contains("t61"))
                {
                    Debug.DrawLine(crossControl.transform.position, Hit.point, Color.blue);
                    return true;
                }
                else if (isTarget == 5 && Hit.collider.name.Contains("t71"))
                {
                    Debug.DrawLine(crossControl.transform.position, Hit.point, Color.cyan);
                    return true;
                }
                else if (isTarget == 4 && Hit.collider.name.Contains("t81"))
                {
                    Debug.DrawLine(crossControl.transform.position, Hit.point, Color.gray);
                    return true;
                }
                else if (isTarget == 3 && Hit.collider.name.Contains("t91"))
                {
                    Debug.DrawLine(crossControl.transform.position, Hit.point, Color.white);
                    return true;
                }
                else if (isTarget == 2 && Hit.collider.name.Contains("LUDEK"))
                {
                    Debug.DrawLine(crossControl.transform.position, Hit.point, Color.yellow);
                    return true;
                }
                else if (isTarget == 1 && Hit.collider.name.Contains("t101"))
                {
                    Debug.DrawLine(crossControl.transform.position, Hit.point, Color.green);
                    return true;
                }
            }
        }
        return false;
    }

    public void UpdateArrowCountForPlayer(PlayerColor color, int arrowCount)
    {
        // The colour enum value is used directly as the pad index, so its order must match
        // scrPads.player.
        scrPads.player[(int)color].ApplyItem(arrowCount);
    }
}

/// <summary>
/// Serializable so that the _players list shows its ID and points in the inspector.
/// </summary>
[System.Serializable]
public class CrossbowPlayer
{
    public int ID;
    public int points;
}
