using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Releases CirclePong power-ups: one at a time at a random grid point, first at
/// releasePowerUpTimer (OnLetsGo sets it), then releaseInterval after the last one ended. A
/// released power-up waits waitingTime for the ball; the last player to touch the ball takes it.
/// Local kinds help the taker (Wall, Long, SpeedUp), global ones hinder everyone else (Freeze,
/// Reverse, Short, SpeedDown) or the whole ring (Fog, Flick, LightsOff; fog and darkness also
/// blur the computer players' aim). An effect lasts its LifeTime in seconds.
/// </summary>
public class MultiPongPowerUpManager : MonoBehaviour
{
    public MGMultiPongGameControl GameControl;
    public List<Transform> gridPoints = new List<Transform>();
    /// <summary>
    /// Time.time of the next release.
    /// </summary>
    public float releasePowerUpTimer;
    public float releaseInterval = 8f;
    public float waitingTime = 8f;

    private MultiPongPowerUp _active;
    private PlayerColor _owner = PlayerColor.NoPlayer;
    private float _activeUntil;
    private MultiPongPowerUpPickup _waiting;
    private float _waitingUntil;
    private float[] _lightIntensity;

    public MultiPongPowerUp GetActivePowerUp()
    {
        return _active;
    }

    public PlayerColor GetOwner()
    {
        return _owner;
    }

    public MultiPongPowerUpPickup GetWaitingPowerUp()
    {
        return _waiting;
    }

    /// <summary>
    /// The data of a kind: its range and how many seconds it lasts.
    /// </summary>
    public static MultiPongPowerUp Create(MultiPongPowerUp.PowerUpType type)
    {
        MultiPongPowerUp powerUp = new MultiPongPowerUp(type);
        switch (type)
        {
            case MultiPongPowerUp.PowerUpType.Wall:
            case MultiPongPowerUp.PowerUpType.Long:
            case MultiPongPowerUp.PowerUpType.SpeedUp:
                powerUp.Range = MultiPongPowerUp.PowerUpRange.Local;
                break;
            default:
                powerUp.Range = MultiPongPowerUp.PowerUpRange.Global;
                break;
        }
        if (type == MultiPongPowerUp.PowerUpType.Freeze)
        {
            powerUp.LifeTime = 3;
        }
        return powerUp;
    }

    void Update()
    {
        if (!GameManager.IsMiniGameStarted() || GameManager.IsPaused() || GameManager.IsMiniGameFinished())
        {
            return;
        }
        if (_active != null)
        {
            if (Time.time >= _activeUntil)
            {
                EndEffect();
                releasePowerUpTimer = Time.time + releaseInterval;
            }
            else if (_active.Type == MultiPongPowerUp.PowerUpType.Flick)
            {
                Flicker();
            }
        }
        if (_waiting != null && Time.time >= _waitingUntil)
        {
            RemoveWaiting();
            releasePowerUpTimer = Time.time + releaseInterval;
        }
        if (_active == null && _waiting == null && Time.time >= releasePowerUpTimer && MGMultiPongGameControl.IfPlay())
        {
            Release((MultiPongPowerUp.PowerUpType)Random.Range(0, (int)MultiPongPowerUp.PowerUpType.Count));
        }
    }

    /// <summary>
    /// Puts a power-up of the kind on a random grid point (not the grid's own transform), made from
    /// the controller's powerUps prefab of that index (wrapping round a shorter list).
    /// </summary>
    public MultiPongPowerUpPickup Release(MultiPongPowerUp.PowerUpType type)
    {
        if (GameControl == null || GameControl.powerUps.Count == 0 || gridPoints.Count == 0)
        {
            return null;
        }
        List<Transform> points = new List<Transform>();
        foreach (Transform point in gridPoints)
        {
            if (point != null && point != GameControl.spawnGrid)
            {
                points.Add(point);
            }
        }
        if (points.Count == 0)
        {
            points.AddRange(gridPoints);
        }
        Transform spot = points[Random.Range(0, points.Count)];
        GameObject prefab = GameControl.powerUps[(int)type % GameControl.powerUps.Count];
        GameObject item = Instantiate(prefab, spot.position, Quaternion.identity) as GameObject;
        item.transform.parent = spot;
        MultiPongPowerUpPickup pickup = item.GetComponent<MultiPongPowerUpPickup>();
        if (pickup == null)
        {
            pickup = item.AddComponent<MultiPongPowerUpPickup>();
        }
        pickup.manager = this;
        pickup.powerUp = Create(type);
        _waiting = pickup;
        _waitingUntil = Time.time + waitingTime;
        return pickup;
    }

    /// <summary>
    /// The ball hit the waiting power-up: it goes to taker (NoPlayer when no paddle touched the
    /// ball yet; then a local kind helps nobody).
    /// </summary>
    public void TakePowerUp(MultiPongPowerUpPickup pickup, PlayerColor taker)
    {
        if (pickup == null || pickup != _waiting)
        {
            return;
        }
        RemoveWaiting();
        EndEffect();
        _active = pickup.powerUp;
        _owner = taker;
        _activeUntil = Time.time + _active.LifeTime;
        AudioManager.PlayClip(_active.Sound);
        Apply(_active, taker);
    }

