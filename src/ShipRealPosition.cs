using System.Collections;
using UnityEngine;

/// <summary>
/// Where a ShipRace ship really is: its lane (Track) and its row in that lane (0 in front, each
/// next row rowSpacing further back). Moves to a new lane or row glide with a coroutine; the Track
/// changes at once, so the table already counts the ship in its new lane. It sits on the ship's
/// object (or on a parent the ship rides on) and passes the hits of hazards to the ship.
/// </summary>
public class ShipRealPosition : MonoBehaviour
{
    public Ship ship;
    public float laneChangeSpeed = 20f;
    public float rowSpacing = 8f;

    private int _track;
    private int _row;
    private float _frontZ;
    private float _targetX;
    private float _targetZ;
    private bool _gliding;

    public int Track
    {
        get
        {
            return _track;
        }
    }

    public int Row
    {
        get
        {
            return _row;
        }
    }

    void Awake()
    {
        FindShip();
    }

    void FindShip()
    {
        if (ship == null)
        {
            ship = GetComponent<Ship>();
        }
        if (ship == null)
        {
            ship = GetComponentInChildren<Ship>();
        }
    }

    /// <summary>
    /// Puts the ship at once on a lane at x; its current z is the front row's.
    /// </summary>
    public void Place(int track, float x)
    {
        StopAllCoroutines();
        _gliding = false;
        _track = track;
        _row = 0;
        _frontZ = transform.position.z;
        _targetX = x;
        _targetZ = _frontZ;
        transform.position = new Vector3(x, transform.position.y, _frontZ);
    }

    /// <summary>
    /// True while the ship is still gliding to its lane or row.
    /// </summary>
    public bool IsMoving()
    {
        return _gliding;
    }

    /// <summary>
    /// Starts the move to another lane at x. A ship still changing lanes finishes that first
    /// (false).
    /// </summary>
    public bool MoveToTrack(int track, float x)
    {
        if (_gliding && transform.position.x != _targetX)
        {
            return false;
        }
        _track = track;
        _targetX = x;
        Glide();
        return true;
    }

    public void SetRow(int row)
    {
        _row = row;
        _targetZ = _frontZ - row * rowSpacing;
        Glide();
    }

    void Glide()
    {
        if (!_gliding)
        {
            _gliding = true;
            StartCoroutine(Gliding());
        }
    }

    IEnumerator Gliding()
    {
        while (transform.position.x != _targetX || transform.position.z != _targetZ)
        {
            float step = laneChangeSpeed * Time.deltaTime;
            Vector3 position = transform.position;
            transform.position = new Vector3(Mathf.MoveTowards(position.x, _targetX, step), position.y,
                Mathf.MoveTowards(position.z, _targetZ, step));
            yield return null;
        }
        _gliding = false;
    }

    /// <summary>
    /// A hazard ran into the ship: it costs the hazard's danger in health.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        FindShip();
        Obstacle obstacle = other.GetComponent<Obstacle>();
        if (obstacle != null && ship != null)
        {
            ship.OnCollisionWithObsticle(obstacle.danger);
        }
    }
}
