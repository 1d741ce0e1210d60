/*
 * Data holder for one pong power-up's type, lifetime, range, icon and sound. Count and None follow
 * the real values in both enums. Each constructor loads its sound by the enum name, so Freeze
 * loads "mp_pr_Freeze".
 */
using System;
using UnityEngine;

public class MultiPongPowerUp
{
    public enum PowerUpRange { Local, Global, Count, None }
    
    public enum PowerUpType { Freeze, Wall, Reverse, Short, Long, SpeedUp, SpeedDown, Fog, Flick, LightsOff, Count, None }

    private PowerUpType _type;
    private int _lifetime;
    private PowerUpRange _range;
    private Texture2D _image;
    private AudioClip _sound;

    /// <summary>
    /// Range is not set here, so it keeps the enum default, Local.
    /// </summary>
    public MultiPongPowerUp(PowerUpType type, int lifetime, Texture2D image)
    {
        _type = type;
        _lifetime = lifetime;
        _image = image;
        _sound = Resources.Load("mp_pr_" + type) as AudioClip;
    }

    /// <summary>
    /// Defaults to a 10 lifetime, Local range and no image.
    /// </summary>
    public MultiPongPowerUp(PowerUpType type)
    {
        _type = type;
        _lifetime = 10;
        _range = PowerUpRange.Local;
        _sound = Resources.Load("mp_pr_" + type) as AudioClip;
    }
    
    public PowerUpType Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    public int LifeTime
    {
        get
        {
            return _lifetime;
        }
        set
        {
            _lifetime = value;
        }
    }

    public PowerUpRange Range
    {
        get
        {
            return _range;
        }
        set
        {
            _range = value;
        }
    }

    public Texture2D Image
    {
        get
        {
            return _image;
        }
        set
        {
            _image = value;
        }
    }

    public AudioClip Sound
    {
        get
        {
            return _sound;
        }
        set
        {
            _sound = value;
        }
    }
}
