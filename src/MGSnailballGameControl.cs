/*
 * Runs a four-player ball-shooting mini game, with per-player state in the nested player class at
 * the index equal to that player's PlayerColor value. Start builds the players from the spawn
 * points and the springs found by name, and Init creates a first ball for each player and sets
 * their ball counts. A press starts PlayerSpringResizing, which ramps Strength up; the release
 * fires the ball, lowers the count and schedules CreateNewBall, which also starts CpuShoot for
 * non-human players. When every ball is shot or the timer ends, EndSnailBall waits for all balls
 * to stop, ends the mini game and plays the outro. OnPause stops all coroutines, and OnResume
 * restarts the ones each player still needs.
 */
using UnityEngine;
using System.Collections;

public class MGSnailballGameControl : MonoBehaviour
{
    public class player
    {
        public PlayerColor Color = PlayerColor.NoPlayer;
        public int Score = 0;
        public int ballCount = 0;
        public float Strength = 0;

        public float timeToShoot = 1.4f;
        public float timer = 0f;
        public float timer2 = 0f;

        public bool CanShoot = true;

        public bool IsPressed = false;

        public bool OnZone = false;

        /// <summary>
        /// Set while CreateNewBall waits out _shootInterval; OnResume reads it to restart ball
        /// creation that StopAllCoroutines cut off.
        /// </summary>
        public bool WaitingForBall = false;

        public Vector3 InitialPos = Vector3.zero;
        public Quaternion InitialRot = Quaternion.identity;

        public MGSnailballBowl BallControl;

        public Transform Spring;

        public player(PlayerColor color, Vector3 initPos, Quaternion initRot, Transform spring)
        {
            Color = color;
            InitialPos = initPos;
            InitialRot = initRot;
            Spring = spring;
        }

    }

    // Use this for initialization
    void Awake()
    {
        if (GameManager.Instance == null)
        {
            Application.LoadLevelAdditive("FamilyPartyGames");
        }
    }

    MGSnailballCutScenes _cutScenes;
    void Start()
    {
        Player = new player[4];
        _cutScenes = GetComponentInChildren<MGSnailballCutScenes>();
        RenderSettings.ambientLight = Color.black;
        for (int i = 0; i < Player.Length; i++)
        {
            // Springs are found by the names SPREZYNA1 to SPREZYNA4, so player i gets spring i+1,
            // and spawns needs four entries.
            _springs[i] = GameObject.Find("SPREZYNA" + (i + 1)).transform;
            Player[i] = new player((PlayerColor)i, spawns[i].position, spawns[i].rotation, _springs[i]);
        }
    }

    Transform[] _springs = new Transform[4];

    private const float drag = 0.2f; //Obliczenia w silniku dotyczącego oporu    
    private const float mass = 8f; //Masa Kuli
    private float _shootInterval = 1.0f; //Czas jaki upływa od strzału do stworzenia kolejnej piłki
    /// <summary>
    /// Points per zone index, for example zone 5 scores 6 and zone 9 scores 25.
    /// </summary>
    public int[] ScoreTable = new int[10] { 0, 1, 2, 3, 4, 6, 8, 10, 15, 25 }; //Tablica zliczajaca punkty dla kolejnych stref


    /// <summary>
    /// These values are set by the OnGUI sliders and passed to each ball in CreateNewBall, so a
    /// change affects only balls created after it.
    /// </summary>
    private float dynamicFrictionSliderValue = 1f, staticFrictionSliderValue = 1f, bouncinessSliderSliderValue = 1f;

 
    /// <summary>
    /// On release, Strength is clamped into 2 to 15000, so even a very short tap shoots with a
    /// force of 2.
    /// </summary>
    private int _minForce = 2; //Minimalna wartość siły strzału
    private int _maxForce = 15000; //Maksymalna wartość siły strzału

    private float _angularDrag = .2f; // Opór przy toczeniu piłki


    public Texture[] textures = new Texture[4]; // Wartości z tablicy to Assety z podpiętymi texturami
    public Texture[] textColors = new Texture[4];
    public GameObject textObject;

    public Transform[] spawns = new Transform[4];

    public player[] Player;

   /// <summary>
   /// ballCount can be set after the coroutines start, because CreateNewBall waits _shootInterval
   /// before it checks the count.
   /// </summary>
   void Init()
    {
        foreach (player p in Player)
        {
            StartCoroutine(CreateNewBall((int)p.Color));
            p.ballCount = GameManager.GetItemsCount();// balls count table contains detached count of ball for player
        }
    }

   void StartIntro()
   {
       StartCoroutine(StartGame());
   }

