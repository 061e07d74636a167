/*
 * Short-lived effect particles. ChunksObj gives each launch a random angle, speed and lifetime and
 * accelerates against its starting velocity so it slows down. It dies when its lifetime runs out,
 * it leaves the screen or its animation ends. The spark flag picks a faster launch and stronger
 * braking. Setting IDLE starts the animation, and DEAD marks the object deleted for reuse.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

public class FxObj : GameObj
{
    protected Vector2 vel = Vector2.Zero;
    
    public FxObj()
    {
    }
}

public class ChunksObj : FxObj
{
    protected ChunksObj.STATES currentState;

    protected ChunksObj.STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
            currentStateTime = 0.0f;
            switch (currentState)
            {
                case ChunksObj.STATES.IDLE:
                    PlayIdle();
                    break;
            
                case ChunksObj.STATES.DEAD:
                    Deleted = true;
                    break;
            }
        } 
    }

    protected int animFramesPerSecond = 12;
    
    protected enum STATES
    {
        DEAD = 0,
        IDLE
    }

    private enum ANIMS
    {
        IDLE = 0,
        MAX
    }

    protected static SpriteAnimShared[] spriteAnimShared = null;

    protected static float playSpeed = 1.0f;

    protected static float addSpeed = 150f;
    protected static float baseSpeed = 50f;
    protected static float addSpeedSpark = 250f;
    protected static float baseSpeedSpark = 150f;
    protected static float lifeTimeAdd = 1.5f;
    protected static float lifeTimeBase = 0.8f;

    /// <summary>
    /// Acceleration as a fraction of the launch velocity. At -0.2 a chunk loses 20% of its starting
    /// speed each second, so 100 becomes 80 after one second. Sparks at -0.6 would stop after about
    /// 1.67 seconds.
    /// </summary>
    protected static float accReverseMod = -0.2f;
    protected static float accReverseModSpark = -0.6f;
    
    protected float currentStateTime = 0.0f;
    
    protected float lifeTime = 0f;
    
    protected bool isSpark = false;
    protected Vector2 acc = Vector2.Zero;
    
    
    public ChunksObj()
    {
    }
    
    protected void InitAnim(SpriteSheet ssheet, int newAnimIndex, bool newLooping,
            int rowEnd, int columnEnd, Point startFrame, int frames, float animTimePerFrame)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex,
            newLooping, ssheet, cellWidth, cellWidth, 1, rowEnd, columnEnd, startFrame,
            frames, animTimePerFrame);
    }
    
    public virtual void PlayIdle()
    {
        PlayAnim((int)ANIMS.IDLE, playSpeed);
        
    }
    
    public override bool IsDead()
    {
        return (currentState == STATES.DEAD);
    }

    public virtual void LaunchInternal(Vector2 startPos,
            float startAngle, Vector2 startDir, Vector2 newScale, bool newIsSpark)
    {
        Scale = newScale;
        // The origin is the cell centre in texels, using cellWidth for both axes, which matches
        // InitAnim building square cells from cellWidth. Draw applies the scale.
        origin = new Vector2(0.5f * cellWidth, 0.5f * cellWidth);
        Pos = startPos;
        // The random angle sets both the drawn rotation and the launch direction, offset by a
        // quarter turn.
        angle = (float)(2 * game.Rand.NextDouble() * Math.PI);
        isSpark = newIsSpark;
        float speed = 0;
        float accMod = 1;
        if (isSpark)
        {
            // Sparks launch at 150 to 400 and chunks at 50 to 200. Lifetime below is 0.8 to 2.3
            // seconds.
            speed = (float)game.Rand.NextDouble() * addSpeedSpark + baseSpeedSpark;
            accMod = accReverseModSpark;
        }
        else
        {
            speed = (float)game.Rand.NextDouble() * addSpeed + baseSpeed;
            vel = speed * MathHelp.AngToVector(angle - MathHelper.PiOver2);
            accMod = accReverseMod;
        }
        vel = speed * MathHelp.AngToVector(angle - MathHelper.PiOver2);
        acc = accMod * vel;
        Deleted = false;
        lifeTime = (float)game.Rand.NextDouble() * lifeTimeAdd + lifeTimeBase;
        CurrentState = STATES.IDLE;
    }
    
    /// <summary>
    /// Ends at whichever comes first: lifetime, leaving the screen or the animation finishing.
    /// </summary>
    public virtual void IdleUpdate(FrameTime frameTime)
    {
        vel += acc * frameTime.GetStep();
        pos += vel * frameTime.GetStep();
        
        if (currentStateTime > lifeTime
                || OutsideScreenTest(pos) || AnimDone())
        {
            CurrentState = STATES.DEAD;
        }
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        // The state time advances before IdleUpdate so the lifetime check sees this frame's time.
        currentStateTime += frameTime.GetStep();
        switch (currentState)
        {
            case STATES.IDLE:
                IdleUpdate(frameTime);
                break;
        }
        
    }

    public override void Draw(SpriteBatch batch)
    {
        switch (currentState)
        {
            case STATES.IDLE:
                base.Draw(batch);
                if (currentAnim != null)
                {
                    currentAnim.Draw(batch, Pos, angle, origin, Scale, ColorAccess);
                }
                break;
        }
    }                
}
