/*
 * Pools score pickups that drift left with the level scroll and turns a hit pickup into a short
 * floating score readout before freeing it. PreLoad builds the pool once. Launch gives the level
 * controller the first free object and sets it up from a score index that selects its sprite,
 * value and text scale. HittingObj starts a timed chain from award to score display to a shrinking
 * exit. At the end, the DEAD state marks the object deleted so the pool can reuse it.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

public class ScoreObj : GameObj
{
    // ANIMATIONS

    public enum ANIMS
    {
        DONUT = 0,
        ICECREAM,
        HAMBURGER,
        HOTDOG,
        MAX
    }

    // STATES

    public enum STATES
    {
        DEAD = 0,
        DYING_FINAL,
        DYING_SCORE,
        DYING_AWARD,
        IDLE_NORMAL,
        IDLE_LOOP,
        IDLE_MESSAGE
    }

    protected bool insideScreen = false;

    /// <summary>
    /// When all thirty are live, Launch launches nothing.
    /// </summary>
    private static int scoreMax = 30;
    public static ScoreObj[] scoreList = null;

    protected static SpriteSheet spriteSheet = null;

    private static string[] scoreSoundNames = { "", "score1", "score1", "score1", "score1", "score1", "" };

    protected static SpriteAnimShared[] spriteAnimShared = null;

    protected static float playSpeed = 1.0f;

    /// <summary>
    /// Indexed by the same score index that picks the animation, so index 2 is worth 10000 and is
    /// shown as "+10,000".
    /// </summary>
    private static long[] startScoreValues = { 1000, 2000, 10000, 5000 };

    /// <summary>
    /// Text scale per score index, multiplied by 0.35 when drawn; index 1 gives 0.28.
    /// </summary>
    private static float[] scoreDrawScale = { 0.6f, 0.8f, 1.2f, 1.6f, 1.2f };

    private static float[] scoreAccY = { -50f, -40.0f, -30.0f, -20.0f, -10.0f };

    private static Vector2 messageScale = new Vector2(0.3f);



    private static float minSpeed = 35.0f;

    private static float scaleLifetime = 0.4f;

    private SpriteFont spriteFont;

    private long scoreInt = 0;

    private long pointsDrawn = 0;

    private string scoreStr = "";

    private int scoreIndex = 0;

    private float lifetime = 1.6f;

    private float currentStateTime = 0f;

    private Vector2 vel;

    private Vector2 accScore;

    private Vector2 strOfs = Vector2.Zero;

    private STATES currentState = STATES.DEAD;

    /// <summary>
    /// Vertical draw factor: 1 while idle and falling from 1 to 0 during DYING_FINAL. It is applied
    /// to the sprite's vertical scale and to the text in the award and final states.
    /// </summary>
    private float scaleBackY = 0f;
    private float scaleBackTime = 0.5f;

    private float dyingTime = 0.25f;

    private int collWidth;
    private int collHeight;

    public long ScoreInt
    {
        get
        {
            return scoreInt;
        }
    }

    public int ScoreIndex
    {
        get
        {
            return scoreIndex;
        }
    }

    /// <summary>
    /// Setting a state always restarts currentStateTime, which every timed state measures from.
    /// Entering DEAD marks the object deleted, which returns it to the pool.
    /// </summary>
    private STATES CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
            currentStateTime = 0f;

            switch (currentState)
            {
                case STATES.DEAD:
                    Deleted = true;
                    break;
                default:
                    break;
            }
        }
    }
    
    public long PointsAwardedLong
    {
        get
        {
            return pointsDrawn;
        }
    }

    public ScoreObj()
    {
        cellWidth = 99;
        cellHeight = 99;

        collHeight = 25;
        collWidth = 25;

        anims = new SpriteAnim[(int)ANIMS.MAX];
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];

        // Both components use cellWidth; 99 / 2 in integer division gives a centre of (49, 49).
        origin = new Vector2(cellWidth / 2, cellWidth / 2);

        headBobSideHeight = 3f;
        headBobMiddleHeight = 4f;
        headBobMiddleWidth = 3f;
    }

    protected void InitAnim(SpriteSheet ssheet, int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, Point startFrame, int frames, float animTimePerFrame)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, ssheet, cellWidth, cellHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }

    public static void PreLoad(SpriteFont newFont, ContentManager content, PorkGame newGame)
    {
        if (scoreList == null)
        {
            scoreList = new ScoreObj[scoreMax];

            for (int count = 0; count < scoreList.Length; count++)
            {
                scoreList[count] = new ScoreObj();
                scoreList[count].LoadContent(newFont, content, newGame);
            }
        }
    }

    public void LoadContent(SpriteFont newFont, ContentManager content, PorkGame newGame)
    {
        spriteFont = newFont;
        game = newGame;

        boundingRect = new BoundingRect();

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("textures\\score_pickups"));
        }

        // The texture is a 2 by 2 grid with one frame per cell. Index y * rowMax + x maps cells
        // (0,0), (1,0), (0,1), (1,1) to anims 0 to 3, the order of DONUT, ICECREAM, HAMBURGER,
        // HOTDOG.
        float animTime = 1 / 6f;

        int rowMax = 2;
        int colMax = 2;

        for (int y = 0; y < rowMax; y++)
        {
            for (int x = 0; x < colMax; x++)
            {
                InitAnim(spriteSheet, y * rowMax + x, true, 2, 2, new Point(x, y), 1, animTime);
            }
        }
    }

    /// <summary>
    /// Pickups can only be collected while idle and after their first half second in that state.
    /// </summary>
    public override bool CollisionOn()
    {
        return (currentState == STATES.IDLE_NORMAL && currentStateTime > scaleBackTime);
    }

    public override bool IsDead()
    {
        return Deleted;
    }

    /// <summary>
    /// Takes the first free slot only; if the level controller rejects it, no other slot is tried.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, int newScoreIndex, Vector2 startDir)
    {
        for (int count = 0; count < scoreList.Length; count++)
        {
            if (scoreList[count].IsDead() == true || scoreList[count].Deleted == true)
            {
                if (levelController.NewScoreObj(scoreList[count]) == true)
                {
                    scoreList[count].LaunchInternal(startPos, newScoreIndex, startDir);
                }

                return;
            }
        }
    }
    
    private void LaunchInternal(Vector2 startPos, int newScoreIndex, Vector2 startDir)
    {
        insideScreen = false;

        scaleBackY = 0f;
        accScore = Vector2.Zero;

        Deleted = false;

        scoreIndex = newScoreIndex;

        this.scale = Vector2.One;

        this.lifetime = -1.0f;
        this.scoreInt = startScoreValues[scoreIndex];

        this.pointsDrawn = this.scoreInt;

        // Formats with en-US group separators regardless of the device culture, so 10000 becomes
        // "+10,000".
        string cultureInfo = "en-US";
        System.Globalization.CultureInfo getCulture = new System.Globalization.CultureInfo(cultureInfo);

        this.scoreStr = "+" + this.scoreInt.ToString("N0", getCulture);

        PlayAnim(this.scoreIndex, playSpeed);

        Deleted = false;

        Pos = startPos;

        vel = startDir;
        // Speeds between 0.1 and 35 are raised to 35 with the same direction, so (10, 0) becomes
        // (35, 0). Near-zero and faster vectors are left as they are; the idle state later
        // replaces this velocity anyway.
        float VelMul = vel.Length();
        if (VelMul < minSpeed && VelMul > 0.1f)
        {
            vel.Normalize();
            vel = minSpeed * vel;
        }

        boundingRect.FindBoundingRect(pos, collWidth, collHeight);

        Vector2 strSize = spriteFont.MeasureString(scoreStr);

        strOfs = new Vector2(strSize.X * scoreDrawScale[this.scoreIndex], strSize.Y * scoreDrawScale[this.scoreIndex]);

        CurrentState = STATES.IDLE_NORMAL;

        int soundIndex = 0;

        if (scoreSoundNames[soundIndex] != "")
        {
            PlaySound(scoreSoundNames[soundIndex]);
        }
    }

    public void ChangeScoreStrNum(int newNum)
    {
        string cultureInfo = "en-US";
        System.Globalization.CultureInfo getCulture = new System.Globalization.CultureInfo(cultureInfo);

        // Unlike LaunchInternal, no plus sign is put in front.
        scoreStr = newNum.ToString("N0", getCulture);
    }

    /// <summary>
    /// Any hit starts the award sequence, whatever the object or damage.
    /// </summary>
    public override void HittingObj(GameObj objHit, DamageInfo deliveredDamage, int newPlayerIndex)
    {
        CurrentState = STATES.DYING_AWARD;
    }

    public override void Update(FrameTime frameTime)
    {
        base.Update(frameTime);

        currentStateTime += frameTime.GetStepNoMod();

        switch (currentState)
        {
            case STATES.IDLE_NORMAL:

                UpdateHeadBob(frameTime);

                scaleBackY = 1f;

                // While idle, the pickup ignores its launch velocity and moves left at exactly the
                // scroll speed.
                vel = new Vector2(-LevelController.scrollSpeed, 0f);
                pos += vel * frameTime.GetStep();
                boundingRect.FindBoundingRect(pos, collWidth, collHeight);

                // An object is removed only after it has first been seen on screen, so pickups
                // launched beyond the edge are not deleted before they scroll in.
                if (insideScreen == true)
                {
                    if (OutsideScreenTestBig(pos) == true)
                    {
                        Deleted = true;
                    }
                }
                else
                {
                    if (OutsideScreenTestBig(pos) == false)
                    {
                        insideScreen = true;
                    }
                }

                break;

            // DYING_AWARD, DYING_SCORE and DYING_FINAL each last dyingTime (0.25 s), so the whole
            // exit takes 0.75 s before DEAD.
            case STATES.DYING_AWARD:

                if (currentStateTime >= dyingTime)
                {
                    CurrentState = STATES.DYING_SCORE;
                }

                break;
            case STATES.DYING_SCORE:

                if (currentStateTime >= dyingTime)
                {
                    CurrentState = STATES.DYING_FINAL;
                }

                break;
            case STATES.DYING_FINAL:

                if (currentStateTime < dyingTime)
                {
                    // Linear shrink: at 0.1 s, scaleBackY is (0.25 - 0.1) / 0.25 = 0.6.
                    scaleBackY = (dyingTime - currentStateTime) / dyingTime;
                }
                else
                {
                    scaleBackY = 0f;
                }

                if (currentStateTime >= dyingTime)
                {
                    CurrentState = STATES.DEAD;
                }

                boundingRect.FindBoundingRect(pos, collWidth, collHeight);

                break;
        }
    }

    public override void Draw(SpriteBatch batch)
    {
        if (!Deleted)
        {
            // get values to draw the animation
            float drawAngle = angle;
            Vector2 drawOrigin = origin;
            float drawScale = 1f;
            Vector2 drawMirror = new Vector2(drawScale, drawScale * scaleBackY);

            SpriteFont drawFont = game.spriteFontBitmap;

            // For example, index 3 gives 0.35 * 1.6 = 0.56.
            Vector2 scaleMul = new Vector2(0.35f) * scoreDrawScale[scoreIndex];

            Vector2 drawOfs = Vector2.Zero;

            Vector2 drawScoreNum = MathHelp.RoundVector2(Pos);

            float alpha;

            switch (currentState)
            {
                case STATES.IDLE_NORMAL:

                    base.Draw(batch);

                    // DEBUG
                    PorkGame.debugDraw.DrawRect(boundingRect.min, boundingRect.max, Vector3.One);

                    alpha = 1.0f;

                    currentAnim.Draw(batch, drawScoreNum + new Vector2(0, headBobPos.Y),
                        drawAngle, drawOrigin, drawMirror, Color.White * alpha);

                    break;

                case STATES.IDLE_LOOP:

                    base.Draw(batch);
                    alpha = 1.0f;

                    currentAnim.Draw(batch, MathHelp.RoundVector2(Pos),
                        drawAngle, drawOrigin, drawMirror, Color.White * alpha);

                    break;

                case STATES.DYING_AWARD:

                    base.Draw(batch);
                    // alpha ramps from 0 to 1 over dyingTime, cross-fading the score text in and
                    // the pickup sprite out.
                    alpha = currentStateTime / dyingTime;

                    if (alpha < 0f)
                    {
                        alpha = 0f;
                    }

                    MenuObj.ShadowDrawString(batch, drawFont, scoreStr, pos - drawOfs, scaleMul * new Vector2(scale.X, scale.Y * scaleBackY), Color.LightGoldenrodYellow * alpha);

                    currentAnim.Draw(batch, MathHelp.RoundVector2(Pos),
                        drawAngle, drawOrigin, drawMirror, new Color(1f, 1f, 1f, (1f - alpha)));

                    break;

                case STATES.DYING_SCORE:

                    base.Draw(batch);
                    alpha = 1f;

                    // The score text stays at full size and opacity here, rounded to whole pixels.
                    MenuObj.ShadowDrawString(batch, drawFont, scoreStr, MathHelp.RoundVector2(drawScoreNum - drawOfs), scaleMul * new Vector2(scale.X, scale.Y), Color.LightGoldenrodYellow * alpha);

                    break;

                case STATES.DYING_FINAL:

                    base.Draw(batch);
                    alpha = 1f;

                    // The final state draws only the text, squashed by scaleBackY as it falls to
                    // zero.
                    MenuObj.ShadowDrawString(batch, drawFont, scoreStr, drawScoreNum - drawOfs, scaleMul * new Vector2(scale.X, scale.Y * scaleBackY), Color.LightGoldenrodYellow * alpha);

                    break;
            }
        }
    }
}