    /// <summary>
    /// Ends the running effect and takes away a waiting power-up (the game is over).
    /// </summary>
    public void DisablePowerUp()
    {
        RemoveWaiting();
        EndEffect();
    }

    void RemoveWaiting()
    {
        if (_waiting != null)
        {
            Destroy(_waiting.gameObject);
        }
        _waiting = null;
    }

    void Apply(MultiPongPowerUp powerUp, PlayerColor taker)
    {
        PaddleControl[] players = GameControl.player;
        switch (powerUp.Type)
        {
            case MultiPongPowerUp.PowerUpType.Wall:
                if (taker != PlayerColor.NoPlayer)
                {
                    GameControl.walls[(int)taker].SetActive(true);
                }
                break;
            case MultiPongPowerUp.PowerUpType.Long:
                if (taker != PlayerColor.NoPlayer)
                {
                    players[(int)taker].SetLength(1.5f);
                }
                break;
            case MultiPongPowerUp.PowerUpType.SpeedUp:
                if (taker != PlayerColor.NoPlayer)
                {
                    players[(int)taker].speedModifier = 1.5f;
                }
                break;
            case MultiPongPowerUp.PowerUpType.Freeze:
            case MultiPongPowerUp.PowerUpType.Reverse:
            case MultiPongPowerUp.PowerUpType.Short:
            case MultiPongPowerUp.PowerUpType.SpeedDown:
                foreach (PaddleControl paddle in players)
                {
                    if (paddle.color == taker)
                    {
                        continue;
                    }
                    if (powerUp.Type == MultiPongPowerUp.PowerUpType.Freeze)
                    {
                        paddle.frozen = true;
                    }
                    else if (powerUp.Type == MultiPongPowerUp.PowerUpType.Reverse)
                    {
                        paddle.reversed = true;
                    }
                    else if (powerUp.Type == MultiPongPowerUp.PowerUpType.Short)
                    {
                        paddle.SetLength(0.6f);
                    }
                    else
                    {
                        paddle.speedModifier = 0.5f;
                    }
                }
                break;
            case MultiPongPowerUp.PowerUpType.Fog:
                if (GameControl.fog != null)
                {
                    GameControl.fog.SetActive(true);
                }
                GameControl.GlobalDecreaseCpuBaseAccuracy();
                break;
            case MultiPongPowerUp.PowerUpType.Flick:
                SaveLights();
                break;
            case MultiPongPowerUp.PowerUpType.LightsOff:
                SaveLights();
                foreach (Light light in GameControl._light)
                {
                    light.intensity = 0f;
                }
                GameControl.GlobalDecreaseCpuBaseAccuracy();
                break;
        }
    }

    /// <summary>
    /// Undoes the running effect, if any. A wall stays up for a player who is out.
    /// </summary>
    void EndEffect()
    {
        if (_active == null)
        {
            return;
        }
        MultiPongPowerUp.PowerUpType type = _active.Type;
        _active = null;
        foreach (PaddleControl paddle in GameControl.player)
        {
            paddle.ResetEffects();
        }
        if (type == MultiPongPowerUp.PowerUpType.Wall && _owner != PlayerColor.NoPlayer && GameControl.player[(int)_owner].IsAlive())
        {
            GameControl.walls[(int)_owner].SetActive(false);
        }
        if (type == MultiPongPowerUp.PowerUpType.Fog)
        {
            if (GameControl.fog != null)
            {
                GameControl.fog.SetActive(false);
            }
            GameControl.GlobalRestoreCpuBaseAccuracy();
        }
        if (type == MultiPongPowerUp.PowerUpType.LightsOff)
        {
            GameControl.GlobalRestoreCpuBaseAccuracy();
        }
        RestoreLights();
        _owner = PlayerColor.NoPlayer;
    }

    void SaveLights()
    {
        _lightIntensity = new float[GameControl._light.Length];
        for (int i = 0; i < _lightIntensity.Length; i++)
        {
            _lightIntensity[i] = GameControl._light[i].intensity;
        }
    }

    void RestoreLights()
    {
        if (_lightIntensity == null)
        {
            return;
        }
        for (int i = 0; i < _lightIntensity.Length && i < GameControl._light.Length; i++)
        {
            GameControl._light[i].intensity = _lightIntensity[i];
        }
        _lightIntensity = null;
    }

    void Flicker()
    {
        for (int i = 0; i < _lightIntensity.Length; i++)
        {
            GameControl._light[i].intensity = _lightIntensity[i] * Random.Range(0f, 1f);
        }
    }
}

/// <summary>
/// On a released power-up: the ball running into its trigger hands it to the last player who
/// touched the ball.
/// </summary>
public class MultiPongPowerUpPickup : MonoBehaviour
{
    public MultiPongPowerUpManager manager;
    public MultiPongPowerUp powerUp;

    void OnTriggerEnter(Collider other)
    {
        PongBallControl ball = other.GetComponent<PongBallControl>();
        if (ball != null && manager != null)
        {
            manager.TakePowerUp(this, ball.LastTouched);
        }
    }
}
