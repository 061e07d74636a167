/*
 * A pooled caterpillar leg sprite that switches between a low and a mid walking pose by playing a
 * two-frame size-change strip forward or backward. PreLoad builds a static pool of five legs that
 * share one sprite sheet. Launch hands out the first dead or deleted leg in SLEEPING, and callers
 * then drive it with WakeUp, SetIdle, SetWalkLow and SetWalkMid. Each CurrentState assignment
 * resets the state timer and starts that state's animation. Update finishes a size change once its
 * animation ends and resumes the walk at a frame equal to the leg's pool slot.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class CaterFrontLeg : GameObj
{
    /// <summary>
    /// Indexes into anims. MAX sizes the anim arrays.
    /// </summary>
    enum ANIMS {
        IDLE_LOW = 0,
        WALK_LOW,
        IDLE_MID,
        WALK_MID,
        CHANGE_SIZE,
        MAX
    };

    public static int walkAnimFrameMax = 5;

    const int animFramesPerSecond = 5;


    static SpriteSheet spriteSheet = null;
    static SpriteAnimShared[] spriteAnimShared = null;

    enum STATES
    {
        DEAD = 0,
        IDLE,
        WALKING_LOW,
        WALKING_MID,
        SLEEPING,
        CHANGE_SIZE_UP,    // is low go to mid anims
        CHANGE_SIZE_DOWN,    // is mid, go to low anims
        CHANGE_SIZE_DOWN_IDLE,   // just idle after return to low legs.
    }

    STATES currentState;
    /// <summary>
    /// The setter is the only place animations start. Both shrinking states play CHANGE_SIZE at a
    /// negative speed, so one strip serves growing and shrinking.
    /// </summary>
    STATES CurrentState
    {
        get { return currentState; }
        set
        {
            currentState = value;
            currentStateTime = 0;

            switch (currentState)
            {
                case STATES.WALKING_LOW:
                    PlayAnim((int)ANIMS.WALK_LOW, playSpeed);
                    break;
                case STATES.WALKING_MID:
                    PlayAnim((int)ANIMS.WALK_MID, playSpeed);
                    break;

                case STATES.IDLE:
                    PlayAnim((int)ANIMS.IDLE_LOW, playSpeed);
                    break;

                case STATES.CHANGE_SIZE_UP:
                    PlayAnim((int)ANIMS.CHANGE_SIZE, playSpeedSizeChange);
                    break;

                case STATES.CHANGE_SIZE_DOWN:
                    PlayAnim((int)ANIMS.CHANGE_SIZE, -playSpeedSizeChange);
                    break;
                case STATES.CHANGE_SIZE_DOWN_IDLE:
                    PlayAnim((int)ANIMS.CHANGE_SIZE, -playSpeedSizeChange);
                    break;

                case STATES.SLEEPING:
                    PlayAnim((int)ANIMS.IDLE_LOW, playSpeed);
                    break;

                case STATES.DEAD:
                    // Marking the leg Deleted frees its slot for the next Launch.
                    Deleted = true;
                    break;
            }
        }
    }
    float currentStateTime = 0;

    /// <summary>
    /// The pool slot. It is also passed to SetAnimFrame after each size change, so legs 0 to 4
    /// resume the five-frame walk on different frames.
    /// </summary>
    int partIndex = 0;

    public CaterFrontLeg()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];


        // Cells are square at 139 pixels, with the origin at their centre.
        cellWidth = 139;
        cellHeight = cellWidth;
        origin = new Vector2(cellWidth / 2, cellWidth / 2);
    }

    static public CaterFrontLeg[] partList = null;
    static int partMax = 5;
    /// <summary>
    /// The first call creates and loads five legs. Later calls only mark them deleted, so loaded
    /// content is kept and every slot becomes free again.
    /// </summary>
    static public void PreLoad(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
    {
        if (partList == null)
        {
            partList = new CaterFrontLeg[partMax];
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i] = new CaterFrontLeg();
                partList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i].Deleted = true;
            }
        }
    }

    

    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        // cellWidth is passed for both dimensions because the cells are square.
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex,
            newLooping, spriteSheet, cellWidth, cellWidth, 1, rowEnd, columnEnd, startFrame, frames,
            animTimePerFrame);
    }

    /// <summary>
    /// Sheet rows of the low and mid walks; CaterBackLeg overrides them with its own rows.
    /// </summary>
    protected virtual int LowRow { get { return 0; } }
    protected virtual int MidRow { get { return 2; } }

    public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        // The sheet is static, so it loads once and instances of any subclass read the same
        // texture, differing only in LowRow and MidRow.
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\caterLegs"));
        }

        // The leg sheet is treated as 5 rows by 8 columns; low walk uses row LowRow (0), mid walk
        // row MidRow (2) and the size change row 4.
        int rowC = 5;
        int colC = 8;

        //                    newAnimIndex    newLooping rowEnd  columnEnd  startFrame    frames
        InitAnim((int)ANIMS.IDLE_LOW,             true,       rowC, colC,   new Point(0, LowRow), 1);
        InitAnim((int)ANIMS.IDLE_MID,            true,       rowC, colC,   new Point(0, MidRow), 1);

        InitAnim((int)ANIMS.WALK_LOW,             true,       rowC, colC,   new Point(0, LowRow), 5);
        InitAnim((int)ANIMS.WALK_MID,            true,       rowC, colC,   new Point(0, MidRow), 5);

        // Non-looping, so AnimDone can report when the size change has finished.
        InitAnim((int)ANIMS.CHANGE_SIZE,         false ,       rowC, colC, new Point(0, 4), 2);

    }

    static public void NewGameCleanUp(PorkGame pgame)
    {
    }

    public override bool IsDead()
    {
        return (currentState == STATES.DEAD);
    }

    /// <summary>
    /// PreLoad must have run first. The method returns null when all five legs are in use.
    /// </summary>
    public static CaterFrontLeg Launch(LevelController levelController, Vector2 startPos)
    {
        for (int i = 0; i < partList.Length; i++)
        {
            if (partList[i].IsDead() || partList[i].Deleted)
            {
                partList[i].LaunchInternal(startPos, i);
                return partList[i];
            }
        }
        return null;
    }

    
    protected void LaunchInternal(Vector2 startPos, int newIndex)
    {
        partIndex = newIndex;

      
        Deleted = false;

        Pos = startPos;
        angle = 0;
        // SLEEPING plays the low idle frame until WakeUp.
        CurrentState = STATES.SLEEPING;
    }

    public void WakeUp()
    {
        CurrentState = STATES.IDLE;
    }

    /// <summary>
    /// From a mid walk, the leg shrinks back through the reversed strip before going idle. From any
    /// other state it goes straight to IDLE.
    /// </summary>
    public void SetIdle()
    {
        //Note: does not depend on anim frame
        if (currentState == STATES.WALKING_MID)
        {
            CurrentState = STATES.CHANGE_SIZE_DOWN_IDLE;
           
        }
        else
        {
            CurrentState = STATES.IDLE;
        }
    }

    /// <summary>
    /// IDLE switches to the low walk directly. Any state other than IDLE or WALKING_LOW, including
    /// SLEEPING and the transitions, shrinks first. Staying in WALKING_LOW reassigns the state,
    /// which resets the timer and calls PlayAnim again.
    /// </summary>
    public void SetWalkLow(int newAnimFrame)
    {
        if (currentState == STATES.IDLE)
        {
            CurrentState = STATES.WALKING_LOW;
           
        }
        else if (currentState != STATES.WALKING_LOW)
        {
            CurrentState = STATES.CHANGE_SIZE_DOWN;
        }
        else
        {
            CurrentState = STATES.WALKING_LOW;
           
        }
    }

    /// <summary>
    /// Every state other than WALKING_MID grows first, including a repeat call during
    /// CHANGE_SIZE_UP, which re-enters it and calls PlayAnim again.
    /// </summary>
    public void SetWalkMid(int newAnimFrame)
    {
        
        if (currentState != STATES.WALKING_MID)
        {
            CurrentState = STATES.CHANGE_SIZE_UP;
        }
        else
        {
            CurrentState = STATES.WALKING_MID;
          
        }
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        currentStateTime += frameTime.GetStep();

        // The transitions keep their own signed speed. Overwriting it here would make the reversed
        // shrink play forward.
        if (currentState != STATES.CHANGE_SIZE_UP && 
            currentState != STATES.CHANGE_SIZE_DOWN &&
            currentState != STATES.CHANGE_SIZE_DOWN_IDLE)
        {
            currentAnim.PlaySpeed = LevelController.ScrollSpeedPercentDefault();
           
        }

        switch (currentState)
        {
            case STATES.CHANGE_SIZE_UP:
                if (AnimDone())
                {
                    CurrentState = STATES.WALKING_MID;
                    SetAnimFrame(partIndex);
                }
                break;
            case STATES.CHANGE_SIZE_DOWN:
                if (AnimDone())
                {
                    CurrentState = STATES.WALKING_LOW;
                    // Resumes the walk on the frame matching this leg's pool slot.
                    SetAnimFrame(partIndex);
                }
                break;
            case STATES.CHANGE_SIZE_DOWN_IDLE:
                if (AnimDone())
                {
                    CurrentState = STATES.IDLE;
                }
                break;

        }
    }

    public override void Draw(SpriteBatch batch)
    {
        // DEAD is the only state that draws nothing.
        switch (currentState)
        {
            case STATES.IDLE:
            case STATES.WALKING_LOW:
            case STATES.WALKING_MID:
            case STATES.SLEEPING:
            case STATES.CHANGE_SIZE_UP:
            case STATES.CHANGE_SIZE_DOWN:
            case STATES.CHANGE_SIZE_DOWN_IDLE:

                

                base.Draw(batch);
                if (currentAnim != null)
                {
                    currentAnim.Draw(batch, Pos, angle, origin, Scale, this.ColorAccess);
                }
                break;
        }
    }

    /// <summary>
    /// One fifth per frame, the reciprocal of animFramesPerSecond.
    /// </summary>
    static float animTimePerFrame = 0.2f;

    public static float playSpeed = 1;
    /// <summary>
    /// 20% faster than walk playback. Its sign is flipped for the shrinking states.
    /// </summary>
    public static float playSpeedSizeChange = 1.2f;
}
