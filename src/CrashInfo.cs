/*
 * Provides a fallback game that shows an exception's message, inner exception and stack trace in
 * white text on a black screen. The constructor keeps the exception and the CrashInfo, drops stale
 * graphics contexts, and only then creates its own graphics device manager. LoadContent loads a
 * font, Draw lays out the lines, and Back or Escape exits.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System.IO;

public class CrashInfo
{
}

public class CrashDebugGame : Game
{
    SpriteBatch spriteBatch;
    SpriteFont font;
    
    public static string errorFilePathName = "Porkerpillar_game_errors.doc";
    
    readonly System.Exception exception;
    CrashInfo crashInfo;

    public CrashDebugGame(System.Exception exception, CrashInfo newCrashInfo)
    {
        this.exception = exception;
        // Runs before the GraphicsDeviceManager is created, so old handles are gone before this
        // game's device appears.
        DropClosedGameContexts();
        new GraphicsDeviceManager(this);
        Content.RootDirectory = "Content";
        this.crashInfo = newCrashInfo;
    }

    /// <summary>
    /// MonoGame's DesktopGL defers deleting a disposed game's GL context to the next game's first
    /// Present, when the old window and its display are gone, and that deletion crashes the
    /// process. Dropping the stale handles lets a new game run after the first one in the same
    /// process; the old contexts go with the process.
    /// </summary>
    public static void DropClosedGameContexts()
    {
        // Reads a private static field through reflection. If no such field exists, nothing is
        // cleared.
        System.Reflection.FieldInfo pending = typeof(GraphicsDevice).GetField("_disposeContexts",
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        if (pending != null)
        {
            // The list object itself is locked while it is being cleared.
            lock (pending.GetValue(null))
            {
                ((System.Collections.IList)pending.GetValue(null)).Clear();
            }
        }
    }

    protected override void LoadContent()
    {
        font = Content.Load<SpriteFont>("fonts\\arial");
        spriteBatch = new SpriteBatch(GraphicsDevice);
    }

    protected override void Update(GameTime gameTime)
    {
        if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
            || Keyboard.GetState().IsKeyDown(Keys.Escape))
        {
            this.Exit();
        }
        base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
        Single x = 5;
        Single y = 0;
        GraphicsDevice.Clear(Color.Black);
        spriteBatch.Begin();
        spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(x, y), Color.White);
        y += 20;
        // GetFullPath resolves the file name against the current working directory.
        string p = Path.GetFullPath(errorFilePathName);
        spriteBatch.DrawString(font, "Press Back or Escape to save file: " + p, new Vector2(x, y), Color.White);
        y += 20;
        spriteBatch.DrawString(font, "********-->Press Back button or Escape to exit", new Vector2(x, y), Color.White);
        y += 20;
        // Each line sits 20 pixels below the one before it. The stack trace is drawn at 0.8 scale
        // so more of it fits.
        spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message, exception), new Vector2(x, y), Color.White);
        y += 20;
        spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.InnerException, exception), new Vector2(x, y), Color.White);
        y += 20;
        spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(x, y), Color.White, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0f);
        spriteBatch.End();
        base.Draw(gameTime);
    }
}
