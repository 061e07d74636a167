/*
 * Base class for one-shot animated effects. LaunchInternal places the effect with a random
 * rotation and a constant velocity and enters IDLE, which plays the idle animation. Each Update
 * moves the effect and switches it to DEAD, marking it deleted, once the animation is done or the
 * effect is off screen. Only IDLE draws anything. FADE is dispatched to an empty virtual hook, and
 * subclasses can override the state property, PlayIdle and the update hooks.
 */
using System;


using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class Explosion : FxObj
{
    private enum ANIMS
    {
        IDLE = 0,
        MAX
    }

    public enum STATES
    {
        DEAD,
        IDLE,
        FADE
    }

    protected const int animFramesPerSecond = 12;

    /// <summary>
    /// Shared animation data indexed by animation slot; InitAnim reads from it, so it must be
    /// allocated before InitAnim runs.
    /// </summary>
    protected static SpriteAnimShared[] spriteAnimShared = null;

    protected float playSpeed = 1.0f;

    protected STATES currentState;
    protected float currentStateTime = 0;

    /// <summary>
    /// Setting a state resets its timer. IDLE starts the animation through PlayIdle and DEAD marks
    /// the object deleted; FADE has no side effect here.
    /// </summary>
    public virtual STATES CurrentState
    {
        set
        {
            currentState = value;
            currentStateTime = 0;

            switch (currentState)
            {
                case STATES.IDLE:
                    PlayIdle();
                    break;

                case STATES.DEAD:
                    Deleted = true;
                    break;
            }
        }
        get
        {
            return currentState;
        }
    }

    public Explosion()
    {
    }

    /// <summary>
    /// Passes cellWidth as both cell dimensions, so effect frames are square.
    /// </summary>
    protected void InitAnim(SpriteSheet ssheet, int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames,float animTimePerFrame)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, ssheet,
                                                                           cellWidth, cellWidth,
                                                                           1, rowEnd, columnEnd, startFrame, frames,
                                                                           animTimePerFrame);
    }

    public virtual void PlayIdle()
    {
        PlayAnim((int)ANIMS.IDLE, playSpeed);
    }

    public override bool IsDead()
    {
        return currentState == STATES.DEAD;
    }

    public virtual void LaunchInternal(Vector2 startPos,float startAngle, Vector2 startDir)
    {
        // The origin is the cell centre in texels; Draw applies the scale. A 64-pixel cell gives
        // (32, 32).
        origin = new Vector2(0.5f * cellWidth, 0.5f * cellWidth);

        Pos = startPos;
        // A random rotation of up to a full turn in radians, so repeated effects do not look
        // identical.
        angle = (float)((2.0 * game.Rand.NextDouble()) * Math.PI);

        // The direction is used directly as velocity per frame step, so its length is the speed.
        vel = startDir;

        Deleted = false;

        CurrentState = STATES.IDLE;
    }


    public virtual void IdleUpdate(FrameTime frameTime)
    {
        pos += vel * frameTime.GetStep();

        // Ends on whichever comes first: the animation reporting done or the position leaving the
        // screen.
        if (AnimDone() || OutsideScreenTest(pos))
        {
            CurrentState = STATES.DEAD;
        }
    }

    public virtual void FadeUpdate(FrameTime frameTime)
    {
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        currentStateTime += frameTime.GetStep();

        switch (currentState)
        {
            case STATES.IDLE:
                IdleUpdate(frameTime);
                break;

            case STATES.FADE:
                FadeUpdate(frameTime);
                break;

            default:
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
                    // Drawn unrounded at Pos with the object's current colour.
                    currentAnim.Draw(batch, Pos, angle, origin, Scale,ColorAccess);
                }
                break;

            default:
                break;
        }
    }
}
