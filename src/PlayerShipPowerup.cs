/*
 * Runs a pool of ten spinning pickups that the level controller must accept before they fly.
 * Launch takes the first free entry and asks LevelController.NewPowerup; on success, the pickup
 * flies straight along the given direction for half a second. It then swirls: it drifts sideways
 * on a cosine, damps its velocity and flips its vertical drift when it meets a screen edge.
 * Launching as a bomb instead puts it into PRE_EXPLODE, where it cannot collide, spins faster for
 * two seconds, then dies with an explosion sound. Any hit plays a pickup sound and kills it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

/*
big bonus powerup
*/
public class PlayerShipPowerup : Powerup
{
    static string name = "1UP";
    static string nameSolo = "POW";
    protected const int animFramesPerSecond = 8;

    protected enum ANIMS
    {
        IDLE = 0,
        MAX
    };

    protected enum STATES
    {        
        /// <summary>
        /// DEAD is 0, so a new instance counts as dead even before LoadContent sets the state.
        /// </summary>
        DEAD = 0,
        START_FLYING,
        SWIRL,
        PRE_EXPLODE
    };

    /// <summary>
    /// Grows by one at each launch and by one on every Update of each live powerup; nothing here
    /// lowers it.
    /// </summary>
    public static int totalPowerups = 0;
    
