/*
 * Collects 2D line segments during a frame and then draws them as stretched, rotated sprites
 * through a SpriteBatch. InitPoints must run first, because it loads the shared texture and
 * allocates the fixed-size point arrays. Each shape helper (line, diamond point, circle,
 * rectangle, arc, grid) breaks its shape into segments and appends them through DrawLineInternal.
 * Each point carries a flag that decides whether the camera offset and zoom apply to it.
 * DrawLineList transforms the queued points in place and draws them, and ResetDraw empties the
 * queue for the next frame.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

public class DebugDraw
{
    /// <summary>
    /// Static, so every DebugDraw instance draws with whichever texture the most recent InitPoints
    /// call loaded.
    /// </summary>
    static Texture2D lineTexture;

    /// <summary>
    /// Parallel arrays indexed by point slot; segment k occupies slots 2k (start) and 2k+1 (end).
    /// </summary>
    VertexPositionColorTexture[] points;
    /// <summary>
    /// Filled for both slots of a segment, but DrawLineList only reads the colour at the start
    /// slot.
    /// </summary>
    Vector3[] colors;
    /// <summary>
    /// Bit flags per point: bit 1 adds the camera offset and bit 2 scales by zoom; helpers pass 3
    /// for world-space shapes and 0 for untouched screen pixels.
    /// </summary>
    int[] screenSpace;
    /// <summary>
    /// Capacity of 7000 points, which is 3500 segments; the arrays are sized from this once in
    /// InitPoints.
    /// </summary>
    int maxPoints = 7000;
    /// <summary>
    /// Stays even, because DrawLineInternal always writes slots in pairs.
    /// </summary>
    int currentPoints = 0;

    /// <summary>
    /// Grid recursion stops subdividing once a step is no longer larger than this; the field is
    /// public static, so changing it affects all instances.
    /// </summary>
    public static float gridMinSize = 50.0f;
    public static Vector3 gridColor = new Vector3(0.15f, 0.15f, 0.15f);
    public static Vector3 gridMainColor = new Vector3(0.3f, 0.3f, 0.3f);
    public static Vector3 originColor = new Vector3(0.4f, 0.4f, 0.4f);

    public void InitPoints(GraphicsDeviceManager graphics, Microsoft.Xna.Framework.Content.ContentManager content)
    {
        lineTexture = content.Load<Texture2D>("white_rect1");

        points = new VertexPositionColorTexture[maxPoints];
        colors = new Vector3[maxPoints];
        screenSpace = new int[maxPoints];

        for (int i = 0; i < maxPoints; i++)
        {
            // Placeholder values; DrawLineInternal overwrites a slot before DrawLineList can read
            // it, since only the first currentPoints slots are drawn.
            points[i] = new VertexPositionColorTexture(new Vector3(1.0f * i, 0.0f, 0.0f), Color.White, new Vector2());
            colors[i] = new Vector3(1.0f, 1.0f, 1.0f);
            screenSpace[i] = 0;
        }
    }

    public void InitLineList(GraphicsDeviceManager graphics)
    {
        short[] lineListIndices  = new short[maxPoints * 2];
        for (int i = 0; i < maxPoints - 1; i++)
        {
            lineListIndices[i] = (short)i;
        }
    }

    /// <summary>
    /// Only the count is cleared and the arrays are reused, so a new frame's shapes overwrite the
    /// old slots.
    /// </summary>
    public void ResetDraw()
    {
        currentPoints = 0;
    }

   

    public void DrawLineList(GraphicsDeviceManager graphics, Vector2 camPos, float camZoom, SpriteBatch spriteBatch)
    {
        float length = 0.0f;
        float angle = 0.0f;
        Vector3 vecToTarget = Vector3.Zero;

        float renderScale = 1.0f;

        // Needs at least one full start/end pair before anything is drawn.
        if (currentPoints > 1)
        {
            // Positions are rewritten in place, offset first and then zoom: with flag 3, point
            // (10,5), camPos (100,0) and zoom 2 become (220,10). Calling this again before
            // ResetDraw applies the transform a second time.
            for (int i = 0; i < currentPoints; i++)
            {
                if ((screenSpace[i] & 1) > 0)
                {
                    points[i].Position.X += camPos.X;
                    points[i].Position.Y += camPos.Y;
                }
                if ((screenSpace[i] & 2) > 0)
                {
                    points[i].Position.X *= camZoom * renderScale;
                    points[i].Position.Y *= camZoom * renderScale;
                }
            }

            // Exact because currentPoints is always even.
            int numLineSegs = (int)(0.5f * currentPoints);
            int start = 0;
            spriteBatch.Begin();
            for (int i = 0; i < numLineSegs; i++)
            {
                // Z is dropped, so the angle comes from the 2D direction only.
                vecToTarget = new Vector3(points[start+1].Position.X - points[start].Position.X,
                                                    points[start+1].Position.Y - points[start].Position.Y, 0);

                vecToTarget.Normalize();
                length = Vector3.Distance(points[start].Position, points[start+1].Position);
                angle = (float)Math.Atan2((double)vecToTarget.Y, (double)vecToTarget.X);

                // The texture is anchored at the start point with a zero origin, rotated about
                // that point, and stretched on X by the segment length while Y keeps scale 1. Its
                // drawn thickness therefore follows the texture's own height, and its colour comes
                // from the start slot.
                spriteBatch.Draw(lineTexture, new Vector2(points[start].Position.X, points[start].Position.Y), null, new Color(colors[start]), angle, Vector2.Zero, new Vector2(length, 1), SpriteEffects.None, 0);
                
                start += 2;
            }
            spriteBatch.End();
        }
    }

    public void DrawLineInternal(Vector2 start, Vector2 end, Vector3 drawColor, int screen)
    {
        // Requires two free slots. Because the count is even, 6998 is the last accepted value, and
        // once 7000 is reached further lines are silently dropped until ResetDraw.
        if (currentPoints <= (maxPoints - 2))
        {
            points[currentPoints].Position.X = start.X;
            points[currentPoints].Position.Y = start.Y;
            points[currentPoints].Position.Z = 0;
            colors[currentPoints] = drawColor;
            screenSpace[currentPoints] = screen;
            currentPoints++;
            points[currentPoints].Position.X = end.X;
            points[currentPoints].Position.Y = end.Y;
            points[currentPoints].Position.Z = 0;
            colors[currentPoints] = drawColor;
            screenSpace[currentPoints] = screen;
            currentPoints++;
        }
    }

    public void DrawAngle(Vector2 start, float ang, float scale, Vector3 drawColor)
    {
        // The end point is start plus MathHelp.AngToVector(ang) scaled by scale*100; for example,
        // scale 0.5 multiplies that vector by 50.
        Vector2 newEnd = (scale * 100) * MathHelp.AngToVector(ang) + start;
        DrawLineInternal(start, newEnd, drawColor, 3);
    }

    public void DrawLine(Vector2 start, Vector2 end, Vector3 drawColor)
    {
        DrawLineInternal(start, end, drawColor, 3);
    }

    public void DrawScreenLine(Vector2 start, Vector2 end, Vector3 drawColor)
    {
        DrawLineInternal(start, end, drawColor, 0);
    }

    public void DrawPointInternal(Vector2 start, float radius, Vector3 drawColor, int screen)
    {
        // Builds a diamond whose corners lie radius units along each axis; this costs four
        // segments (eight slots).
        Vector2 up = new Vector2(start.X, start.Y + radius);
        Vector2 right = new Vector2(start.X + radius, start.Y);
        Vector2 down = new Vector2(start.X, start.Y - radius);
        Vector2 left = new Vector2(start.X - radius, start.Y);

        DrawLineInternal(up, right, drawColor, screen);
        DrawLineInternal(right, down, drawColor, screen);
        DrawLineInternal(down, left, drawColor, screen);
        DrawLineInternal(left, up, drawColor, screen);
    }

    public void DrawPoint(Vector2 start, float radius, Vector3 drawColor)
    {
        DrawPointInternal(start, radius, drawColor, 3);
    }

    public void DrawNormal(Vector2 start, Vector2 normal, float len, Vector3 drawColor)
    {
        // For example, start (5,5), normal (0,1) and len 20 give an end at (5,25), marked with a
        // diamond of radius 3 in world space.
        Vector2 drawEnd = normal * len;
        drawEnd += start;

        DrawLine(start, drawEnd, drawColor);
        DrawPoint(drawEnd, 3.0f, drawColor);
    }

    public void DrawScreenPoint(Vector2 start, float radius, Vector3 drawColor)
    {
        DrawPointInternal(start, radius, drawColor, 0);
    }

    public void DrawCircleInternal(Vector2 start, float radius, Vector3 drawColor, int screen)
    {
        // The angle is measured from +Y, with sin giving X. The loop draws 15 chords and the
        // closing call adds the 16th, for 32 slots per circle.
        int numSegments = 16;
        float angleStep = (float)(2 * Math.PI / (numSegments));
        Vector2 initPoint = start + new Vector2(radius * (float)Math.Sin(0), radius * (float)Math.Cos(0));
        Vector2 prevPoint = initPoint;
        for (int i = 1; i < numSegments; i++)
        {
            Vector2 curPoint = start + new Vector2(radius * (float)Math.Sin(angleStep * i), radius * (float)Math.Cos(angleStep * i));
            DrawLineInternal(prevPoint, curPoint, drawColor, screen);
            prevPoint = curPoint;
        }
        DrawLineInternal(prevPoint, initPoint, drawColor, screen);
    }

    public void DrawCircle(Vector2 start, float radius, Vector3 drawColor)
    {
        DrawCircleInternal(start, radius, drawColor, 3);
    }

    public void DrawScreenCircle(Vector2 start, float radius, Vector3 drawColor)
    {
        DrawCircleInternal(start, radius, drawColor, 0);
    }

    public void DrawRectInternal(Vector2 start, float xHalfSize, float yHalfSize, float angle, Vector3 drawColor, int screen)
    {
        // Each half-angle locates a corner relative to start, measured from +Y. With xHalfSize 20,
        // yHalfSize 10 and angle 0, xRot is about 1.107, yRot about 0.464 and radius about 22.36,
        // which gives corners (20,10), (20,-10), (-20,-10) and (-20,10). The steps 2*yRot + 2*xRot
        // sum to pi, so each pair of steps jumps to the opposite corner. A nonzero angle shifts
        // all four corners by the same amount around start.
        float yRot = (float)Math.Atan2((double)yHalfSize, (double)xHalfSize);
        float xRot = (float)Math.Atan2((double)xHalfSize, (double)yHalfSize);

        float rotAngle = xRot - angle;
        float radius = (float)Math.Sqrt(xHalfSize * xHalfSize + yHalfSize * yHalfSize);

        Vector2 TL = new Vector2(start.X + radius * (float)Math.Sin(rotAngle), start.Y + radius * (float)Math.Cos(rotAngle));
        rotAngle += 2.0f * yRot;
        Vector2 TR = new Vector2(start.X + radius * (float)Math.Sin(rotAngle), start.Y + radius * (float)Math.Cos(rotAngle));
        rotAngle += 2.0f * xRot;
        Vector2 BR = new Vector2(start.X + radius * (float)Math.Sin(rotAngle), start.Y + radius * (float)Math.Cos(rotAngle));
        rotAngle += 2.0f * yRot;
        Vector2 BL = new Vector2(start.X + radius * (float)Math.Sin(rotAngle), start.Y + radius * (float)Math.Cos(rotAngle));

        DrawLineInternal(TL, TR, drawColor, screen);
        DrawLineInternal(TR, BR, drawColor, screen);
        DrawLineInternal(BR, BL, drawColor, screen);
        DrawLineInternal(BL, TL, drawColor, screen);
    }

    /// <summary>
    /// Axis-aligned outline from two opposite corners; it works for either corner order.
    /// </summary>
    public void DrawRectInternal(Vector2 start, Vector2 endPos, Vector3 drawColor, int screen)
    {
        Vector2 TL = new Vector2(start.X, start.Y);
        Vector2 TR = new Vector2(endPos.X, start.Y);
        Vector2 BR = new Vector2(endPos.X, endPos.Y);
        Vector2 BL = new Vector2(start.X, endPos.Y);

        DrawLineInternal(TL, TR, drawColor, screen);
        DrawLineInternal(TR, BR, drawColor, screen);
        DrawLineInternal(BR, BL, drawColor, screen);
        DrawLineInternal(BL, TL, drawColor, screen);
    }

    public void DrawQuadOutline(Vector2[] pointList, Vector3 drawColor)
    {
        DrawQuadOutlineInternal(pointList, drawColor, 3);
    }

    public void DrawScreenQuadOutline(Vector2[] pointList, Vector3 drawColor)
    {
        DrawQuadOutlineInternal(pointList, drawColor, 0);
    }

    void DrawQuadOutlineInternal(Vector2[] pointList, Vector3 drawColor, int screen)
    {
        // Draws a fixed, unrotated 20 by 20 square centred on pointList[0], so the array must hold
        // at least one element.
        DrawRectInternal(pointList[0], 10.0f, 10.0f, 0.0f, drawColor, screen);
    }

    public void DrawRect(Vector2 start, float xHalfSize, float yHalfSize, float angle, Vector3 drawColor)
    {
        DrawRectInternal(start, xHalfSize, yHalfSize, angle, drawColor, 3);
    }

    public void DrawRect(Vector2 start, Vector2 endPos, Vector3 drawColor)
    {
        DrawRectInternal(start, endPos, drawColor, 3);
    }

    public void DrawScreenRect(Vector2 start, float xHalfSize, float yHalfSize, float angle, Vector3 drawColor)
    {
        DrawRectInternal(start, xHalfSize, yHalfSize, angle, drawColor, 0);
    }

    public void DrawScreenRect(Vector2 start, Vector2 endPos, Vector3 drawColor)
    {
        DrawRectInternal(start, endPos, drawColor, 0);
    }

    /// <summary>
    /// Draws a line at startH, then recurses at half the step on both sides. For a 600-pixel-high
    /// viewport (heightAmount 1200) and gridMinSize 50, steps of 1200, 600, 300, 150 and 75 draw 31
    /// lines, 75 apart, from -1125 to 1125.
    /// </summary>
    void RecursiveDrawGridHoriz(float gwidth, float startH, float heightAmount, Vector2 ofs)
    {
        if (heightAmount > gridMinSize)
        {
            DrawLine(new Vector2(-gwidth, startH) + ofs, new Vector2(gwidth, startH) + ofs, gridColor);
            RecursiveDrawGridHoriz(gwidth, startH + heightAmount / 2, heightAmount / 2, ofs);
            RecursiveDrawGridHoriz(gwidth, startH - heightAmount / 2, heightAmount / 2, ofs);
        }
    }

    /// <summary>
    /// Same halving scheme on X; for an 800-pixel-wide viewport (1600), steps down to 100 give 31
    /// lines spaced 100 apart.
    /// </summary>
    void RecursiveDrawGridVert(float gheight, float startW, float widthAmount, Vector2 ofs)
    {
        if (widthAmount > gridMinSize)
        {
            DrawLine(new Vector2(startW, -gheight) + ofs, new Vector2(startW, gheight) + ofs, gridColor);
            RecursiveDrawGridVert(gheight, startW + widthAmount / 2, widthAmount / 2, ofs);
            RecursiveDrawGridVert(gheight, startW - widthAmount / 2, widthAmount / 2, ofs);
        }
    }

    public void DrawGrid(GraphicsDeviceManager graphics, Vector2 ofs)
    {
        // Doubling the viewport size lets the grid extend past the visible area, since it is drawn
        // in world space and moved by the camera.
        float gheight = 2 * graphics.GraphicsDevice.Viewport.Height;
        float gwidth = 2 * graphics.GraphicsDevice.Viewport.Width;
        RecursiveDrawGridHoriz(gwidth, 0.0f, gheight, ofs);
        RecursiveDrawGridVert(gheight, 0.0f, gwidth, ofs);
        // The true origin axes are drawn without ofs, then axes through ofs in gridMainColor.
        // SpriteBatch.Begin() without arguments draws in call order, so these later lines paint
        // over the grid lines that share their position.
        DrawLine(new Vector2(-gwidth, 0.0f), new Vector2(gwidth, 0.0f), originColor);
        DrawLine(new Vector2(0.0f, -gheight), new Vector2(0.0f, gheight), originColor);
        DrawLine(new Vector2(-gwidth, 0.0f) + ofs, new Vector2(gwidth, 0.0f) + ofs, gridMainColor);
        DrawLine(new Vector2(0.0f, -gheight) + ofs, new Vector2(0.0f, gheight) + ofs, gridMainColor);
    }

    public void DrawArc(Vector2 point, double startAng, double endAng, float radius, Vector3 drawColor)
    {
        startAng = MathHelp.ConvertAngle(startAng);
        endAng = MathHelp.ConvertAngle(endAng);
        // Keeps the sweep running forward: a start of 3pi/2 and an end of pi/2 become a sweep from
        // 3pi/2 to 5pi/2, which is pi.
        if (endAng < startAng) endAng += 2.0f * Math.PI;
        double angle = endAng - startAng;
        // Sweeps wider than pi get 16 chords and narrower ones get 8, for a total of numPoints + 2
        // segments including the two radius lines.
        int numPoints = angle > Math.PI ? 16 : 8;
        double curAng = startAng;
        double step = angle / numPoints;
        // Unlike the circle helper, the angle here uses cos for X and sin for Y.
        Vector2 prevPoint = new Vector2((float)(radius * Math.Cos(curAng)) + point.X, (float)(radius * Math.Sin(curAng)) + point.Y);
        curAng += step;

        DrawLine(point, prevPoint, drawColor);

        // curAng was advanced once before the loop, so the last chord ends exactly at startAng +
        // numPoints * step, which equals endAng.
        for (int i = 1; i <= numPoints; i++, curAng += step)
        {
            Vector2 curPoint = new Vector2((float)(radius * Math.Cos(curAng)) + point.X, (float)(radius * Math.Sin(curAng)) + point.Y);
            DrawLine(prevPoint, curPoint, drawColor);
            prevPoint = curPoint;
        }

        // The second radius line closes the outline into a pie slice.
        DrawLine(point, prevPoint, drawColor);
    }
}
