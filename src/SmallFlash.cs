/*
 * Pool of twenty small flash effects built on FlashObj. PreLoad creates and loads the pool on its
 * first call, and on later calls marks every entry deleted. Launch reuses the first free entry
 * that the level controller accepts and starts it with animation 0. Each entry plays one
 * non-looping eight-frame animation from a shared effects sheet, and FlashObj ends it when the
 * animation finishes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

public class SmallFlash : FlashObj
{
    protected static SpriteSheet spriteSheet = null;


    private static int fxMax = 20;
    public static SmallFlash[] fxList = null;
    public SmallFlash()
        : base()
    {
        cellWidth = 31;
        cellHeight = cellWidth;

        anims = new SpriteAnim[(int)ANIMS.MAX];
        // This replaces the static FlashObj array, so it is rebuilt by each new instance.
        spriteAnimShared = new SpriteAnimShared[(int)ANIMS.MAX];
    }
    public static void PreLoad(ContentManager content, PorkGame newGame)
    {
        if (fxList == null)
        {
            fxList = new SmallFlash[fxMax];
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i] = new SmallFlash();
                fxList[i].LoadContent(content, newGame);
            }
        }
        else
        {
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i].Deleted = true;
            }
        }
    }
    /// <summary>
    /// PreLoad must have run first, because fxList is null until then.
    /// </summary>
    public static void Launch(LevelController levelController, Vector2 startPos, float startAngle, Vector2 startDir, Vector2 newScale, GameObj newOwner)
    {
        for (int i = 0; i < fxList.Length; i++)
        {
            // If the controller refuses an entry, the search moves on to the next one. If no entry
            // is free, nothing launches.
            if (fxList[i].IsDead() || fxList[i].Deleted)
            {
                if (levelController.NewFx(fxList[i]))
                {
                    fxList[i].LaunchInternal(startPos, startAngle, startDir, newScale, newOwner, 0);
                    return;
                }
            }
        }
    }
    public override void LoadContent(ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);

        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("effects\\flashAnims"));
        }

        // The animation is non-looping so that AnimDone becomes true and the flash removes itself
        // after its 8 frames.
        InitAnim(spriteSheet, 0, false, 4,4, new Point(0, 2), 8);

        // Starting DEAD lets IsDead mark the entry as free for Launch.
        CurrentState = STATES.DEAD;
    }

}