   /// <summary>
   /// Waits until play is running, thinks for 1.0 to 4.9 s, presses, then holds until the spring
   /// ramp reaches a random share of _maxForce. Example: difficulty 0.5 gives minStrength 8 and a
   /// share of 0.51 to 0.62, so it releases at about 7650 to 9300.
   /// </summary>
   IEnumerator CpuShoot(int playerId)
    {
        // wait while finish
        while (GameManager.IsMiniGameFinished() || !GameManager.IsMiniGameStarted()) yield return null;
        // think
        float thinkTime = Random.Range(10,50)/10f;
        yield return new WaitForSeconds(thinkTime);

        OnPressPadOne(playerId);

        // random strenght
        int minStrength = (int)(16f * GameManager.GetCpuDifficult());
        float strengthRandom = 0.43f + Random.Range(minStrength,20) / 100.00f;

        while (Player[playerId].Strength < _maxForce * strengthRandom) yield return null;

        OnPressUp(playerId);
    }

    IEnumerator StartGame()
    {
        // Yielding on the nested coroutine makes play start only after the intro has finished.
        yield return StartCoroutine(_cutScenes.PlayIntro());
        
        StartSnailball();
    }

    void SkipIntro()
    {
        _cutScenes.SkipIntro();
        StartSnailball();
    }

    void StartSnailball()
    {
        GameManager.StartPlaying();
    }

    /// <summary>
    /// Stops the spring ramps, pending balls, CPU shots and the ending sequence together, and
    /// resets each press and spring so that nothing stays half charged.
    /// </summary>
    void OnPause()
    {
        StopAllCoroutines();
        foreach (player p in Player)
        {
            p.CanShoot = false;
            p.IsPressed = false;
            p.Spring.localScale = Vector3.one;
        }
    }

    void OnResume()
    {
        foreach (player p in Player)
        {
            // CreateNewBall starts CpuShoot itself for CPU players, so continue keeps a second
            // CpuShoot from starting.
            if (p.WaitingForBall)
            {
                StartCoroutine(CreateNewBall((int)p.Color));
                continue;
            }
            if (!PlayerManager.IsHumanPlayer(p.Color))
            {
                StartCoroutine(CpuShoot((int)p.Color));
            }
            p.CanShoot = true;
        }
        // EndSnailBall was stopped by OnPause, so it starts again from its beginning.
        if (_endPending)
        {
            StartCoroutine(EndSnailBall());
        }
    }

    public void UpdateScores()
    {
        GameManager.UpdateList(Player[0].Score, Player[1].Score, Player[2].Score, Player[3].Score);
    }

    public void OnZone(int x, bool y)
    {
        Player[x].OnZone = y;
    }

    /// <summary>
    /// Waits _shootInterval, then, if the player has balls left, spawns pr_ball at the player's
    /// spawn point as a child of this object so that the child-component searches find it. An old
    /// ball still closer than 1 unit to the spawn point, for example after rolling 0.5, is
    /// destroyed first, while one at exactly 0 or 3 units is left. CpuShoot is scheduled even with
    /// no balls left, and its press then returns early.
    /// </summary>
    public IEnumerator CreateNewBall(int playerId)
    {
        Player[playerId].WaitingForBall = true;
        yield return new WaitForSeconds(_shootInterval);
        Player[playerId].WaitingForBall = false;

        if (Player[playerId].ballCount > 0)
        {
            float dist = 0;
            if (Player[playerId].BallControl)
            {
                dist = Vector3.Distance(Player[playerId].BallControl.transform.position, Player[playerId].InitialPos);
                if (dist < 1 && dist != 0)
                {
                    Destroy(Player[playerId].BallControl.gameObject);
                }
            }

            Player[playerId].CanShoot = true;
            GameObject ball = Instantiate(Resources.Load("Prefabs/pr_ball"), Player[playerId].InitialPos, Player[playerId].InitialRot) as GameObject;
            ball.transform.parent = transform;
            Player[playerId].BallControl = ball.AddComponent<MGSnailballBowl>();
            Player[playerId].BallControl.Create((PlayerColor)playerId, this, textures[playerId], textColors[playerId],
                                    drag, _angularDrag, mass, dynamicFrictionSliderValue, staticFrictionSliderValue,
                                    bouncinessSliderSliderValue);
        }

        if (!PlayerManager.IsHumanPlayer((PlayerColor)playerId))
        {
                StartCoroutine(CpuShoot(playerId));
        }

    }

    public GameObject GenerateBall()
    {
        return null;
    }

    #region touch reactions
    //Touch calls

    void OnTouchOne0() { /*pressed*/ }
    void OnTouchOne1() { /*held down*/ }
    void OnTouchOne2() { /*press release*/ }
    void OnTouchOne3() { /*hover*/ }

    public void OnPressPadOne(int playerId)
    {
        // Ignores the press when there are no balls, when shooting is blocked, or when a press is
        // already active, so repeated pad events never start a second ramp.
        if (Player[playerId].ballCount == 0 ||
            !Player[playerId].CanShoot ||
             Player[playerId].IsPressed)
            return;
        
        Player[playerId].IsPressed = true;
        StartCoroutine(PlayerSpringResizing((PlayerColor)playerId));
    }

    public void OnButtonUpPadOne(int playerId)
    {
        OnPressUp(playerId);
    }

