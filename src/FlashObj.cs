/*
 * Base class for short-lived flash effects that play one animation and then remove themselves.
 * LaunchInternal sets the scale, position, owner and animation index, and then sets CurrentState
 * to IDLE to start playback. In IDLE, each Update checks whether the animation has finished or the
 * flash has left the screen; if so, it switches to DEAD, which marks the object deleted. When an
 * owner is set, Pos is treated as an offset from the owner, and the world position is recomputed
 * on each update and draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class FlashObj : FxObj
{
    protected Vector2 oldPos;
    protected enum ANIMS
    {
        IDLE,
        MAX
    }
    public enum STATES
    {
        DEAD,
        IDLE,
        WAIT
    }

    /// <summary>
    /// This is static, so it is shared by all subclasses and instances. Subclass constructors such
    /// as SmallFlash's replace it.
    /// </summary>
    protected static SpriteAnimShared[] spriteAnimShared = null;
    private int idleAnimIndex = 0;
    private static float playSpeed = 1f;
    /// <summary>
    /// About 0.0833 per frame. Every animation built through InitAnim uses this value.
    /// </summary>
    protected float animTimePerFrame = 5f / 60f;
    public FlashObj.STATES currentState;
    public GameObj Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }
    /// <summary>
    /// Each state change restarts currentStateTime. Entering IDLE starts the chosen animation, DEAD
    /// marks the object deleted, and WAIT does neither.
    /// </summary>
    public virtual FlashObj.STATES CurrentState
    {
        get { return currentState; }
        set
        {
            currentState = value;
            currentStateTime = 0f;
            switch (currentState)
            {
                case STATES.IDLE:
                    PlayAnim(idleAnimIndex, playSpeed);
                    break;
                case STATES.DEAD:
                    Deleted = true;
                    break;
            }
        }
    }

    protected GameObj owner = null;
    protected float currentStateTime = 0f;

    public FlashObj()
        : base()
    {
    }
    protected void InitAnim(SpriteSheet ssheet, int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        // The subclass must size anims and spriteAnimShared before this runs, or the index goes
        // out of range.
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, ssheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }

    public override bool IsDead()
    {
        return currentState == STATES.DEAD;
    }
    public virtual void LaunchInternal(Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, GameObj newOwner, int newAnimIndex)
    {
        Scale = newScale;
        idleAnimIndex = newAnimIndex;
        // For example, a 31-pixel cell gives 31/2 = 15, so the origin is (15, 15).
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
        Pos = startPos;
        oldPos = Pos;
        owner = newOwner;
        angle = startAngle;
        Deleted = false;

        // This must come last so that the IDLE animation uses the idleAnimIndex set above.
        CurrentState = STATES.IDLE;

    }

    public virtual void IdleUpdate(FrameTime frameTime)
    {
        if (owner != null)
        {
            // oldPos holds the world position. For example, an owner at (100, 200) with an offset
            // of (10, -5) is tested at (110, 195).
            oldPos = Pos + owner.Pos;
            if (AnimDone() || OutsideScreenTest(oldPos))
            {
                CurrentState = STATES.DEAD;
            }
        }
        else
        {
            if (AnimDone() || OutsideScreenTest(pos))
            {
                CurrentState = STATES.DEAD;
            }
        }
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
        }
    }

    public override void Draw(SpriteBatch batch)
    {
        // Only the IDLE state draws anything, so DEAD and WAIT flashes stay invisible.
        switch (currentState)
        {
            case STATES.IDLE:

                base.Draw(batch);
                if (currentAnim != null)
                {
                    if (owner != null)
                    {
                        oldPos = Pos + owner.Pos;
                        currentAnim.Draw(batch, oldPos, angle, origin, Scale, ColorAccess);
                    }
                    else
                    {
                        currentAnim.Draw(batch, pos, angle, origin, Scale, ColorAccess);
                    }
                }
                break;
        }
    }
}
