/*
 * Base for menu screens: it keeps a per-state timer, loads a set of static textures once, and
 * offers drawing helpers for backgrounds, full-screen shades, shadowed text and an animated glow
 * under a selected item. The textures and glow arrays are static, so every menu instance shares
 * them. LoadContentStaticBase must run before any helper that draws those textures.
 * DrawGlowSelector ends and restarts the caller's SpriteBatch, so it must be called between Begin
 * and End. The key helper reads keyboard states held by the game object, which must be refreshed
 * every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class MenuObj : GameObj {
    /// <summary>
    /// Seconds spent in the current state; the subclasses' state setters zero it and their Update
    /// adds each frame's step.
    /// </summary>
    protected float currentStateTime = 0;

    public float CurrentStateTime {
        get { return currentStateTime; }
    }

    protected static float selectTime = 0.5f;

    public static int bunchReg = 20;
    public static int bunchLot = 40;

    protected static float menuDisplayWidthPerc = 0.23f;
    protected Vector2 selectScale = new Vector2(0.8f);
    protected Vector2 nonSelectScale = new Vector2(0.7f, 0.6f);

    protected Vector2 selectionPosAddFront = new Vector2(0, 40);
    protected Vector2 selectionPosAdd = new Vector2(0, 35);
    protected Vector2 selectionPosAddBuy = new Vector2(0, 50);

    protected Color offColorBlack = new Color(0.4f, 0.2f, 0.2f);
    protected string helpStr = "(B) exits";

    protected float cycleTime = 1.3f;
    protected float cycleTimer = 0.01f;

    static Texture2D backTexture;
    static Texture2D menuBackTexture;
    static Texture2D pressStartBackTexture;

    public static Texture2D selectionGlow;
    public enum GLOWS { SELECTOR }
    /// <summary>
    /// These three arrays and glowTime share one slot index, so any index given to DrawGlowSelector
    /// must be 0 to 2; GLOWS names only slot 0.
    /// </summary>
    public static Vector2[] glowPos = { Vector2.Zero, Vector2.Zero , Vector2.Zero };
    public static Vector2[] targetGlowPos = { Vector2.Zero, Vector2.Zero , Vector2.Zero };
    public static float[] glowTime = new float[3];

    public static float minStickMag = 0.1f;
    public static float minStickMagMenu = 0.45f;

    public static void LoadContentStaticBase(ContentManager content, PorkGame game) {
        // The null check makes every later call do nothing, so the content manager of the first
        // call supplies the textures for all instances.
        if (backTexture == null) {
            backTexture = content.Load<Texture2D>("black_rect512");
            menuBackTexture = content.Load<Texture2D>("menus/menu_back");
            pressStartBackTexture = content.Load<Texture2D>("menus/hud_wide_name");

            Vector2 pressStartPos3 = new Vector2(
                  game.graphics.GraphicsDevice.Viewport.X + game.graphics.GraphicsDevice.Viewport.Width * 0.4f
                , game.graphics.GraphicsDevice.Viewport.Y + game.graphics.GraphicsDevice.Viewport.Height * 0.63f);
        }
    }

    protected void UpdateOneSwitchCycle(FrameTime frameTime) {
        cycleTimer += frameTime.GetStepNoMod();
        // Overshoot is dropped: with cycleTime 1.3, a timer at 1.28 plus a step of 0.033 gives
        // 1.313, which resets to 0 rather than 0.013.
        if (cycleTimer > cycleTime)
            cycleTimer = 0;
    }

    protected bool TestOneSwitch(GamePadState oldPads, GamePadState pads) {
        return false;
    }

    protected void DrawBackWords(string str, Vector2 textPos, SpriteBatch batch, SpriteFont spriteFont) {
    }

    /// <summary>
    /// Draws four additive layers of selectionGlow near glowPos[index], each offset, tinted and
    /// scaled by sine waves of glowTime[index], which this method reads but never advances.
    /// </summary>
    protected void DrawGlowSelector(SpriteBatch batch, int index, Vector2 newScale) {
        float speed = 2.0f;
        // The batch must already be begun; reopening it in Immediate additive mode makes the glow
        // brighten what lies beneath, and the caller's earlier Begin settings are not restored.
        batch.End();
        batch.Begin(SpriteSortMode.Immediate, BlendState.Additive); //front
        // Moves half the remaining distance per call, so from 0 toward 100 it goes 50, 75, 87.5;
        // the glide speed depends on how often this is called.
        glowPos[index] = Vector2.Lerp(glowPos[index], targetGlowPos[index], 0.5f);
        // First layer bobs up to 9 pixels before scaling, below a fixed drop of 30% of the texture
        // height, with alpha between 0.1 and 0.3.
        batch.Draw(selectionGlow, 
            glowPos[index] + newScale * (new Vector2(0, -0 + 9 * (float)Math.Sin(speed * glowTime[index]) + 0.3f * (float)selectionGlow.Height)), //position 
            new Rectangle(0, 0, selectionGlow.Width, selectionGlow.Height), //source rect
            new Color(1.0f, 1.0f, 1.0f, 0.2f + 0.1f * (float)Math.Sin(5 * glowTime[index])),//color 
            0, //angle
            Vector2.Zero,  // origin
            newScale * new Vector2(1.0f + 0.1f * (float)Math.Sin(2.0f * glowTime[index]), 0.3f + 0.1f * (float)Math.Sin(2 * speed * glowTime[index])), //scale
            SpriteEffects.None,
            0.0f);

        speed = 1.2f;        
        // Mirrored and bobbing more slowly, so this layer drifts out of step with the first.
        batch.Draw(selectionGlow, 
            glowPos[index] + newScale * (new Vector2(0, -0 + 9 * (float)Math.Sin(speed * glowTime[index]) + 0.3f * (float)selectionGlow.Height)), //position 
            new Rectangle(0, 0, selectionGlow.Width, selectionGlow.Height), //source rect
            new Color(1.0f, 1.0f, 1.0f, 0.2f + 0.1f * (float)Math.Sin(6 * glowTime[index])),//color 
            0, //angle
            Vector2.Zero,  // origin
            newScale * new Vector2(1.0f, 0.5f + 0.1f * (float)Math.Sin(2 * speed * glowTime[index])), //scale
            SpriteEffects.FlipHorizontally,
            0.0f);

        speed = 0.5f;
        batch.Draw(selectionGlow, 
            glowPos[index] + newScale * (new Vector2(0, -0 +  6 * (float)Math.Sin(speed * glowTime[index]) + 0.3f * (float)selectionGlow.Height)), //position 
            new Rectangle(0, 0, selectionGlow.Width, selectionGlow.Height), //source rect
            new Color(1.0f, 1.0f, 1.0f, 0.1f + 0.1f * (float)Math.Sin(6 * glowTime[index])),//color 
            0, //angle
            Vector2.Zero,  // origin
            newScale * new Vector2(1.0f, 0.5f + 0.1f * (float)Math.Sin(2 * speed * glowTime[index])), //scale
            SpriteEffects.FlipHorizontally,
            0.0f);

        speed = 3.0f;
        // A small streak whose x slides between 10% and 60% of the texture width.
        batch.Draw(selectionGlow, 
            glowPos[index] + newScale * (new Vector2(0 + (float)(selectionGlow.Width) * (0.35f + 0.25f * (float)Math.Sin(speed * glowTime[index]))
                , (float)(selectionGlow.Height) * (0.5f + 0.1f * (float)Math.Sin(1.3f * glowTime[index])))), //position 
            new Rectangle(0, 0, selectionGlow.Width, selectionGlow.Height), //source rect
            new Color(1.0f, 1.0f, 1.0f, 0.05f + 0.6f * (float)Math.Sin(4 * glowTime[index])),//color 
            0, //angle
            Vector2.Zero,  // origin
            newScale * new Vector2(0.2f + 0.2f * (float)Math.Sin(5 * speed * glowTime[index]), 0.02f + 0.1f * (float)Math.Sin(5 * speed * glowTime[index])), //scale
            SpriteEffects.FlipHorizontally,
            0.0f);

        batch.End();
        // Reopens a Deferred alpha-blended batch so the caller can go on drawing normal sprites.
        batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend); //back
    }

    /// <summary>
    /// Position and offset are cast to int, which truncates toward zero: with a 301-pixel-wide
    /// texture and centerX the offset is 150.5, then 150, and the texture is always drawn 15 pixels
    /// lower.
    /// </summary>
    public static void DrawMenuBack(Vector2 textPos, SpriteBatch batch, bool centerX, bool centerY) {
        Vector2 offset = Vector2.Zero;
        if (centerX)
            offset.X = 0.5f * menuBackTexture.Width;
        if (centerY)
            offset.Y = 0.5f * menuBackTexture.Height;

        textPos = new Vector2((float)(int)textPos.X, (float)(int)textPos.Y);
        offset = new Vector2((float)(int)offset.X, (float)(int)offset.Y);

        batch.Draw(menuBackTexture, textPos - offset + new Vector2(0, 15), Color.White);
    }

    public static void DrawNameBack(Vector2 textPos, SpriteBatch batch) {
        // Only textPos is truncated, so a texture with an odd width or height still lands on a
        // half pixel.
        textPos = new Vector2((float)(int)textPos.X, (float)(int)textPos.Y);

        batch.Draw(pressStartBackTexture, textPos - new Vector2(0.5f * (float)pressStartBackTexture.Width,
            0.5f * (float)pressStartBackTexture.Height), Color.White);
    }

    /// <summary>
    /// Draws a dark copy one pixel down-right and one up-left, then the text itself. The shadows
    /// keep the alpha but divide each channel by 6 with integer division, so 255 becomes 42. All
    /// three use layer depth 1, so in Deferred mode the main text, drawn last, covers the shadows.
    /// </summary>
    public static void ShadowDrawString(SpriteBatch batch, SpriteFont useFont, string text, Vector2 textPos, Vector2 textScale, Color drawColor) {
        batch.DrawString(useFont, text, textPos + new Vector2(1, 1), new Color(drawColor.R / 6, drawColor.G / 6, drawColor.B / 6, (int)drawColor.A), 0, Vector2.Zero, textScale, SpriteEffects.None, 1);
        batch.DrawString(useFont, text, textPos - new Vector2(1, 1), new Color(drawColor.R / 6, drawColor.G / 6, drawColor.B / 6, (int)drawColor.A), 0, Vector2.Zero, textScale, SpriteEffects.None, 1);
        batch.DrawString(useFont, text, textPos, drawColor, 0, Vector2.Zero, textScale, SpriteEffects.None, 1);
    }

    //Draw a string
    public static void DrawString(SpriteBatch batch, SpriteFont useFont, string text, Vector2 textPos, Vector2 textScale, Color drawColor) {
        batch.DrawString(useFont, text, textPos, drawColor, 0, Vector2.Zero, textScale, SpriteEffects.None, 1);
    }

    public void DrawShadedOverlay(GraphicsDeviceManager graphics, SpriteBatch batch) {
        Color shadeColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        // The rectangle takes the viewport's size but is anchored at 0,0, not at the viewport's
        // origin.
        Rectangle shadeRect = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
        batch.Draw(backTexture, shadeRect, shadeColor);
    }

    public void DrawShadedOverlayControl(GraphicsDeviceManager graphics, SpriteBatch batch, float alphaMod) {
        // With alphaMod 1 the alpha is 0.9; with alphaMod 0.5 it is 0.45.
        Color shadeColor = new Color(1.0f, 1.0f, 1.0f, 0.9f * alphaMod);
        Rectangle shadeRect = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
        batch.Draw(backTexture, shadeRect, shadeColor);
    }

    /// <summary>
    /// Gives KeyPressed each key's down state from the current and the last keyboard state, for
    /// keys 1 to 5 on the top row and number pad, and returns true if any call does. Each line
    /// runs, so all keys are checked even after a match.
    /// </summary>
    public bool AnyValidNumberKey() {
        bool anyPressed = false;

        anyPressed |= KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.D1), game.lastKeyboardState.IsKeyDown(Keys.D1)) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.NumPad1), game.lastKeyboardState.IsKeyDown(Keys.NumPad1));
        anyPressed |= KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.D2), game.lastKeyboardState.IsKeyDown(Keys.D2)) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.NumPad2), game.lastKeyboardState.IsKeyDown(Keys.NumPad2));
        anyPressed |= KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.D3), game.lastKeyboardState.IsKeyDown(Keys.D3)) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.NumPad3), game.lastKeyboardState.IsKeyDown(Keys.NumPad3));
        anyPressed |= KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.D4), game.lastKeyboardState.IsKeyDown(Keys.D4)) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.NumPad4), game.lastKeyboardState.IsKeyDown(Keys.NumPad4));
        anyPressed |= KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.D5), game.lastKeyboardState.IsKeyDown(Keys.D5)) || KeyPressed(game.currentKeyboardState.IsKeyDown(Keys.NumPad5), game.lastKeyboardState.IsKeyDown(Keys.NumPad5));

        return anyPressed;
    }

}
