/*
 * Shows a background sun sprite whose four-frame anim plays forward, then backward, over and over.
 * Launch places it and enters IDLE, which starts the anim forward. Each Update in IDLE waits for
 * the anim to finish and restarts it at the opposite speed, tracking the direction in playAnimDir.
 * It draws only in IDLE.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class SunBody : GameObj
{
    const int animFramesPerSecond = 5;
    
    enum ANIMS
    {
        IDLE = 0,
        MAX
    };

    enum STATES
    {
        IDLE = 0,
        /// <summary>
        /// No code in this class switches to DEAD.
        /// </summary>
        DEAD
    };

    static SpriteSheet spriteSheet = null;

    static SpriteAnimShared[] spriteAnimShared = null;

    static float playSpeed = 1.0f;

    static float animTimePerFrame = 0.2f;
    
    /// <summary>
    /// Starts at IDLE (0) without running the setter, so no anim is started until Launch or WakeUp
    /// assigns the state.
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
            currentStateTime = 0;
            switch (currentState)
            {
                case STATES.IDLE:
                    {
                        PlayAnim((int)ANIMS.IDLE, playSpeed);
                        // Resets the direction so the next reversal plays backward.
                        playAnimDir = 1;
                        break;
                    }
                default:
                    break;
            }
        }
    }    

    /// <summary>
    /// +1 while playing forward, -1 while playing backward; it flips each time the anim ends.
    /// </summary>
    int playAnimDir = 1;
   
    float currentStateTime = 0.0f;
    
    public SunBody()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        cellWidth = 111;
        cellHeight = 147;
        // The origin is the cell centre, (55, 73) by integer division.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
    }
    
    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex],
            newAnimIndex, newLooping, spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd,
            startFrame, frames, animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\back_sun_body"));
        }

        // Non-looping, so AnimDone can report the end and Update can reverse it: one row of four
        // frames.
        InitAnim((int)ANIMS.IDLE, false, 1, 4, new Point(0, 0), 4);       
    }
    
    public static void NewGameCleanUp( PorkGame pgame )
    {
        
    }
    
    public override bool IsDead()
    {
        return (currentState == STATES.DEAD);
    }
    
    public void Launch( Vector2 startPos )
    {       
        Deleted = false;
        Pos = startPos; 
        angle = 0;

        CurrentState = STATES.IDLE;
    }

    /// <summary>
    /// Same as entering IDLE in Launch, but keeps the current position and angle.
    /// </summary>
    public void WakeUp()
    {
        CurrentState = STATES.IDLE;
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        currentStateTime += frameTime.GetStep();

        switch (currentState)
        {
            case STATES.IDLE:
                {
                    // At the forward end the anim plays again at -playSpeed, and at the backward
                    // end at +playSpeed, giving a back-and-forth loop.
                    if ( AnimDone() )
                    {
                        if ( playAnimDir > 0)
                        {
                            PlayAnim((int)ANIMS.IDLE, -playSpeed);
                            playAnimDir = -1;
                        }
                        else
                        {
                            PlayAnim((int)ANIMS.IDLE, playSpeed);
                            playAnimDir = 1;
                        }
                    }
                }
                break;
        }
    }

    public override void Draw(SpriteBatch batch)
    {        
        switch (currentState)
        {
            case STATES.IDLE:
                {
                    base.Draw(batch);
                    if (currentAnim != null)
                    {
                        currentAnim.Draw(batch, Pos, angle, origin, Scale, ColorAccess);                        
                    }                    
                }
                break;
        }
    }
}