    /// <summary>
    /// Pool size: at most ten of these powerups can be alive at once.
    /// </summary>
    static int pshipPowerupMax = 10;
    public static PlayerShipPowerup[] pShipPowerupList = null;
    protected static SpriteSheet spriteSheet = null;
    protected static SpriteAnimShared[] spriteAnimShared = null;
    protected static float playSpeed = 1.0f;
    protected static float animTimePerFrame = 0.125f;
    
    
    protected PlayerShipPowerup.STATES currentState;
    protected PlayerShipPowerup.STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
            currentStateTime = 0;
            // Only START_FLYING starts the anim; SWIRL and PRE_EXPLODE keep whatever is playing,
            // and DEAD sets Deleted to free the entry.
            switch (currentState)
            {
                case PlayerShipPowerup.STATES.START_FLYING:
                    {
                        PlayAnim((int)PlayerShipPowerup.ANIMS.IDLE, playSpeed);
                        break;
                    }
                case PlayerShipPowerup.STATES.DEAD:
                    Deleted = true;
                    break;                
            }
        }
    }    

    protected float currentStateTime = 0.0f;

    /// <summary>
    /// Length of the straight flight before the swirl, measured by currentStateTime in
    /// FrameTime.GetStep units.
    /// </summary>
    protected float startFlyTime = 0.5f;
    protected float lifetime = 20.0f;
    protected float moveSpeed = 50.0f;
    /// <summary>
    /// Applied once per frame during SWIRL, so how fast speed dies away depends on the frame rate.
    /// </summary>
    protected float moveSpeedDamp = 0.9f;
    protected float xSpeed = 1.0f;
    /// <summary>
    /// Per-frame vertical push during SWIRL; CheckToBounce sets its sign.
    /// </summary>
    protected static float ySpeedStart = 1.0f;
    protected float ySpeed = ySpeedStart;
    protected float flyTimeOffset = 0.0f;
    static float explodeTime = 2.0f;
    static float spinAdd = 10.0f;
    float spinSpeed = 0f;

    protected int collSize = 30;
    protected Vector2 collOfs = Vector2.Zero;

    /// <summary>
    /// Draw scale set in LoadContent; the 59-pixel cell shows at about 35 pixels.
    /// </summary>
    static float pScale = 0.6f;

    public PlayerShipPowerup()
        : base()
    {
        anims = new SpriteAnim[(int)PlayerShipPowerup.ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)PlayerShipPowerup.ANIMS.MAX];

        cellWidth = 59;
        cellHeight = cellWidth;
        // The cell is square, with its origin at (29, 29) by integer division.
        origin = new Vector2(cellWidth / 2, cellWidth / 2);

        pointsAwarded = 1000;
    }

    public override bool CollisionOn()
    {
        // A bomb that is about to explode cannot be collected or hit.
        return base.CollisionOn() && !(currentState == STATES.PRE_EXPLODE);
    }

    protected void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        // Uses cellWidth for both sides because the cell is square; the padding is 1 pixel.
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex],
            newAnimIndex, newLooping, spriteSheet, cellWidth, cellWidth, 1, rowEnd, columnEnd,
            startFrame, frames, animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("powerups"));
        }

        // IDLE is eight looping frames from a 2-row, 4-column grid, starting at the top-left cell.
        InitAnim((int)PlayerShipPowerup.ANIMS.IDLE, true, 2, 4, new Point(0, 0), 8);

        Scale = new Vector2(pScale, pScale);

        // Entries start DEAD, which also sets Deleted, so they stay hidden until Launch.
        CurrentState = STATES.DEAD;
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {        
        // The pool is built only on the first call; later calls leave existing entries as they
        // are.
        if (pShipPowerupList == null)
        {
            pShipPowerupList = new PlayerShipPowerup[pshipPowerupMax];
            for (int i = 0; i < pShipPowerupList.Length; i++)
            {
                pShipPowerupList[i] = new PlayerShipPowerup();
                pShipPowerupList[i].LoadContent(content, newGame);
            }
        }
    }
    
    public override Vector2 GetCollPos()
    {
        return pos;
    }

    public override bool IsDead()
    {
        return (currentState == PlayerShipPowerup.STATES.DEAD);
    }

    public static void Launch(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, bool startAsBomb)
    {
        for (int i = 0; i < pShipPowerupList.Length; i++)
        {
            // Only the first free entry is tried: if NewPowerup refuses it, the method still
            // returns and nothing launches. With all ten in use, the call does nothing.
            if (pShipPowerupList[i].IsDead() || pShipPowerupList[i].Deleted)
            {
                if ( levelController.NewPowerup( pShipPowerupList[i] ) )//this awards points
                {
                    pShipPowerupList[i].LaunchInternal(startPos, startAngle, startDir, startAsBomb);
                }
                return;
            }
        }        
    }

    protected void LaunchInternal(Vector2 startPos, float startAngle, Vector2 startDir, bool startAsBomb)
    {
        Pos = startPos;
        // A NaN direction falls back to zero, which the next branch handles.
        if (float.IsNaN(startDir.X) || float.IsNaN(startDir.Y))
        {
            startDir = Vector2.Zero;
        }
        angle = startAngle;
        // A zero or not-a-number direction cannot be normalized, so the powerup drops straight
        // down (+Y) at moveSpeed instead.
        if (startDir == Vector2.Zero)
        {
            vel = moveSpeed * Vector2.UnitY;
        }
        else
        {
            startDir.Normalize();
            vel = moveSpeed * startDir;
        }

        // Places the collision box at the start point before the first Update moves it.
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
        totalPowerups++;
        // Entering START_FLYING starts the IDLE anim; a bomb then switches to PRE_EXPLODE, whose
        // setter starts no anim, so it relies on this call.
        CurrentState = STATES.START_FLYING;

        // Clears any spin left over from an earlier bomb use of this entry.
        spinSpeed = 0;
        Deleted = false;

        if (startAsBomb)
        {
            StartBomb();
        }
    }

    public override void HittingObj(GameObj objHit, DamageInfo deliveredDamage, int newPlayerIndex) 
    {        
        // Any hit collects it: the sound plays, then DEAD frees the entry.
        PlaySound("powerup_grab");
        CurrentState = STATES.DEAD;
    }
    
    private void StartBomb()
    {                
        CurrentState = STATES.PRE_EXPLODE;//go boom, which then goes dead
    }

    private void CheckToBounce()
    {
        bool right = false;
        bool left = false;
        // LockToScreen reports through the two flags which screen side was reached.
        LockToScreen(ref right, ref left);
        if (right)
        {
            // Reaching the right side makes the swirl drift toward +Y, and reaching the left side
            // toward -Y.
            ySpeed = ySpeedStart;            
        }
        if (left)
        {
            ySpeed = -ySpeedStart;            
        }
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        currentStateTime += frameTime.GetStep();
                
        if (!IsDead() && !Deleted)
        {
            totalPowerups++;
        }

        switch (currentState)
        {
            case STATES.PRE_EXPLODE:
                // After explodeTime (2) the bomb dies. Until then the spin speed grows by spinAdd
                // per step unit: with steps in seconds, it reaches 20 by the end, and the angle
                // has turned about 0.5 × 10 × 2² = 20 radians.
                if (currentStateTime > explodeTime)
                {
                    CurrentState = STATES.DEAD;
                    PlaySound("big_explosion");
                }
                else
                {
                    spinSpeed += spinAdd * frameTime.GetStep();
                    angle += spinSpeed * frameTime.GetStep();
                }
                break;

            case STATES.START_FLYING:
                {
                    pos += vel * frameTime.GetStep();
                    if (currentStateTime > startFlyTime)
                    {
                        // A random phase from 0 to 99 keeps powerups launched together from
                        // swirling in step.
                        flyTimeOffset = game.Rand.Next(100);                        
                        CurrentState = STATES.SWIRL;
                    }
                    // Keeps the powerup on screen during the straight flight; no edge flip is
                    // applied yet.
                    LockToScreen();
                    break;
                }
            case STATES.SWIRL:
                {
                    // Uses total game time rather than state time, shifted by the random phase.
                    float time = (frameTime.totalSeconds + flyTimeOffset) * xSpeed;
                    float swirl = 0;
                    if (!frameTime.Paused)
                    {
                        // While paused, the sideways swirl is 0, but the damping and push below
                        // still run.
                        swirl = (float)Math.Cos(time);
                    }
                    vel *= moveSpeedDamp;
                    // Velocity is damped and then pushed by ySpeed each frame, so vertical speed
                    // settles where v = 0.9 v + 1, at 10, while horizontal speed decays toward 0.
                    vel = new Vector2(vel.X, vel.Y + ySpeed);
                    // The swirl is added as a raw per-frame offset of at most 1 pixel, not scaled
                    // by the step.
                    pos = pos + new Vector2(swirl, 0) + vel * frameTime.GetStep();
                    
                    CheckToBounce();
                    
                    break;
                }
        }                
        // The collision box follows the new position in every state.
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
    }

    public override void Draw(SpriteBatch batch)
    {
        switch (currentState)
        {
            case STATES.PRE_EXPLODE:
                {
                    base.Draw(batch);
                    if (currentAnim != null)
                    {                        
                        currentAnim.Draw(batch, Pos, angle, origin, Scale, ColorAccess);                        
                        // A second, additive pass brightens the bomb while it spins up.
                        currentAnim.DrawAdditive(batch, Pos, angle, origin, Scale, ColorAccess);
                    }
                    break;
                }
            case STATES.START_FLYING:
            case STATES.SWIRL:
                {
                    base.Draw(batch);
                    if (currentAnim != null)
                    {                        
                        currentAnim.Draw(batch, Pos, angle, origin, Scale, ColorAccess);                        
                    }
                    break;
                }
        }
    }
}
