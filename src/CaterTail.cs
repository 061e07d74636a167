/*
 * Runs a fixed pool of tail sprites for the caterpillar enemy. PreLoad builds the pool once and
 * loads each entry's shared sheet and IDLE anim; on later calls it only marks every entry deleted.
 * Launch reuses the first dead or deleted entry and parks it in SLEEPING, and WakeUp moves it to
 * IDLE. Each Update pins its height to the first CaterMiddle part plus the caterpillar's tail
 * offset. Every live state shows the same single-frame IDLE anim, and DEAD is the only state that
 * is not drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//the bad guys on the end of our badguy chain. for rythm and what not
public class CaterTail : GameObj
{
    const int animFramesPerSecond = 5;
    
    enum ANIMS
    {
        IDLE = 0,
        WALK,
        MAX
    };

    enum STATES
    {
        DEAD = 0,
        IDLE,
        WALKING_LOW,
        WALKING_MID,
        SLEEPING
    };

    static SpriteSheet spriteSheet = null;
    static SpriteAnimShared[] spriteAnimShared = null;
    static float playSpeed = 1.0f;
    static float animTimePerFrame = 0.2f;

    /// <summary>
    /// Pool size; with one entry, a second Launch while the first tail is alive is ignored.
    /// </summary>
    static int partMax = 1;
    public static CaterTail[] partList = null;
    
    /// <summary>
    /// Starts at 0, which is DEAD, without running the setter, so a new entry counts as dead and
    /// Launch can use it.
    /// </summary>
    STATES currentState;
    STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
            // Every state change restarts the state timer, even when the new state equals the old
            // one.
            currentStateTime = 0;
            // All non-DEAD states restart the looping IDLE anim; DEAD instead sets Deleted, which
            // frees the entry for Launch.
            switch(currentState)
            {
                case STATES.WALKING_LOW:                    
                    PlayAnim((int)ANIMS.IDLE, playSpeed);    
                    break;
                case STATES.WALKING_MID:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
                case STATES.IDLE:
                    {
                        PlayAnim((int)ANIMS.IDLE, playSpeed);
                        break;
                    }
                case STATES.SLEEPING:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
                case STATES.DEAD:
                    Deleted = true;
                    break;
            }
        }
    }    
        
    float currentStateTime = 0.0f;
    
    public CaterTail()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        // The anim array belongs to each instance, but the shared-anim array is static and is
        // replaced by each construction.
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        cellWidth = 119;
        cellHeight = 79;
        // The origin is the cell centre, found with integer division: 119/2 = 59 and 79/2 = 39.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);                
    }

    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        // On the first call this creates and loads partMax entries; the texture still loads only
        // once because LoadContent checks the static sheet.
        if (partList == null)
        {
            partList = new CaterTail[partMax];
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i] = new CaterTail();
                partList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            // Later calls load nothing and just free every entry so Launch can hand them out
            // again.
            for (int i = 0; i < partList.Length; i++)
            {
                partList[i].Deleted = true;
            }
        }
    }

    /// <summary>
    /// Builds one anim on the shared sheet, using this class's cell size and a padding of 1 pixel
    /// between cells.
    /// </summary>
    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex],
            newAnimIndex, newLooping, spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, 
            startFrame, frames, animTimePerFrame);
    }
    
    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);
        
        // Only the first instance loads the texture; every later one reuses the static sheet.
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\bodyTail"));
        }

        // IDLE is a looping one-frame anim taken from the top-left cell of a 1 by 1 grid.
        InitAnim((int)ANIMS.IDLE, true, 1, 1, new Point(0, 0), 1);
    }
    
    public static void NewGameCleanUp( PorkGame pgame )
    {
        
    }
    
    public override bool IsDead()
    {
        return (currentState == STATES.DEAD);
    }

    /// <summary>
    /// Takes the first entry that is dead or deleted and returns at once; if every entry is in use,
    /// nothing is launched. partList must already exist, so PreLoad has to run first.
    /// </summary>
    public static void Launch( LevelController levelController, Vector2 startPos )
    {
        for (int i = 0; i < partList.Length; i++)
        {            
            if (partList[i].IsDead() || partList[i].Deleted)
            {
                partList[i].LaunchInternal(startPos);
                return;
            }
        }
    }

    /// <summary>
    /// Clears Deleted, places the tail with no rotation and leaves it asleep until WakeUp.
    /// </summary>
    private void LaunchInternal( Vector2 startPos )
    {       
        Deleted = false;
        Pos = startPos; 
        angle = 0;

        CurrentState = STATES.SLEEPING;
    }

    public void WakeUp()
    {
        CurrentState = STATES.IDLE;
    }
                
    public override void Update(FrameTime frameTime)
    {        
        base.Update(frameTime);
        currentStateTime += frameTime.GetStep();

        // Only Y follows the chain: the first CaterMiddle part's Y plus the tail offset, so
        // CaterMiddle's pool must be filled before this runs. X is not changed here.
        PosY = CaterMiddle.partList[0].PosY + Caterpillar.tailOffset.Y;

    }

    public override void Draw(SpriteBatch batch)
    {        
        // DEAD has no case, so a dead tail draws nothing.
        switch (currentState)
        {
            case STATES.IDLE:
            case STATES.WALKING_LOW:
            case STATES.WALKING_MID:
            case STATES.SLEEPING:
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
