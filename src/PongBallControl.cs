using UnityEngine;

/// <summary>
/// The CirclePong ball. ShootUp launches it toward a living player's quarter; each paddle hit
/// makes it a little faster and marks that player as the last to touch it (the one a power-up
/// goes to). Once it is farther than goalRadius from the middle it has passed a goal and reports
/// the quarter's player once; a quarter whose player is out or behind a wall reports NoPlayer,
/// which only restarts the round.
/// </summary>
public class PongBallControl : MonoBehaviour
{
    public MGMultiPongGameControl pgc;
    public float startSpeed = 8f;
    public float speedUpOnHit = 0.5f;
    public float maxSpeed = 16f;
    public float goalRadius = 12f;

    private float _speed;
    private bool _scored;
    private PlayerColor _lastTouched = PlayerColor.NoPlayer;

    public PlayerColor LastTouched
    {
        get
        {
            return _lastTouched;
        }
    }

    public float GetSpeed()
    {
        return _speed;
    }

    /// <summary>
    /// Aims at the middle of a random living player's quarter, up to 30 degrees off.
    /// </summary>
    public void ShootUp()
    {
        _speed = startSpeed;
        _lastTouched = PlayerColor.NoPlayer;
        int target = Random.Range(0, 4);
        if (pgc != null)
        {
            for (int i = 0; i < 4 && !pgc.player[target].IsAlive(); i++)
            {
                target = (target + 1) % 4;
            }
        }
        float angle = (((target + 1) % 4) * 90f) + 45f + Random.Range(-30f, 30f);
        rigidbody.isKinematic = false;
        rigidbody.velocity = DirectionOf(angle) * _speed;
    }

    /// <summary>
    /// The unit vector on the ring's plane for an angle of the ball-angle scale.
    /// </summary>
    public static Vector3 DirectionOf(float angle)
    {
        double rad = (angle - 180f) * System.Math.PI / 180.0;
        return new Vector3((float)System.Math.Sin(rad), 0f, (float)System.Math.Cos(rad));
    }

    /// <summary>
    /// The player whose quarter holds a position; on an axis, NoPlayer.
    /// </summary>
    public static PlayerColor QuarterOf(Vector3 position)
    {
        if (position.z > 0 && position.x < 0)
        {
            return PlayerColor.Red;
        }
        if (position.z > 0 && position.x > 0)
        {
            return PlayerColor.Blue;
        }
        if (position.z < 0 && position.x > 0)
        {
            return PlayerColor.Green;
        }
        if (position.z < 0 && position.x < 0)
        {
            return PlayerColor.Yellow;
        }
        return PlayerColor.NoPlayer;
    }

    void OnCollisionEnter(Collision collision)
    {
        PaddleControl paddle = FindPaddle(collision.gameObject.transform);
        if (paddle == null)
        {
            return;
        }
        _lastTouched = paddle.color;
        _speed = Mathf.Clamp(_speed + speedUpOnHit, 0f, maxSpeed);
        Vector3 velocity = rigidbody.velocity;
        if (velocity.magnitude > 0f)
        {
            rigidbody.velocity = velocity.normalized * _speed;
        }
    }

    /// <summary>
    /// The paddle's collider sits on the paddle or on a child of it.
    /// </summary>
    static PaddleControl FindPaddle(Transform hit)
    {
        while (hit != null)
        {
            PaddleControl paddle = hit.GetComponent<PaddleControl>();
            if (paddle != null)
            {
                return paddle;
            }
            hit = hit.parent;
        }
        return null;
    }

    void Update()
    {
        if (_scored || pgc == null)
        {
            return;
        }
        Vector3 position = transform.position;
        if (position.x * position.x + position.z * position.z <= goalRadius * goalRadius)
        {
            return;
        }
        _scored = true;
        PlayerColor side = QuarterOf(position);
        if (side != PlayerColor.NoPlayer)
        {
            PaddleControl paddle = pgc.player[(int)side];
            if (!paddle.IsAlive() || (paddle.protection != null && paddle.protection.activeSelf))
            {
                side = PlayerColor.NoPlayer;
            }
        }
        pgc.ReportBallScore(side);
    }
}
