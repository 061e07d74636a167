/*
 * Holds the shared data for projectiles: health, damage, velocity, a time-scale multiplier and the
 * object that fired them. It also has a helper that turns two positions into a direction and a
 * distance.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class Shot : GameObj
{
    protected float healthMax = 1.0f;
    protected float health = 1.0f;
    public float Health
    {
        get
        {
            return health;
        }
    }

    protected float timeScale = 1.0f;
    public float TimeScale
    {
        get
        {
            return timeScale;
        }
        set
        {
            timeScale = value;
        }
    }

    protected float damageAmount;
    public override float DamageAmount
    {
        get
        {
            return damageAmount;
        }
    }

    protected Vector2 vel = Vector2.Zero;

    private GameObj ownerShip = null;
    public GameObj OwnerShip
    {
        get
        {
            return ownerShip;
        }
        set
        {
            ownerShip = value;
        }
    }

    /// <summary>
    /// Writes the unit vector from shootFromPos toward attackPos into newVel and returns the
    /// distance, e.g. target (3, 4) from (0, 0) gives (0.6, 0.8) and 5; equal points leave newVel
    /// zero and return 0, so a zero vector is never normalized.
    /// </summary>
    static public float ShootSpotVec(Vector2 attackPos, Vector2 shootFromPos, ref Vector2 newVel)
    {
        newVel = attackPos - shootFromPos;

        float length = newVel.Length();
        if (newVel != Vector2.Zero)
        {
            newVel.Normalize();
        }

        return length;
    }
}
