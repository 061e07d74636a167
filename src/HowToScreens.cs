/*
 * Paged help screen that shows one full-screen picture at a time. Any pad, or the keyboard, can
 * step between pages or leave the screen. LoadContent centres the screen and leaves it INACTIVE.
 * While ACTIVE, ActiveUpdate collects next, previous and back requests across all pads, then acts
 * on one of them: back wins over previous, and previous wins over next. A page change resets the
 * state timer and calls BackFrame or NextFrame. Draw cross-fades from the picture at oldIndex to
 * the picture at selectionIndex over fadeTime, using the page index as the animation index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;

public class HowToScreens : PictureScreenObj
{
    public enum ANIMS
    {
        CONTROLS,
        MAX
    }

    protected static SpriteSheet spriteSheet = null;
    /// <summary>
    /// This is static, so each constructor call replaces the array shared by all instances.
    /// </summary>
    protected static SpriteAnimShared[] spriteAnimShared = null;


    /// <summary>
    /// One time unit per animation frame.
    /// </summary>
    protected float animTimePerFrame = 1f;

    public HowToScreens(PorkGame newGame)
        : base(newGame)
    {
        cellWidth = 599;
        // The cell is square at 599 by 599, so the origin is (299, 299).
        cellHeight = cellWidth;
        origin = new Vector2(cellWidth / 2, cellHeight / 2);

        anims = new SpriteAnim[(int)HowToScreens.ANIMS.MAX];
        // Both arrays have a single slot, for CONTROLS.
        spriteAnimShared = new SpriteAnimShared[(int)HowToScreens.ANIMS.MAX];
    }
    protected void InitAnim(SpriteSheet ssheet, int newAnimIndex, bool newLooping, int rowEnd, int columnEnd, int cWidth, int cHeight, Point startFrame, int frames)
    {
        anims[newAnimIndex] = new SpriteAnim(spriteAnimShared[newAnimIndex], newAnimIndex, newLooping, ssheet, cWidth, cHeight, 1, rowEnd, columnEnd, startFrame, frames, animTimePerFrame);
    }
    public override void LoadContent(SpriteFont newFont, ContentManager content, GraphicsDeviceManager graphics)
    {
        base.LoadContent(newFont, content, graphics);

        // This centres the screen on the emitter screen area.
        pos = new Vector2(0.5f * game.GetEmitterScreenRight(), 0.5f * game.GetEmitterScreenBottom());

        if (spriteSheet == null)
        {
        }

        selectionMax = 1;
        // The screen starts hidden and waits to be made ACTIVE.
        CurrentState = STATES.INACTIVE;
    }
    public override void ActiveUpdate(FrameTime frameTime, GamePadState[] oldPads, GamePadState[] pads)
    {
        // The flags are gathered across every pad, so input from any pad counts.
        bool next = false;
        bool prev = false;
        bool back = false;

        for (int i = 0; i < pads.Length; i++)
        {
            // The keyboard checks do not depend on i. Enter or A therefore sets next on any pass
            // of the loop, as long as there is at least one pad entry.
            if (ButtonPressed(pads[i].Buttons.Start, oldPads[i].Buttons.Start) || ButtonPressed(pads[i].Buttons.A, oldPads[i].Buttons.A) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Enter), game.lastKeyboardState.IsKeyDown(Keys.Enter)) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.A), game.lastKeyboardState.IsKeyDown(Keys.A)))
            {
                next = true;
            }
            if (ButtonPressed(pads[i].Buttons.Back, oldPads[i].Buttons.Back) || ButtonPressed(pads[i].Buttons.B, oldPads[i].Buttons.B) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Escape), game.lastKeyboardState.IsKeyDown(Keys.Escape)) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.B), game.lastKeyboardState.IsKeyDown(Keys.B)))
            {
                back = true;
            }

            // A right stick push counts in two cases: when it has just crossed minStickMagMenu, or
            // when it is still held and more than selectTime has passed since the last page
            // change. Holding the stick therefore repeats the page change every selectTime. The
            // arrow keys count only for the pad slot that equals keyboardPlayerIndex.
            if (ButtonPressed(pads[i].DPad.Right, oldPads[i].DPad.Right) || ButtonPressed(pads[i].Buttons.RightShoulder, oldPads[i].Buttons.RightShoulder) || (pads[i].ThumbSticks.Left.X > MenuObj.minStickMagMenu && currentStateTime > MenuObj.selectTime) || (pads[i].ThumbSticks.Left.X > MenuObj.minStickMagMenu && oldPads[i].ThumbSticks.Left.X <= MenuObj.minStickMagMenu) || (FrontMenu.keyboardPlayerIndex == i && KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Right), game.lastKeyboardState.IsKeyDown(Keys.Right))))
            {
                next = true;
            }
            else if (ButtonPressed(pads[i].Buttons.LeftShoulder, oldPads[i].Buttons.LeftShoulder) || ButtonPressed(pads[i].DPad.Left, oldPads[i].DPad.Left) || (pads[i].ThumbSticks.Left.X < -MenuObj.minStickMagMenu && currentStateTime > MenuObj.selectTime) || (pads[i].ThumbSticks.Left.X < -MenuObj.minStickMagMenu && oldPads[i].ThumbSticks.Left.X > -MenuObj.minStickMagMenu) || (FrontMenu.keyboardPlayerIndex == i && KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.Left), game.lastKeyboardState.IsKeyDown(Keys.Left))))
            {
                prev = true;
            }
        }

        // Back closes the screen, and any page step requested in the same frame is ignored.
        if (back)
        {
            CurrentState = STATES.INACTIVE;
        }
        else if (prev)
        {
            // Resetting the timer restarts the stick auto-repeat delay.
            currentStateTime = 0f;
            BackFrame();

            game.PlaySound("player_shoot1_full");
        }
        else if (next)
        {
            currentStateTime = 0f;

            NextFrame();

            game.PlaySound("player_shoot1_full");
        }

    }

    /// <summary>
    /// Selects the picture frameIndex and draws it over the HUD background texture. Both are
    /// centred on a position truncated to whole pixels and scaled by 0.7 times newScale. Only the
    /// background uses newAlpha; the picture is drawn opaque.
    /// </summary>
    public void DrawFrame(SpriteBatch batch, int frameIndex, Vector2 newPos, Vector2 newScale, float newAlpha)
    {
        PlayAnim(frameIndex, 1f);

        Vector2 startPos = newPos;
        startPos = new Vector2((int)startPos.X, (int)startPos.Y);

        Vector2 textScale = new Vector2(0.7f, 0.7f);


        batch.Draw(hudBackTexture, startPos, new Rectangle(0, 0, hudBackTexture.Width, hudBackTexture.Height), new Color(1f, 1f, 1f, newAlpha), 0.0f, new Vector2(0.5f * hudBackTexture.Width, 0.5f * hudBackTexture.Height), textScale * newScale, SpriteEffects.None, 0.0f);

        currentAnim.Draw(batch, startPos, angle, origin, textScale * newScale, Color.White);
    }
    public override void Draw(SpriteBatch batch)
    {
        base.Draw(batch);

        switch (currentState)
        {
            case STATES.ACTIVE:
                // Position is truncated toward zero, so (640.6, 360.4) becomes (640, 360).
                Vector2 startPos = new Vector2(0.5f * game.GetEmitterScreenRight(), 0.5f * game.GetEmitterScreenBottom()) - new Vector2(0.5f * hudBackTexture.Width, 0.5f * hudBackTexture.Height); ;

                startPos = new Vector2((int)startPos.X, (int)startPos.Y);

                // Pos is also truncated, which keeps the picture on whole pixels.
                pos = new Vector2((int)pos.X, (int)pos.Y);

                // While fading, the old picture's alpha is (fadeTime - t) / fadeTime and the new
                // picture's alpha is t / fadeTime. For example, with fadeTime 0.5 and t 0.2, the
                // old picture is at 0.6 and the new one at 0.4. After fadeTime, only the current
                // picture is drawn, fully opaque.
                if (currentImageTime > fadeTime)
                {
                    PlayAnim(selectionIndex, playSpeed);
                    currentAnim.Draw(batch, Pos, angle, origin, Scale, Color.White);
                }
                else
                {
                    // An index of -1 means there is no picture, so that layer is skipped.
                    if (oldIndex != -1)
                    {
                        PlayAnim(oldIndex, playSpeed);
                        currentAnim.Draw(batch, Pos, angle, origin, Scale, new Color(1f, 1f, 1f, (fadeTime - currentImageTime) / fadeTime));
                    }
                    if (selectionIndex != -1)
                    {
                        PlayAnim(selectionIndex, playSpeed);
                        currentAnim.Draw(batch, Pos, angle, origin, Scale, new Color(1f, 1f, 1f, currentImageTime / fadeTime));
                    }
                }

                GraphicsDevice graphicsDevice = game.GraphicsDevice;
                Vector2 textPos = new Vector2(graphicsDevice.Viewport.X + graphicsDevice.Viewport.Width * 0.74f, graphicsDevice.Viewport.Y + graphicsDevice.Viewport.Height * 0.81f);

                break;
        }
    }
}
