/*
 * Maps an animation's frames to source rectangles on a shared SpriteSheet. The constructor checks
 * that the frame grid fits the texture, then registers one rectangle per frame in the sheet under
 * keys taken from a static counter, remembering the first key. SrcRect and the Draw methods add
 * that first key to a frame number to find its rectangle, and draw it from the sheet's texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

//stores info for a sprite animation
//shields the SourceSprite from the game
//stores positioning for a sprite on a spritesheet using the Srccandidates
public class SpriteAnimShared
{
    SpriteSheet sheet;    
    int numFrames;
    int dictStartIndex = 0;
    bool looping = false;
    int animIndex = 0;

    /// <summary>
    /// Shared by every instance and every sheet, so each new anim's frames get keys after all
    /// earlier ones, and the keys on one sheet need not start at 0.
    /// </summary>
    static int currentDictIndex = 0;

    public static Effect refractionEffect;
    public static Texture2D waterfallTexture;

    public SpriteSheet SpriteSheetAccess
    {
        get
        {
            return sheet;
        }
    }

    /// <summary>
    /// currentFrame counts from 0 within this anim and is not range checked here.
    /// </summary>
    public Rectangle SrcRect(int currentFrame)
    {
        return sheet[currentFrame + dictStartIndex];
    }

    public int NumFrames
    {
        get
        {
            return numFrames;
        }
    }

    public bool Looping
    {
        get
        {
            return looping;
        }
    }

    public int AnimIndex
    {
        get
        {
            return animIndex;
        }
        set
        {
            animIndex = value;
        }
    }

    public SpriteAnimShared(int newAnimIndex, bool newLooping, SpriteSheet spriteSheet, int frameWidth, int frameHeight, int padding,
        int rowEnd, int columnEnd, Point startFrame, int frames, float newTimePerFrame)
    {
        looping = newLooping;
        animIndex = newAnimIndex;

        if (spriteSheet == null)
        {
            throw new System.ArgumentNullException("spriteSheet");
        }
        //find out if layout is too large
        int fullLayoutHeight = (frameHeight + padding) * rowEnd - padding;
        int fullLayoutWidth = (frameWidth + padding) * columnEnd - padding;

        // Throws when the grid is wider or taller than the texture; the frame count is not checked
        // against the grid.
        if (fullLayoutWidth > spriteSheet.Texture.Width
            || fullLayoutHeight > spriteSheet.Texture.Height)
        {
            throw new System.ArgumentException("The layout specified is too large for the SpriteSheet.");
        }

        sheet = spriteSheet;

        numFrames = frames;

        int i = 0;
        // startFrame is (column, row), turned into a row-major index: (1, 1) in a 4-column grid is
        // 5.
        int startFrameNum = startFrame.Y * columnEnd + startFrame.X;
        int fullLoopFrames = startFrameNum + numFrames;

        dictStartIndex = currentDictIndex;

        // Worked frame: with 4 columns, 59-pixel cells and padding 1, frame 5 sits at column 1,
        // row 1, so x = 60 and y = 60, and 60 % 120 stays 60.
        for (i = startFrameNum; i < numFrames + startFrameNum; i++)
        {
            int xIndex = i % columnEnd;            
            int yIndex = i / columnEnd;
            int x = xIndex * (frameWidth + padding);
            int y = yIndex * (frameHeight + padding);
            // Wraps rows that run past the last grid row back to the top, so a run that starts
            // late on the sheet stays on the texture. Each row takes its padding, the last one too.
            y = y % (fullLayoutHeight + padding);
            // Keys run upward from dictStartIndex with no gaps, which matches the offset SrcRect
            // and Draw add.
            sheet.AddSourceSprite(currentDictIndex, new Rectangle(x, y, frameWidth, frameHeight));            
            currentDictIndex++;
        }
    }
    
    private static Vector2 MoveInCircle(FrameTime frameTime, float speed)
    {
        // Returns the point on the unit circle at angle totalSeconds × speed.
        double time = frameTime.totalSeconds * speed;

        float x = (float)System.Math.Cos(time);
        float y = (float)System.Math.Sin(time);

        return new Vector2(x,y);
    }            
    
    public void Draw(SpriteBatch batch, int currentFrame, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, SpriteEffects facingDirX)
    {
        batch.Draw(sheet.Texture, pos, sheet[currentFrame + dictStartIndex],
            color, rotation, origin, scale, facingDirX, 0);        
    }

    public void Draw(SpriteBatch batch, int currentFrame, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, BlendState blendMode, SpriteEffects facingDirX)
    {
        batch.Draw(sheet.Texture, pos, sheet[currentFrame + dictStartIndex],
            color, rotation, origin, scale, facingDirX, 0);       
    }
    
    /// <summary>
    /// Stretches the frame into destRect instead of applying a scale.
    /// </summary>
    public void Draw(SpriteBatch batch, int currentFrame, Rectangle destRect, float rotation, Vector2 origin, Color color, BlendState blendMode, SpriteEffects facingDirX)
    {
        batch.Draw(sheet.Texture, destRect, sheet[currentFrame + dictStartIndex],
            color, rotation, origin, facingDirX, 0);       
    }

    public void DrawNoBeginEnd(SpriteBatch batch, int currentFrame, Vector2 pos, float rotation, Vector2 origin, Vector2 scale, Color color, BlendState blendMode, SpriteEffects effects)
    {
        batch.Draw(sheet.Texture, pos, sheet[currentFrame + dictStartIndex],
            color, rotation, origin, scale, effects, 0);
    }
}
