/*
 * Axis-aligned rectangle kept as two corners, rebuilt from a centre point and half extents and
 * tested for overlap against another rectangle. The float properties expose each corner component
 * on its own so a serializer can read and write them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class BoundingRect
{
    //Top left corner, bottom right corner
    public Vector2 min;
    public Vector2 max;
    
    // For serialization
    public float MINX_SERIAL
    {
        get { return min.X; }
        set { min.X = value; }
    }
    public float MINY_SERIAL
    {
        get { return min.Y; }
        set { min.Y = value; }
    }
    public float MAXX_SERIAL
    {
        get { return max.X; }
        set { max.X = value; }
    }
    public float MAXY_SERIAL
    {
        get { return max.Y; }
        set { max.Y = value; }
    }
    
    public BoundingRect()
    {
    }
    
    /// <summary>
    /// Builds the rectangle around pos; for pos (100,50), widthHalf 10 and heightHalf 5, min
    /// becomes (90,45) and max (110,55).
    /// </summary>
    public void FindBoundingRect(Vector2 pos, int widthHalf, int heightHalf)
    {
        // Temp code to test NaN weirdness
        if (float.IsNaN(pos.X) || float.IsNaN(pos.Y))
        {
            pos += Vector2.Zero;
        }
        
        min = new Vector2(pos.X - widthHalf, pos.Y - heightHalf);
        max = new Vector2(pos.X + widthHalf, pos.Y + heightHalf); 
    }
    
    /// <summary>
    /// Same as the other overload, but the centre is first shifted by origin.
    /// </summary>
    public void FindBoundingRect(Vector2 pos, Vector2 origin, int widthHalf, int heightHalf)
    {
        // Temp code to test NaN weirdness
        if (float.IsNaN(pos.X) || float.IsNaN(pos.Y))
        {
            pos += Vector2.Zero;
        }
        min = new Vector2(pos.X + origin.X - widthHalf, pos.Y + origin.Y - heightHalf);
        max = new Vector2(pos.X + origin.X + widthHalf, pos.Y + origin.Y + heightHalf); 
    }
    
    /// <summary>
    /// The tests use strict comparisons, so rectangles that only touch along an edge still count as
    /// a hit.
    /// </summary>
    public bool CheckHitRect(BoundingRect otherRect)
    {
        if (max.Y < otherRect.min.Y ||
            max.X < otherRect.min.X ||
            otherRect.max.Y < min.Y ||
            otherRect.max.X < min.X)
            return false;
        return true;
    }
}
