/*
 * A single sign-post sprite that scrolls left with the level at 1.3 times the level scroll speed.
 * LoadContent builds its one-frame looping animation and leaves it DEAD. Launch places it, clears
 * the entered-screen flag and switches it to IDLE. Each IDLE Update moves it and records when it
 * first comes on screen. Only after that, once it is off screen again, does Update mark it deleted
 * and DEAD, so a post launched off screen is not removed before it appears. Only IDLE updates or
 * draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class SignPost : GameObj
{
    private enum ANIMS
    {
        IDLE,
        MAX
    }
    private enum STATES
    {
        IDLE,
        DEAD
    }

    private const int animFramesPerSecond = 12;

    private static SpriteSheet spriteSheet = null;
    /// <summary>
    /// This is static, so each constructor call replaces the array shared by all instances.
    /// </summary>
    private static SpriteAnimShared[] spriteAnimShared = null;
    private static float playSpeed = 1f;
    /// <summary>
    /// 1/12, which is about 0.0833 per frame.
    /// </summary>
    private static float animTimePerFrame = 1f / animFramesPerSecond;

    /// <summary>
    /// Values above 1 move the post faster than the level scroll.
    /// </summary>
    private static float parallaxSpeed = 1.3f;

    private STATES currentState;
    /// <summary>
    /// Entering DEAD does nothing here; Update sets Deleted itself before switching to DEAD.
    /// </summary>
    private STATES CurrentState
    {
        get { return currentState; }
        set
        {
            currentState = value;

            currentStateTime = 0f;
            switch (currentState)
            {
                case STATES.IDLE:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;
                case STATES.DEAD:

                    break;
            }
        }
    }
    bool enteredScreen = false;

    private Vector2 vel = Vector2.Zero;
    float currentStateTime = 0f;

    public SignPost()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
        cellWidth = 149;
        cellHeight = 299;
        // Integer division gives the origin (74, 149): 149/2 = 74 and 299/2 = 149.
        origin = new Vector2(cellWidth / 2, cellHeight / 2);
    }
    private void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, spriteSheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }
    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\stork_SignPost"));
        }

        InitAnim((int)ANIMS.IDLE, true, 1, 1, new Point(0, 0), 1);

        // The post starts DEAD, so it neither moves nor draws until Launch.
        CurrentState = STATES.DEAD;
    }
    public override bool IsDead()
    {
        return currentState == STATES.DEAD;
    }

    /// <summary>
    /// Deleted must be cleared so that the object is treated as live again.
    /// </summary>
    public void Launch(Vector2 startPos)
    {
        Deleted = false;
        Pos = startPos;
        angle = 0f;

        CurrentState = STATES.IDLE;
        // Clearing this ensures the off-screen launch position does not trigger immediate removal.
        enteredScreen = false;
    }
    /// <summary>
    /// Unlike Launch, this keeps the current position and entered-screen flag, so the post resumes
    /// where it stopped.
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

                // The velocity is rebuilt each frame from the current scroll speed, so speed
                // changes apply at once. For example, with a scroll speed of 100 and a step of
                // 0.016, the post moves 1.3 * 100 * 0.016 = 2.08 units left.
                vel = new Vector2(-LevelController.scrollSpeed, 0f);                
                pos += parallaxSpeed * vel*frameTime.GetStep();

                // Removal happens in two phases: first the post must become visible, and only a
                // later exit removes it.
                if (enteredScreen && OutsideScreenTest(pos))
                {
                    Deleted = true;
                    CurrentState = STATES.DEAD;
                }
                else if (!OutsideScreenTest(pos) && !enteredScreen)
                {
                    enteredScreen = true;
                }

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
