/*
 * Runs a four-player pong match as repeated rounds. Awake resets the static state and attaches a
 * power-up manager. OnLetsGo starts the first round and a one-second point tick. Each round spawns
 * a ball at the center, waits, then shoots it unless only one player is alive. Update raycasts
 * along the ball's velocity to publish the ball angle and side through static getters, and it
 * restarts the round if no ball exists for over five seconds. ReportBallScore takes a life from
 * the conceded side, destroys the ball and schedules the next round.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(MultiPongConfig))]
[RequireComponent(typeof(MapConfig))]
public class MGMultiPongGameControl : MonoBehaviour
{
    
    public PaddleControl[] player;
    public List<GameObject> powerUps = new List<GameObject>();
    public GameObject playBall { get; set; }

    public GameObject[] walls;
    public Texture2D[] playerGlowTex;
    private MultiPongConfig configuration;
    public Transform[] spawns;
    public Material[] tailMaterials;
    public Material[] tailMaterials2;
    public Light[] _light;
    public Transform spawnGrid;
    
    public GameObject ball;
    
    public GameObject fog;
    public GameObject wallsColliders;
    private GameObject tmpInstance;
    private Vector3 middlePoint = Vector3.zero;
    private GameObject failObject;
    
    public PointsTXT showPoints;
    
    private MultiPongPowerUpManager powerUpManager;

    public ParticleSystem[] PlayerSpotGlow;

    /// <summary>
    /// The statics are shared with other classes through GetBallSide, GetBallAngle and IfPlay.
    /// Awake resets them because they outlive a scene.
    /// </summary>
    private static PlayerColor _ballSide;
    private static float _ballAngle;
    private float _timeWithoutBall;

    private static bool _play;

    public MultiPongPowerUpManager GetPowerUpManager()
    {
        return powerUpManager;
    }

    void Awake()
    {
        _ballSide = PlayerColor.NoPlayer;
        _ballAngle = 0;
        _play = false;
        failObject = Resources.Load("oSerceFail") as GameObject;
        configuration = GetComponent<MultiPongConfig>();
        ConfigurePowerUpManager();
    }

    void Init()
    {
        ConfigurePlayers();
    }

    void ConfigurePlayers()
    {
        // Assumes the player and walls arrays each hold at least four entries. Index i doubles as
        // the PlayerColor value.
        for (int i = 0; i < 4; i++)
        {
            player[i].color = (PlayerColor) i;
            player[i].SetPlayerMaxMinAngles();
            player[i].lives = GameManager.GetItemsCount();
            player[i].protection = walls[i];
            player[i].speedCoeff = configuration.speedCoeff;
            player[i].assistantSpeedCoeff = configuration.assistantSpeedCoeff;
        }
    }

    void ConfigurePowerUpManager()
    {
        powerUpManager = gameObject.AddComponent<MultiPongPowerUpManager>();
        powerUpManager.GameControl = this;
        // GetComponentsInChildren includes spawnGrid's own transform, so the grid root is also a
        // candidate point.
        powerUpManager.gridPoints = spawnGrid.GetComponentsInChildren<Transform>().ToList<Transform>();
    }
    
    void OnLetsGo()
    {
        NextRound(0f, 2f);
        // Every living player gains one point per second from here on.
        InvokeRepeating("AddPoints", 1f, 1f);
        // set first powerup release after 5 seconds
        powerUpManager.releasePowerUpTimer = Time.time + 5f;
    }
    
    void Update()
    {
        //Show Ball Side
        if (!GameManager.IsMiniGameStarted() || GameManager.IsPaused() || GameManager.IsMiniGameFinished())
        {
            return;
        }

        if (playBall)
        {
            // Clears the no-ball timer whenever a ball exists.
            if (_timeWithoutBall != 0)
            {
                _timeWithoutBall = 0f;
            }
            RaycastHit hit;
            if (Physics.Raycast(playBall.transform.position, playBall.rigidbody.velocity, out hit, float.PositiveInfinity))
            {
                // Angle between the hit point, taken as a vector from the origin, and the ball's
                // forward direction. It is signed by the cross-product side and shifted by 180,
                // giving 0–360.
                _ballAngle = Vector3.Angle(hit.point, playBall.transform.forward);
                _ballAngle *= Mathf.Sign(Vector3.Cross(transform.forward, hit.point).y);
                _ballAngle += 180f;
                DetermineBallSide();
            }
        }
        else
        {
            _timeWithoutBall += Time.deltaTime;
            // More than five seconds without a ball is treated as a stuck round and restarted with
            // no life lost.
            if (_timeWithoutBall > 5.0f)
            {
                StopAllCoroutines();
                SomethingWentWrong();
                _timeWithoutBall = 0f;
            }
        }
    }
    
    void OnPause()
    {
        _play = false;
    }
    
    void OnResume()
    {
        _play = true;
    }

    public void OnPressPadTwo_Left(int id)
    {
        player[id].Steering(configuration.speedCoeff, PaddleControl.Direction.Left);
    }
    
    public void OnPressPadTwo_Right(int id)
    {
        player[id].Steering(configuration.speedCoeff, PaddleControl.Direction.Right);
    }

    public void OnUpPadTwo_Left(int id)
    {
        player[id].SetDirection(PaddleControl.Direction.None);
    }
    
    public void OnUpPadTwo_Right(int id)
    {
        player[id].SetDirection(PaddleControl.Direction.None);
    }
        
    public static PlayerColor GetBallSide()
    {
        return _ballSide;
    }

    public static float GetBallAngle()
    {
        return _ballAngle;
    }

    public static bool IfPlay()
    {
        return _play;
    }
    
    public void DetermineBallSide()
    {
        // Quadrants: +z and −x is Red, +z and +x is Blue, −z and +x is Green, −z and −x is Yellow.
        // A ball exactly on an axis keeps the previous side.
        if ((playBall.transform.position.z > 0) && (playBall.transform.position.x < 0))
        {
            _ballSide = PlayerColor.Red;
        }
        else if ((playBall.transform.position.z > 0) && (playBall.transform.position.x > 0))
        {
            _ballSide = PlayerColor.Blue;
        }
        else if ((playBall.transform.position.z < 0) && (playBall.transform.position.x > 0))
        {
            _ballSide = PlayerColor.Green;
        }
        else if ((playBall.transform.position.z < 0) && (playBall.transform.position.x < 0))
        {
            _ballSide = PlayerColor.Yellow;
        }
    }

    void EndMultiPong()
    {
        powerUpManager.DisablePowerUp();
        Destroy(playBall);
        // play game win sound

        var soundMpWinner = Resources.Load("mp_winner") as AudioClip;
        AudioManager.PlayClip(soundMpWinner);

        GameManager.ShowWinner();
    }

    void NextRound(float waitForInstantiate, float waitForStart)
    {
        StartCoroutine(LaunchNextRound(waitForInstantiate, waitForStart));
    }

    IEnumerator LaunchNextRound(float waitForInstantiate, float waitForStart)
    {
        yield return new WaitForSeconds(waitForInstantiate);
        // Delays spawning while the game is paused.
        while (GameManager.IsPaused())
        {
            yield return null;
        }
        InstantiateBall();
        // The ball is spawned before the end check, and EndMultiPong destroys it again when the
        // match is over.
        if (CheckIfEnd())
        {
            yield break;
        }
        yield return new WaitForSeconds(waitForStart);
        // Shooting waits until the ball's rigidbody is no longer kinematic.
        while (playBall.rigidbody.isKinematic)
        {
            yield return null;
        }
        playBall.GetComponent<PongBallControl>().ShootUp();
        _play = true;
    }

    private void InstantiateBall()
    {
        AudioClip mpGetReadySound = Resources.Load("mp_getReady") as AudioClip;
        AudioManager.PlayClip(mpGetReadySound);

        playBall = Instantiate(ball, middlePoint, ball.transform.rotation) as GameObject;
        playBall.GetComponent<PongBallControl>().pgc = this;
        playBall.transform.LookAt(middlePoint);
        playBall.transform.parent = GameObject.Find("_MAP").transform;
    }

    bool CheckIfEnd()
    {
        if (OnlyOnePlayerLeft())
        {
            EndMultiPong();
            return true;
        }
        return false;
    }

    public void ReportBallScore(PlayerColor color)
    {
        // NoPlayer, which SomethingWentWrong sends, skips the penalty and only restarts the round.
        if (color != PlayerColor.NoPlayer)
        {
            DecreaseLife(color);
            PlayerSpotGlow[(int)color].Emit(1);
            UpdatePointList();
            GameManager.SetObjectOnScreen((int) color, failObject);

            AudioClip mpFailSound = Resources.Load("mp_fail") as AudioClip;
            AudioManager.PlayClip(mpFailSound);
        }

        Destroy(playBall);
        _play = false;
        // The next ball spawns after three seconds and launches two seconds after that.
        NextRound(3f, 2f);
    }

    void AddPoints()
    {
        // The repeating tick skips while paused or finished, so no points accrue then.
        if (GameManager.IsPaused() || GameManager.IsMiniGameFinished())
        {
            return;
        }
        for (int i = 0; i < player.Length; i++)
        {
            if (player[i].IsAlive())
            {
                player[i].points += 1;
            }
        }
        
        UpdatePointList();
    }
    
    public void GlobalDecreaseCpuBaseAccuracy()
    {
        for (int i = 0; i < player.Length; i++)
        {
            player[i].DecreaseBaseAccuracy();
        }
    }

    public void GlobalRestoreCpuBaseAccuracy()
    {
        for (int i = 0; i < player.Length; i++)
        {
            player[i].RestoreBaseAccuracy();
        }
    }
    
    public bool OnlyOnePlayerLeft() 
    {
        int aliveCount = 0;
        
        // Returns true when one or zero players are alive.
        for (int i = 0; i < player.Length; i++) 
        {
            if (player[i].IsAlive())
            {
                aliveCount += 1;
            }
        }
        
        if (aliveCount > 1)
        { 
            return false;
        }
        
        return true;
    }

    public void DecreaseLife(PlayerColor color)
    {
        // Lives never go below 0. Any call at 0 lives still runs KillPlayer and refreshes the item
        // count.
        if (player[(int)color].lives > 0)
        {
            player[(int)color].lives--;
        }
        if (player[(int)color].lives < 1)
        {
            KillPlayer(color);
        }
        GameManager.UpdateItem(color, player[(int)color].lives);
    }

    public void UpdatePointList()
    {
        GameManager.UpdateList(player[0].points, player[1].points, player[2].points, player[3].points);
    }

    public float GetPaddleSpeed()
    {
        return configuration.speedCoeff;
    }
    
    public float GetAssistantSpeed()
    {
        return configuration.assistantSpeedCoeff;
    }

    public void SomethingWentWrong()
    {
        if (gameObject.activeSelf)
        {
            Debug.LogWarning("Something wen't wrong, have to restart round");
            ReportBallScore(PlayerColor.NoPlayer);
        }
    }

    public void KillPlayer(PlayerColor color)
    {
        // The eliminated side's wall is enabled, its meshes are hidden, its particle burst plays
        // and its collider is turned off.
        walls[(int)color].SetActive(true); //wall == protection
        MeshRenderer[] AIrenderers = player[(int) color].GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in AIrenderers) {
            renderer.enabled = false;
        }
        player[(int) color].GetComponentInChildren<ParticleSystem>().Play();
        player[(int) color].GetComponentInChildren<MeshCollider>().enabled = false;
    }
}
