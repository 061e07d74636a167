using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// Pooled floating mine launched by a chain lane after its warning blip. It enters at the right
/// edge at its lane height and drifts left with the scroll; a baby that touches it is hurt and
/// falls, through the same enemy collision as a bee.
/// </summary>
class WaterMine : Enemy
{
    enum ANIMS { IDLE, MAX }
    enum STATES { DEAD, IDLE }

    static SpriteSheet spriteSheet = null;
    static SpriteAnimShared[] spriteAnimShared = null;

    static float playSpeed = 1.0f;
    static float animTimePerFrame = 0.125f;

    static int enemyMax = 20;
    public static WaterMine[] enemyList = null;

    STATES currentState;
    /// <summary>
    /// Setting the state resets the state timer; DEAD frees the pool slot.
    /// </summary>
    STATES CurrentState { get { return currentState; } set
        {
            currentState = value;
            currentStateTime = 0;
            switch (currentState)
            {
                case STATES.IDLE:
                    PlayAnim((int)ANIMS.IDLE, playSpeed);
                    break;

                case STATES.DEAD:
                    Deleted = true;
                    break;
            }
        }
    }

    float currentStateTime = 0;

    static Vector2 startScale = new Vector2(1);
    static int collSize = 24;
    static Vector2 collOfs;

    public WaterMine() : base()
    {
        anims = new SpriteAnim[(int)ANIMS.MAX];
        // As with the bee, every construction replaces the shared static array.
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
        cellWidth = 63;
        cellHeight = cellWidth;
        Scale = startScale;
        // 63 / 2 uses integer division, giving an origin of 31,31.
        origin = new Vector2(cellWidth / 2, cellWidth / 2);

        collOfs = Vector2.Zero;
    }

    /// <summary>
    /// The first call builds the pool; later calls only mark every mine deleted so they can be
    /// reused.
    /// </summary>
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (enemyList == null)
        {
            enemyList = new WaterMine[enemyMax];
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i] = new WaterMine();
                enemyList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i].Deleted = true;
            }
        }
    }

    void InitAnim(int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping,
            spriteSheet, cellWidth, cellWidth,
            1, rowEnd, columnEnd,
            startFrame, frames,
            animTimePerFrame);
    }

    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("enemies\\water_mine"));
        }

        // One row of four 63-pixel cells, looped.
        InitAnim((int)ANIMS.IDLE, true, 1, 4, new Point(0, 0), 4);
    }

    /// <summary>
    /// GameObj counts every object as dead; a live mine must say otherwise or it never collides.
    /// </summary>
    public override bool IsDead()
    {
        return (currentState == STATES.DEAD);
    }

    /// <summary>
    /// Called when a baby touches the mine. Like the bee it only flashes and plays its hit sound;
    /// the baby's own damage comes from LevelController, since collisionDoesDamage stays true.
    /// </summary>
    public override void TakeDamage(DamageInfo damage)
    {
        if (!IsDead())
        {
            base.TakeDamage(damage);
            PlaySound("water_mine_hit");
        }
    }

    /// <summary>
    /// Takes the first free slot only, so at most one mine is launched per call, even when the
    /// level refuses it.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir)
    {
        for (int i = 0; i < enemyList.Length; i++)
        {
            if (enemyList[i].IsDead() || enemyList[i].Deleted)
            {
                if (levelController.NewEnemy(enemyList[i]))
                {
                    enemyList[i].LaunchInternal(startPos, startAngle, startDir);
                }
                // launch one at a time
                break;
            }
        }
    }

    void LaunchInternal(Vector2 startPos, float startAngle, Vector2 startDir)
    {
        insideScreen = false;
        Deleted = false;
        Pos = startPos;
        // Replaced by the scroll speed on the first Update.
        vel = startDir;
        Scale = startScale;
        angle = 0;

        // Set before the first Update so collisions right after launch use the new position.
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
        CurrentState = STATES.IDLE;
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);
        currentStateTime += frameTime.GetStep();

        switch (currentState)
        {
            case STATES.IDLE:
                // Moves with the ground, so it keeps its place in the lane as the level scrolls.
                vel = new Vector2(-LevelController.scrollSpeed, 0);
                pos += vel * frameTime.GetStep();
                // Removed only after it has once been on screen and then left (off the left edge,
                // as it only moves left), so a mine spawning off screen is not removed at once.
                if (insideScreen)
                {
                    if (OutsideScreenTestBig(pos))
                        CurrentState = STATES.DEAD;
                }
                else
                {
                    if (!OutsideScreenTestBig(pos))
                        insideScreen = true;
                }
                break;
        }
        // Refreshed after movement each frame so collision matches the drawn position.
        boundingRect.FindBoundingRect(pos + collOfs, collSize, collSize);
    }

    public override void Draw(SpriteBatch batch)
    {
        switch (currentState)
        {
            case STATES.IDLE:
                if (currentAnim != null)
                {
                    // While a damage flash is counting down, a red additive copy at 1.5 times
                    // scale is drawn over the sprite, one frame used per draw.
                    if (damageFlashFrame > 0)
                    {
                        currentAnim.Draw(batch, Pos, angle, origin, Scale, ColorAccess);
                        currentAnim.DrawAdditive(batch, Pos, angle, origin, 1.5f * Scale, Color.Red);
                        damageFlashFrame--;
                        damageThisFrame = false;
                    }
                    else
                        currentAnim.Draw(batch, MathHelp.RoundVector2(Pos), angle, origin, Scale, ColorAccess);
                }
                break;

            default:
                break;
        }
    }
}
