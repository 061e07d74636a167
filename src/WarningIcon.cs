/*
 * Pooled warning blips, ten of them, that appear after a delay, sway sideways and then vanish.
 * Launch does nothing unless PorkGame.showWarningArrows is set. Otherwise it takes the first dead
 * or deleted icon that the level controller accepts through NewFx, places it, sets its wait and
 * puts it in WAIT with a "warning" sound. It launches at most one icon per call. Update runs on
 * the unmodified frame step: WAIT becomes IDLE after waitTime, and IdleUpdate sways the icon until
 * arrowTime passes, then sets DEAD.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class WarningIcon : FlashObj
{
    static int fxMax = 10;
    static public WarningIcon[] fxList = null;

    static public float WarningIconOffsetX = 100;

    protected static SpriteSheet spriteSheet = null;

     /// <summary>
     /// How long the icon sways in IDLE, compared against currentStateTime.
     /// </summary>
     static float arrowTime = 2.0f;
    
     /// <summary>
     /// The default is 1, and each Launch overwrites it with the caller's value.
     /// </summary>
     float waitTime = 1.0f;

     /// <summary>
     /// Sway amplitude and angular rate: the offset is 1 times the sine of ten times the state
     /// time.
     /// </summary>
     float waveMoveSize = 1;
     float waveMoveTime = 10;

    public WarningIcon() 
        : base()
    {
        cellWidth = 49;
        cellHeight = 49;

        anims = new SpriteAnim[1];
        FlashObj.spriteAnimShared = new SpriteAnimShared[1];
    }


    static public void PreLoad(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
    {
        if (fxList == null)
        {
            fxList = new WarningIcon[fxMax];
            for (int i = 0; i < fxList.Length; i++)
            {
                fxList[i] = new WarningIcon();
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


    public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content, PorkGame newGame)
    {
        base.LoadContent(content, newGame);
        if (spriteSheet == null)
        {
            spriteSheet = new SpriteSheet(content.Load<Texture2D>("menus\\warning_blip"));
        }
        InitAnim(spriteSheet, 0, true, 2, 1, new Point(0, 0), 2);
        // New icons start DEAD, so Launch can pick them straight away.
        CurrentState = STATES.DEAD;
    }

    static public void Launch(LevelController levelController, Vector2 startPos, float newWaitTime)
    {
        if (PorkGame.showWarningArrows)
        {
            for (int i = 0; i < fxList.Length; i++)
            {
                if (fxList[i].IsDead() || fxList[i].Deleted)
                {
                    // If NewFx refuses an icon, the loop moves on to the next free one instead of
                    // giving up.
                    if (levelController.NewFx(fxList[i]))
                    {
                        fxList[i].LaunchInternal(
                            startPos,
                            0,
                            Vector2.One, Vector2.One, null, 0);
                        fxList[i].waitTime = newWaitTime;

                        fxList[i].CurrentState = STATES.WAIT;
                        fxList[i].PlaySound("warning");
                        break;
                    }
                }
            }
        }
    }

    public override void IdleUpdate(FrameTime frameTime)
    {

        // Adds a sine offset of at most waveMoveSize to pos.X, leaving Y fixed.
        Pos = new Vector2(pos.X + (float)(waveMoveSize * Math.Sin(currentStateTime * waveMoveTime)), pos.Y);

        if (currentStateTime > arrowTime)
        {
            CurrentState = STATES.DEAD;
        }
    }

    

    public override void Update(FrameTime frameTime)
    {

        if (currentAnim != null)
        {
            // The animation and the timer both use the unmodified step, so the blip's timing
            // ignores any step modifier.
            currentAnim.Update(frameTime.GetStepNoMod());
        }

        currentStateTime += frameTime.GetStepNoMod();
        switch (currentState)
        {
            case STATES.WAIT:
                if (currentStateTime > waitTime)
                {
                    CurrentState = STATES.IDLE;
                }
                break;
            case STATES.IDLE:
                IdleUpdate(frameTime);
                break;

        }
    }


}
