using UnityEngine;

/// <summary>
/// One CirclePong paddle. It turns round the middle of the ring inside its player's quarter, on
/// the ball-angle scale of MGMultiPongGameControl (0..360, Yellow 0..90, Red 90..180, Blue
/// 180..270, Green 270..360); Left turns it toward bigger angles, Right toward smaller ones.
/// A human paddle moves while its pad is held (one step a message); a computer paddle follows the
/// ball on its own side, aiming with an error that shrinks with the CPU difficulty.
/// </summary>
public class PaddleControl : MonoBehaviour
{
    public enum Direction { None, Left, Right }

    public PlayerColor color;
    public int lives;
    public int points;
    /// <summary>
    /// The goal wall, shown when the player is out (or while a Wall power-up holds).
    /// </summary>
    public GameObject protection;
    /// <summary>
    /// Degrees a second.
    /// </summary>
    public float speedCoeff;
    /// <summary>
    /// How fast a computer paddle closes on its aim: the share of the gap it covers a second.
    /// </summary>
    public float assistantSpeedCoeff;
    /// <summary>
    /// Half the paddle's width in degrees of the ring; the paddle stays this far from its quarter's
    /// edges.
    /// </summary>
    public float halfWidth = 12f;
    /// <summary>
    /// The worst aim error of a computer paddle, in degrees, at accuracy 0.
    /// </summary>
    public float maxAimError = 30f;

    // Power-up effects, cleared by ResetEffects.
    public bool frozen;
    public bool reversed;
    public float speedModifier = 1f;

    private float _minAngle;
    private float _maxAngle = 360f;
    private float _angle = 180f;
    private float _lengthCoeff = 1f;
    private Vector3 _baseScale = Vector3.one;
    private Direction _direction = Direction.None;
    private bool _isComputer;
    private float _baseAccuracy;
    private float _accuracy;
    private float _aimError;
    private PlayerColor _lastBallSide = PlayerColor.NoPlayer;

    /// <summary>
    /// Sets the quarter from color and puts the paddle in its middle, where the scene places it.
    /// Also reads whether a computer plays the seat and its accuracy.
    /// </summary>
    public void SetPlayerMaxMinAngles()
    {
        _minAngle = (((int)color + 1) % 4) * 90f;
        _maxAngle = _minAngle + 90f;
        _angle = (_minAngle + _maxAngle) / 2f;
        _baseScale = transform.localScale;
        _isComputer = !PlayerManager.IsHumanPlayer(color);
        _baseAccuracy = Mathf.Clamp01(GameManager.GetCpuDifficult());
        _accuracy = _baseAccuracy;
    }

    public float GetAngle()
    {
        return _angle;
    }

    public float GetMinAngle()
    {
        return _minAngle;
    }

    public float GetMaxAngle()
    {
        return _maxAngle;
    }

    public Direction GetDirection()
    {
        return _direction;
    }

    public bool IsComputer()
    {
        return _isComputer;
    }

    public float GetAccuracy()
    {
        return _accuracy;
    }

    public bool IsAlive()
    {
        return lives > 0;
    }

    /// <summary>
    /// One step of a held pad: speed degrees a second for this frame. A frozen or dead paddle does
    /// not move, a reversed one moves the other way.
    /// </summary>
    public void Steering(float speed, Direction direction)
    {
        if (!IsAlive() || frozen || direction == Direction.None)
        {
            SetDirection(Direction.None);
            return;
        }
        if (reversed)
        {
            direction = direction == Direction.Left ? Direction.Right : Direction.Left;
        }
        SetDirection(direction);
        float step = speed * speedModifier * Time.deltaTime;
        Turn(direction == Direction.Left ? step : -step);
    }

    public void SetDirection(Direction direction)
    {
        _direction = direction;
    }

    public void DecreaseBaseAccuracy()
    {
        _accuracy = _baseAccuracy * 0.5f;
    }

    public void RestoreBaseAccuracy()
    {
        _accuracy = _baseAccuracy;
    }

    /// <summary>
    /// Scales the paddle's width (Short and Long power-ups); 1 is its own size.
    /// </summary>
    public void SetLength(float coeff)
    {
        _lengthCoeff = coeff;
        transform.localScale = new Vector3(_baseScale.x * coeff, _baseScale.y, _baseScale.z);
        Turn(0f);
    }

    public float GetLength()
    {
        return _lengthCoeff;
    }

    public void ResetEffects()
    {
        frozen = false;
        reversed = false;
        speedModifier = 1f;
        SetLength(1f);
    }

    void Update()
    {
        if (!_isComputer || !IsAlive() || frozen || !MGMultiPongGameControl.IfPlay() || GameManager.IsPaused())
        {
            return;
        }
        PlayerColor side = MGMultiPongGameControl.GetBallSide();
        float target = (_minAngle + _maxAngle) / 2f;
        if (side == color)
        {
            // A new aim error each time the ball turns toward this side.
            if (_lastBallSide != color)
            {
                _aimError = Random.Range(-1f, 1f) * maxAimError * (1f - _accuracy);
            }
            target = MGMultiPongGameControl.GetBallAngle() + _aimError;
        }
        _lastBallSide = side;

        float maxStep = speedCoeff * speedModifier * Time.deltaTime;
        float step = Mathf.Clamp((target - _angle) * assistantSpeedCoeff * Time.deltaTime, -maxStep, maxStep);
        if (reversed)
        {
            step = -step;
        }
        SetDirection(step > 0 ? Direction.Left : (step < 0 ? Direction.Right : Direction.None));
        Turn(step);
    }

    /// <summary>
    /// Turns by delta degrees round the middle of the ring (the world origin, like the controller's
    /// middlePoint), kept inside the quarter less the paddle's half width.
    /// </summary>
    void Turn(float delta)
    {
        float edge = Mathf.Clamp(halfWidth * _lengthCoeff, 0f, 45f);
        float angle = Mathf.Clamp(_angle + delta, _minAngle + edge, _maxAngle - edge);
        float turned = angle - _angle;
        _angle = angle;
        if (turned != 0f)
        {
            transform.RotateAround(Vector3.zero, Vector3.up, turned);
        }
    }
}
