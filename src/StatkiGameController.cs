using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs ShipRace on the map object. Init puts a ship per seat (ships[i] is seat i, PlayerColor i)
/// on the lanes of the track generator (its SpawnValuesX, 6 units apart as the ships' look-outs
/// expect); OnLetsGo starts the waves: after the generator's startWait each wave sets the race
/// speed to its WaveSpeed and gets an equal share of the game time (plus waveWait). The ships stay
/// where they are and the hazards come at them at GetCurSpeed. Pads move a ship a lane left or
/// right, computer ships dodge what their look-outs see. A sinking ship takes its place (the ships
/// still afloat); the last afloat, or at the timer's end the healthiest, wins. The points are the
/// ships a player outlasted.
/// </summary>
public class StatkiGameController : MonoBehaviour
{
    public Ship[] ships = new Ship[4];
    public MGShipRaceTrackGenerator trackGenerator;
    /// <summary>
    /// The HUD's health pictures: index health / 10, so 11 of them.
    /// </summary>
    public Texture2D[] life = new Texture2D[11];
    /// <summary>
    /// How fast the race speed follows the wave's, per second.
    /// </summary>
    public float acceleration = 1f;

    private static float _curSpeed;
    private float _targetSpeed;
    private float[] _lanes = new float[0];
    private float[] _cpuNextLook = new float[4];
    private bool _raceOver;
    private int _afloatShown;

    /// <summary>
    /// The race speed: how fast the hazards come; 0 while paused.
    /// </summary>
    public static float GetCurSpeed()
    {
        return _curSpeed;
    }

    void Awake()
    {
        // Statics outlive the scene.
        _curSpeed = 0f;
        if (trackGenerator == null)
        {
            trackGenerator = FindObjectOfType(typeof(MGShipRaceTrackGenerator)) as MGShipRaceTrackGenerator;
        }
    }

    void Init()
    {
        _raceOver = false;
        _curSpeed = 0f;
        _targetSpeed = 0f;
        _lanes = (float[])trackGenerator.SpawnValuesX.Clone();
        System.Array.Sort(_lanes);

        for (int i = 0; i < ships.Length; i++)
        {
            Ship ship = ships[i];
            ship.shipID = i + 1;
            ship.ShipColor = (PlayerColor)i;
            ship.points = 0;
            if (ship.RealPosition == null)
            {
                ship.RealPosition = ship.GetComponent<ShipRealPosition>();
                if (ship.RealPosition == null)
                {
                    ship.RealPosition = ship.gameObject.AddComponent<ShipRealPosition>();
                }
            }
            ship.RealPosition.ship = ship;
            // Spread the seats over the lanes: 0,1,2,3 on four lanes, 0,1,3,4 on five.
            int track = ships.Length > 1 ? Mathf.RoundToInt(i * (_lanes.Length - 1) / (float)(ships.Length - 1)) : 0;
            ship.RealPosition.Place(track, _lanes[track]);
            ShowLife(ship);
        }
        ShipManager.SetShips(ships);
        _afloatShown = ShipManager.Count();
        for (int track = 0; track < _lanes.Length; track++)
        {
            ShipManager.RearangeShipsOnTrack(track);
        }
        UpdatePointList();
    }

    void OnLetsGo()
    {
        foreach (Ship ship in ShipManager.GetShips())
        {
            ship.StartShip();
        }
        StartCoroutine(RunWaves());
    }

    IEnumerator RunWaves()
    {
        float waited = 0f;
        while (waited < trackGenerator.startWait)
        {
            waited += PlayingTime();
            yield return null;
        }
        float waveDuration = (float)GameManager.GetGameDuration() / trackGenerator.Waves.Length;
        for (int i = 0; i < trackGenerator.Waves.Length && !_raceOver; i++)
        {
            _targetSpeed = trackGenerator.Waves[i].WaveSpeed;
            trackGenerator.StartWave(i);
            waited = 0f;
            while (waited < waveDuration + trackGenerator.waveWait)
            {
                waited += PlayingTime();
                yield return null;
            }
        }
    }

    /// <summary>
    /// This frame's time, unless paused: paused time does not count for the waves.
    /// </summary>
    float PlayingTime()
    {
        return GameManager.IsPaused() ? 0f : Time.deltaTime;
    }

    void Update()
    {
        if (!GameManager.IsMiniGameStarted() || GameManager.IsPaused())
        {
            _curSpeed = 0f;
            return;
        }
        _curSpeed = Mathf.MoveTowards(_curSpeed, _raceOver ? 0f : _targetSpeed, acceleration * Time.deltaTime);
        if (!_raceOver && !GameManager.IsMiniGameFinished())
        {
            SteerComputerShips();
        }
        if (_afloatShown != ShipManager.Count())
        {
            _afloatShown = ShipManager.Count();
            UpdatePointList();
        }
    }

