/*
 * Wraps a SpriteFont to measure text and to draw it plain, with a drop shadow, or with a two-layer
 * rim, all through one static SpriteBatch shared by every instance. InitSpriteBatchExtension must
 * run once before any draw call, because each draw begins and ends that batch itself. Shorter
 * overloads fill in rotation 0, scale 1 and an origin at the centre of the measured text, then
 * forward to the fullest overload, so pos is the text's centre unless an origin is passed. Shadow
 * and rim colours default to the text colour with each channel divided by four.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class BitmapFont
{
    /// <summary>
    /// Added to pos for the shadow pass, so by default the shadow sits 3 pixels right of and 3
    /// below the text.
    /// </summary>
    public static Vector2 defaultShadowOffset = new Vector2(3, 3);
    /// <summary>
    /// The back-colour rim copy is shifted by rimOffset (4 left by default) and the white copy by
    /// rimOffset plus this, so 5 left by default, leaving a white edge outside the dark one.
    /// </summary>
    public static Vector2 whiteRimOffset = new Vector2(-1, 0);
    public static Vector2 defaultRimOffset = new Vector2(-4, 0);
    public static Color defaultRimColor = Color.White;

    /// <summary>
    /// Cached height of the last non-empty string measured; stays 1 until MeasureString has seen
    /// text.
    /// </summary>
    private float lineHeight = 1.0f;
    public float LineHeight
    {
        get
        {
            return lineHeight;
        }
    }

    private SpriteFont font = null;

    /// <summary>
    /// Returns only the width, and as a side effect stores the measured height in lineHeight; empty
    /// strings are skipped so they cannot overwrite the cached height.
    /// </summary>
    public float MeasureString(string checkText)
    {
        Vector2 result = font.MeasureString(checkText);
        if (checkText != "")
        {
            lineHeight = result.Y;
        }
        return result.X;
    }

    /// <summary>
    /// Returns width and height together without touching lineHeight.
    /// </summary>
    public Vector2 MeasureStringSizes(string checkText)
    {
        return font.MeasureString(checkText);
    }

    public BitmapFont(SpriteFont newFont)
    {
        font = newFont;
    }

    private SpriteFont Font
    {
        get
        {
            return font;
        }
    }

    /// <summary>
    /// Created lazily once and shared by all fonts; later calls to InitSpriteBatchExtension are
    /// ignored, even with a different device.
    /// </summary>
    private static SpriteBatch fontSpriteBatch = null;
    public static void InitSpriteBatchExtension(GraphicsDevice graphics)
    {
        if (fontSpriteBatch == null)
        {
            fontSpriteBatch = new SpriteBatch(graphics);
        }
    }

    public void DrawString(string text, Vector2 pos, Color color, float angle, float scale)
    {
        // Half the measured size puts the origin at the text centre, e.g. text measuring 100 by 20
        // gets origin (50, 10).
        DrawString(text, pos, color, angle, scale, 0.5f * font.MeasureString(text));
    }

    public void DrawString(string text, Vector2 pos, Color color, float angle, float scale, Vector2 origin)
    {
        // Each call opens and closes its own batch, so it must not be called while fontSpriteBatch
        // is already between Begin and End.
        fontSpriteBatch.Begin();
        fontSpriteBatch.DrawString(font, text, pos, color, angle, origin, scale, SpriteEffects.None, 0.5f);
        fontSpriteBatch.End();
    }
    public void DrawString(string text, Vector2 pos, Color color)
    {
        DrawString(text, pos, color, 0.0f, 1.0f);
    }

    public void DrawStringShadowed(string text, Vector2 pos, Color color, Color backColor, float angle, float scale, Vector2 origin, Vector2 shadowOffset)
    {
        fontSpriteBatch.Begin();
        // The shadow is drawn first so that the text, drawn next in the same deferred batch, lands
        // on top of it.
        fontSpriteBatch.DrawString(font, text, pos + shadowOffset, backColor, angle, origin, scale, SpriteEffects.None, 0.5f);
        fontSpriteBatch.DrawString(font, text, pos, color, angle, origin, scale, SpriteEffects.None, 0.5f);
        fontSpriteBatch.End();
    }

    public void DrawStringShadowed(string text, Vector2 pos, Color color, float angle, float scale, Vector2 origin)
    {
        Color backColor;
        // Each channel is quartered, e.g. (200, 100, 40) becomes (50, 25, 10); translucent colours
        // keep their alpha, while opaque ones use the three-argument constructor, which gives full
        // alpha.
        if (color.A != 255)
        {
            backColor = new Color((byte)(color.R / 4), (byte)(color.G / 4), (byte)(color.B / 4), color.A);
        }
        else
        {
            backColor = new Color((byte)(color.R / 4), (byte)(color.G / 4), (byte)(color.B / 4));
        }
        DrawStringShadowed(text, pos, color, backColor, angle, scale, origin, defaultShadowOffset);
    }

    public void DrawStringShadowed(string text, Vector2 pos, Color color, float angle, float scale)
    {
        DrawStringShadowed(text, pos, color, angle, scale, 0.5f * font.MeasureString(text));
    }

    public void DrawStringShadowed(string text, Vector2 pos, Color color)
    {
        DrawStringShadowed(text, pos, color, 0.0f, 1.0f);
    }

    public void DrawStringRimmed(string text, Vector2 pos, Color color, Color backColor, float angle, float scale, Vector2 origin, Vector2 rimOffset)
    {
        fontSpriteBatch.Begin();
        // The rim takes defaultRimColor's RGB but the text's alpha, so fading text fades its rim
        // too.
        Color whiteRim = defaultRimColor;
        Color whiteRimMod;
        if (color.A != 255)
        {
            whiteRimMod = new Color((int)whiteRim.R, (int)whiteRim.G, (int)whiteRim.B, (int)color.A);
        }
        else
        {
            whiteRimMod = new Color((int)whiteRim.R, (int)whiteRim.G, (int)whiteRim.B);
        }
        // Drawn back to front in call order: white rim, then dark rim, then the text.
        fontSpriteBatch.DrawString(font, text, pos + whiteRimOffset + rimOffset, whiteRimMod, angle, origin, scale, SpriteEffects.None, 0.5f);
        fontSpriteBatch.DrawString(font, text, pos + rimOffset, backColor, angle, origin, scale, SpriteEffects.None, 0.5f);
        fontSpriteBatch.DrawString(font, text, pos, color, angle, origin, scale, SpriteEffects.None, 0.5f);
        fontSpriteBatch.End();
    }

    public void DrawStringRimmed(string text, Vector2 pos, Color color, float angle, float scale, Vector2 origin)
    {
        Color backColor;
        if (color.A != 255)
        {
            backColor = new Color((byte)(color.R / 4), (byte)(color.G / 4), (byte)(color.B / 4), color.A);
        }
        else
        {
            backColor = new Color((byte)(color.R / 4), (byte)(color.G / 4), (byte)(color.B / 4));
        }
        DrawStringRimmed(text, pos, color, backColor, angle, scale, origin, defaultRimOffset);
    }

    public void DrawStringRimmed(string text, Vector2 pos, Color color, float angle, float scale)
    {
        DrawStringRimmed(text, pos, color, angle, scale, 0.5f * font.MeasureString(text));
    }

    public void DrawStringRimmed(string text, Vector2 pos, Color color)
    {
        DrawStringRimmed(text, pos, color, 0.0f, 1.0f);
    }
}
