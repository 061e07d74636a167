/*
 * A stork that flies from its launch point, drops a baby once it passes a fixed horizontal point,
 * and is removed after it leaves the screen. Launch sets a diagonal velocity, clears the baby and
 * entered-screen flags, and starts IDLE. Each IDLE Update applies a constant acceleration, caps
 * the speed, moves the stork, and launches the baby once. It then removes the stork only after it
 * has first appeared on screen and then left it. Only IDLE updates or draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

public class Stork : GameObj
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
    /// Upper limit on the length of vel, applied every update.
    /// </summary>
    private static float maxSpeed = 250f;
    /// <summary>
    /// The baby drops once the stork's x passes 100 units left of the target screen centre.
    /// </summary>
    float babyLaunchX = PorkGame.targetGraphicsWidth / 2 - 100;
    /// <summary>
    /// The baby appears 150 units to the right of the stork.
    /// </summary>
    Vector2 babyLaunchOfs = new Vector2(150f, 0f);

    private STATES currentState;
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
    bool babyLaunched = false;
    bool enteredScreen = false;

    private Vector2 vel = Vector2.Zero;
    /// <summary>
    /// This lowers the y velocity by 100 per unit of step. With XNA screen y growing downward, it
    /// turns the initial downward drift upward over time.
    /// </summary>
    private Vector2 acc = new Vector2(0f, -100f);
    float currentStateTime = 0f;

    public Stork()
        : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
        cellWidth = 347;
        cellHeight = 179;
        // Integer division gives the origin (173, 89).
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
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\stork"));
        }

        // LoadContent does not set a state, so currentState keeps its default, IDLE, the first
        // enum value.
        InitAnim((int)ANIMS.IDLE, true, 2, 1, new Point(0, 0), 2);
    }
    public override bool IsDead()
    {
        return currentState == STATES.DEAD;
    }

    public void Launch(Vector2 startPos)
    {
        Deleted = false;
        Pos = startPos;
        angle = 0f;

        // (250, 250) has a length of about 353.6, which is above maxSpeed, so the first Update
        // scales it down.
        vel = maxSpeed * new Vector2(1f, 1f);
        CurrentState = STATES.IDLE;
        babyLaunched = false;
        enteredScreen = false;

        PlaySound("stork_flapping");
    }
    /// <summary>
    /// This keeps the current position, velocity and flags.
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

                vel += acc * frameTime.GetStep();
                // For example, with a step of 0.016, vel becomes (250, 248.4) with a length of
                // about 352.4. Normalising and scaling gives about (177.4, 176.2), so the speed
                // stays at 250 while the direction turns.
                if (vel.Length() > maxSpeed)
                {
                    vel.Normalize();
                    vel = maxSpeed * vel;
                }
                pos += vel * frameTime.GetStep();

                // The flag makes this fire at most once per Launch.
                if (!babyLaunched && pos.X > babyLaunchX)
                {
                    babyLaunched = true;
                    Vector2 babyPos = pos + babyLaunchOfs;
                    // The baby's position is rounded to whole units before it is launched.
                    babyPos = MathHelp.RoundVector2(babyPos);
                    Baby.Launch(game.LevelControllerAccess, babyPos);
                }

                // Removal happens in two phases, so a stork launched off screen survives until it
                // has been seen.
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
