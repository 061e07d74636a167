/*
 * A single large background sun sprite that turns slowly. LoadContent loads one 759-pixel square
 * frame from a static sheet. Launch places the sun at double scale and in IDLE. Each Update adds
 * spinSpeed times the frame step to its angle. Draw shows the sun only in IDLE, always opaque
 * white, so the object's own colour is not applied. IsDead reports the DEAD state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class SunDisc : GameObj
{
    enum ANIMS
    {
        IDLE = 0,
        MAX
    };

    const int animFramesPerSecond = 5;


    static SpriteSheet spriteSheet = null;
    static SpriteAnimShared[] spriteAnimShared = null;

    enum STATES
    {
        IDLE = 0,
        DEAD,
    }

    STATES currentState;
    /// <summary>
    /// Each assignment resets the state timer. Only IDLE starts an animation.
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
                case STATES.IDLE:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
            }
        }
    }
    float currentStateTime = 0;

    public SunDisc()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];


        cellWidth = 759;
        cellHeight =  cellWidth;
        // Centring the origin makes the rotation turn about the disc's middle.
        origin = new Vector2(cellWidth/2, cellHeight /2);
    }

    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex,
            newLooping, spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, startFrame, frames,
            animTimePerFrame);
    }

    public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\back_sun_disc"));
        }

        //                    newAnimIndex    newLooping rowEnd  columnEnd  startFrame    frames
        InitAnim((int)ANIMS.IDLE,             true,       1, 1,   new Point(0, 0), 1);
    }

    static public void NewGameCleanUp(PorkGame pgame)
    {
    }

    public override bool IsDead()
    {
        return (currentState == STATES.DEAD);
    }

    /// <summary>
    /// The sun is not pooled: the caller keeps this instance and relaunches it directly.
    /// </summary>
    public void Launch(Vector2 startPos)
    {
        Deleted = false;
        Pos = startPos;
        angle = 0;
        CurrentState = STATES.IDLE;

        // Set after the state change, so the scale is in place before the first Draw.
        scale = new Vector2(2);
    }

    public void WakeUp()
    {
        CurrentState = STATES.IDLE;
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        currentStateTime += frameTime.GetStep();

        // The angle is never wrapped. A step total of 10 turns the sun 1 radian.
        angle += frameTime.GetStep() * spinSpeed;
    }

    float spinSpeed = 0.1f;

    public override void Draw(SpriteBatch batch)
    {
        switch (currentState)
        {         
            case STATES.IDLE:
                base.Draw(batch);
                if (currentAnim != null)
                {
                    // Alpha 255 is fully opaque, and the white tint leaves the texture colours
                    // unchanged.
                    int newAlpha = 255;
                    Color newColor = new Color(255, 255, 255, newAlpha);
                    currentAnim.Draw(batch, Pos, angle, origin, Scale, newColor);
                }
                break;
        }
    }

    static float animTimePerFrame = 0.2f;

    static float playSpeed = 1;
}
