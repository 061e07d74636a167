/*
 * Base for enemies. It holds health, the damage dealt, a velocity and an on-screen flag, and other
 * classes read them through getters only. GetShipDamageMod returns 1.0 for any pad index, so it
 * leaves damage unchanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class Enemy : GameObj
{

    protected bool			insideScreen		= false;

    /// <summary>
    /// A default of 0.1 means a single hit of at least 0.1 damage kills any subclass that keeps it.
    /// </summary>
    protected float 		healthMax			= 0.1f;
    protected float			health				= 0.1f;

    protected float			damageAmount		= 1.0f;

    protected bool			validEnemy			= true;

    protected Vector2		vel					= Vector2.Zero;

    protected static bool	bossScrollAngleOn	= false;


    public float Health
    {
        get { return health; }
    }

    public float HealthMax
    {
        get { return healthMax; }
    }

    public override float DamageAmount
    {
        get { return damageAmount; }
    }

    public bool ValidEnemy
    {
        get { return validEnemy; }
    }


    public float GetShipDamageMod( int playerPadIndex )
    {
        // Forwards to the static form with this enemy's game.
        return GetShipDamageMod( game, playerPadIndex );
    }

    public static float GetShipDamageMod( PorkGame game, int playerPadIndex )
    {
        if ( playerPadIndex > -1 )
        {
            return 1.0f;
        }
        else
        {
            return 1.0f;
        }
    }

    public Enemy() { }
}