    /// <summary>
    /// A computer ship looks ahead every so often (more often on a harder level) and, with a hazard
    /// in its lane, moves to a free side lane, or to the side with the smaller danger. On easier
    /// levels it sometimes does not react.
    /// </summary>
    void SteerComputerShips()
    {
        float difficulty = Mathf.Clamp01(GameManager.GetCpuDifficult());
        foreach (Ship ship in ShipManager.GetShips())
        {
            int seat = ship.shipID - 1;
            if (PlayerManager.IsHumanPlayer((PlayerColor)seat) || Time.time < _cpuNextLook[seat] || ship.RealPosition.IsMoving())
            {
                continue;
            }
            _cpuNextLook[seat] = Time.time + Mathf.Lerp(0.6f, 0.15f, difficulty);
            if (!ship.IsObsticleBefore() || Random.Range(0f, 1f) > 0.5f + 0.5f * difficulty)
            {
                continue;
            }
            int track = ship.RealPosition.Track;
            bool canLeft = track > 0;
            bool canRight = track < _lanes.Length - 1;
            bool leftEmpty = canLeft && ship.LeftEmpty();
            bool rightEmpty = canRight && ship.RightEmpty();
            int side = 0;
            if (leftEmpty && rightEmpty)
            {
                side = Random.Range(0, 2) == 0 ? -1 : 1;
            }
            else if (leftEmpty)
            {
                side = -1;
            }
            else if (rightEmpty)
            {
                side = 1;
            }
            else if (canLeft && ship.leftDanger < ship.frontDanger && (!canRight || ship.leftDanger <= ship.rightDanger))
            {
                side = -1;
            }
            else if (canRight && ship.rightDanger < ship.frontDanger)
            {
                side = 1;
            }
            if (side != 0)
            {
                MoveShip(seat, side);
            }
        }
    }

    /// <summary>
    /// Moves a seat's ship one lane: -1 left (smaller x), 1 right. Only a ship afloat during play,
    /// inside the lanes.
    /// </summary>
    public bool MoveShip(int seat, int side)
    {
        if (!GameManager.IsMiniGameStarted() || GameManager.IsPaused() || GameManager.IsMiniGameFinished() || _raceOver)
        {
            return false;
        }
        Ship ship = ShipManager.GetShipByNumber(seat);
        if (ship == null || !ship.IsAlive())
        {
            return false;
        }
        int from = ship.RealPosition.Track;
        int to = from + side;
        if (to < 0 || to >= _lanes.Length || !ship.RealPosition.MoveToTrack(to, _lanes[to]))
        {
            return false;
        }
        ship.RealPosition.SetRow(0);
        ShipManager.RearangeShipsOnTrack(from);
        ShipManager.RearangeShipsOnTrack(to);
        return true;
    }

    void OnTouchOneL0() { MoveShip(0, -1); }
    void OnTouchOneL1() { MoveShip(1, -1); }
    void OnTouchOneL2() { MoveShip(2, -1); }
    void OnTouchOneL3() { MoveShip(3, -1); }
    void OnTouchOneR0() { MoveShip(0, 1); }
    void OnTouchOneR1() { MoveShip(1, 1); }
    void OnTouchOneR2() { MoveShip(2, 1); }
    void OnTouchOneR3() { MoveShip(3, 1); }

    /// <summary>
    /// The place of a ship sinking now: the number of ships still in the table, itself included.
    /// </summary>
    public int GetPlace()
    {
        return ShipManager.Count();
    }

    public int GetLaneCount()
    {
        return _lanes.Length;
    }

    /// <summary>
    /// The time is up: the ships afloat are placed by health.
    /// </summary>
    void OnTimerEnd()
    {
        EndShipRace();
    }

    /// <summary>
    /// Places the ships still afloat (healthiest first), shows the points and the winner. Once.
    /// </summary>
    public void EndShipRace()
    {
        if (_raceOver)
        {
            return;
        }
        _raceOver = true;
        StopAllCoroutines();
        trackGenerator.StopAllCoroutines();
        List<Ship> afloat = ShipManager.GetShips();
        for (int i = 0; i < afloat.Count; i++)
        {
            afloat[i].points = i + 1;
        }
        UpdatePointList();
        GameManager.ShowWinner();
    }

    public bool IsRaceOver()
    {
        return _raceOver;
    }

    /// <summary>
    /// The ships a seat outlasted: ships.Length - place once placed, while racing the ships sunk
    /// so far.
    /// </summary>
    public int GetScore(int seat)
    {
        Ship ship = ShipManager.GetShipByNumber(seat);
        if (ship == null)
        {
            return 0;
        }
        if (ship.points > 0)
        {
            return ShipManager.ShipsCount() - ship.points;
        }
        return ShipManager.ShipsCount() - ShipManager.Count();
    }

    public void UpdatePointList()
    {
        GameManager.UpdateList(GetScore(0), GetScore(1), GetScore(2), GetScore(3));
    }

    void ShowLife(Ship ship)
    {
        int index = Mathf.RoundToInt(ship.GetShipLive() / 10);
        if (index < life.Length)
        {
            GameManager.UpdateItemTexture(ship.ShipColor, life[index]);
        }
    }
}