    /// <summary>
    /// The count is lowered and reported before CheckIfEnd, so the last shot starts the ending.
    /// CanShoot stays false until the next ball is created.
    /// </summary>
    void OnPressUp(int playerId)
    {
        if (Player[playerId].ballCount == 0 ||
              !Player[playerId].CanShoot ||
              !Player[playerId].IsPressed)
            return;

        AudioClip shootClip = Resources.Load("FPG_Snailball_sound_shoot") as AudioClip;
        AudioManager.PlayClip(shootClip);

        Player[playerId].ballCount--;
        GameManager.UpdateItem((PlayerColor)playerId, Player[playerId].ballCount);
        
        Player[playerId].Strength = Mathf.Clamp(Player[playerId].Strength, _minForce, _maxForce);

        Player[playerId].BallControl.Shoot(Player[playerId].Strength);
        
        CheckIfEnd();

        Player[playerId].Strength = 0;
        Player[playerId].Spring.localScale = Vector3.one;

        StartCoroutine(CreateNewBall(playerId));
        Player[playerId].IsPressed = false;
        Player[playerId].CanShoot = false;
    }

    #endregion
    /// <summary>
    /// Raises Strength from 0 to _maxForce and squashes the spring's z scale from 1 to 0.1 over the
    /// length of the spring sound, stopping early on release. Example: with a 2 s clip, a release
    /// after 0.5 s gives 3750; holding past the clip leaves the last value computed.
    /// </summary>
    IEnumerator PlayerSpringResizing(PlayerColor color)
    {
        AudioClip springClip = Resources.Load("FPG_Snailball_sound_spring") as AudioClip;
        AudioManager.PlayClip(springClip);
        float overTime = springClip.length;
        float startTime = Time.time;

        while (Time.time < startTime + overTime && Player[(int)color].IsPressed)
        {
            Player[(int)color].Strength = Mathf.Lerp(0, _maxForce, (Time.time - startTime)/ overTime);
            Player[(int)color].Spring.localScale = Vector3.Lerp(Vector3.one, new Vector3(1, 1, 0.1f), (Time.time - startTime)/overTime);
            yield return null;
        }
    }

    public  void DragonBowlCatch(PlayerColor direction)
    {
       _cutScenes.DragoCatch(direction);
    }

    void OnTimerEnd()
    {
        StartCoroutine(EndSnailBall());
    }

    /// <summary>
    /// True only when every player has 0 balls left.
    /// </summary>
    bool LastBallShooted()
    {
        foreach (player p in Player)
        {
            if (p.ballCount != 0) return false; 
        }
        return true;
    }

    bool _endPending = false;

    public void CheckIfEnd()
    {
        if (LastBallShooted())
        {
            StartCoroutine(EndSnailBall());
        }
    }

    /// <summary>
    /// _endPending lets OnResume restart this sequence after a pause. The balls are collected once
    /// before the first wait for stillness, and if(bowl) skips any that were destroyed in the
    /// meantime. PerformEnd is followed by a second wait, so the outro and winner come only after
    /// those balls stop again.
    /// </summary>
    IEnumerator EndSnailBall()
    {
        _endPending = true;
        float shortTime = 1f;
        yield return new WaitForSeconds(shortTime);

        MGSnailballBowl[] bowls = GetComponentsInChildren<MGSnailballBowl>();

       while (!IsZeroVeclocity())
        {
            yield return null;
        }

        GameManager.EndMiniGame();

        foreach(MGSnailballBowl bowl in bowls)
        {
            if(bowl) bowl.PerformEnd();
        }

        while (!IsZeroVeclocity())
        {
            yield return null;
        }

        _cutScenes.StartOutro();

        GameManager.ShowWinner();
        _endPending = false;
        
    }

    public Transform GetDragonJaw()
    {
        return _cutScenes.trDragonJaw;
    }

    /// <summary>
    /// A ball without a rigidbody counts as stopped, and Unity's vector comparison treats very
    /// small velocities as zero.
    /// </summary>
    bool IsZeroVeclocity()
    {
        MGSnailballBowl[] bowls = GetComponentsInChildren<MGSnailballBowl>();

        foreach (MGSnailballBowl bowl in bowls)
        {
            if (bowl.rigidbody && bowl.rigidbody.velocity != Vector3.zero)
            {
                return false;
            }
        }

        return true;
    }

    void SnailballPhysicsControl()
    {
        ;
    }

    /// <summary>
    /// Draws three sliders from 0 to 1 every GUI pass, and their values feed the physics settings
    /// of new balls.
    /// </summary>
    void OnGUI()
    {
        GUILayout.Label("Dynamic Friction");
        dynamicFrictionSliderValue = GUILayout.HorizontalSlider(dynamicFrictionSliderValue, 0.0f, 1.0f);
        GUILayout.Label("Static Friction");
        staticFrictionSliderValue = GUILayout.HorizontalSlider(staticFrictionSliderValue, 0.0f, 1.0f);
        GUILayout.Label("Bounciness");
        bouncinessSliderSliderValue = GUILayout.HorizontalSlider(bouncinessSliderSliderValue, 0.0f, 1.0f);
    }
}
