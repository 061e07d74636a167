/*
 * Shows a large looping tutorial sprite that sways sideways. LoadContent builds the anim through
 * the overridable LoadAnims and leaves the object hidden in DEAD. Launch places it and enters
 * IDLE; Update then nudges X by a sine of the state time, and TurnOff returns it to DEAD. Only
 * IDLE is drawn, at a position rounded to whole pixels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

public class TutorialDream : GameObj
{
    const int animFramesPerSecond = 1;
    
    protected enum ANIMS
    {
        IDLE = 0,
        MAX
    };

    enum STATES
    {
        IDLE = 0,
        DEAD
    };

    static SpriteSheet spriteSheet = null;

    static SpriteAnimShared[] spriteAnimShared = null;

    static float playSpeed = 1.0f;

    /// <summary>
    /// One second per frame, so the six-frame anim takes six seconds per loop.
    /// </summary>
    static float animTimePerFrame = 1f;
    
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
                        break;
                    }
                default:
                    break;
            }
        }
    }

    bool enteredScreen = false;
    Vector2 vel = Vector2.Zero;
    float waveMoveSize = 0.2f;
    float waveMoveTime = 2f;
    float currentStateTime = 0.0f;
    
    public TutorialDream()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        cellWidth = 299;
        cellHeight = 299;
        // The origin is the cell centre, (149, 149).
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
    }
    
    /// <summary>
    /// Takes the sheet as a parameter so an override of LoadAnims can build the anim on its own
    /// texture.
    /// </summary>
    protected void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames, SpriteSheet useSpriteSheet)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex],
            newAnimIndex, newLooping, useSpriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd,
            startFrame, frames, animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        LoadAnims(content);

        // Stays hidden until Launch; DEAD here does not set Deleted.
        CurrentState = STATES.DEAD;
    }        

    /// <summary>
    /// Loads the sheet and builds the IDLE anim. TitleName overrides this with its own sheet.
    /// </summary>
    protected virtual void LoadAnims(ContentManager content)
    {
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\tutorial_dream"));
        }

        // IDLE is six looping frames from a 2-row, 3-column grid, starting top-left.
        InitAnim((int)ANIMS.IDLE, true, 2, 3, new Point(0,0), 6, spriteSheet);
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

        enteredScreen = false;
    }

    public void TurnOff()
    {
        // Only changes the state, leaving Deleted and the position as they are.
        CurrentState = STATES.DEAD;
    }
            
    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        currentStateTime += frameTime.GetStep();
        
        switch (currentState)
        {
            case STATES.IDLE:
                {
                    // Adds 0.2 × sin(2t) pixels every frame, so the sway is a running sum: it
                    // repeats every π units of state time, and its width grows with the frame
                    // rate.
                    Pos = new Vector2(pos.X + (float)(waveMoveSize * System.Math.Sin(currentStateTime * waveMoveTime)), pos.Y);                                                         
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
                        // Rounded so the sprite lands on whole pixels even though the sway moves X
                        // by fractions.
                        currentAnim.Draw(batch, MathHelp.RoundVector2(Pos), angle, origin, Scale, ColorAccess);                        
                    }
                    
                }
                break;
        }
    }
}
