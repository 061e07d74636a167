/*
 * Exercises the engine's sprite animation, tile grid, debug lines, textured quad, looping cues and
 * angle maths directly, without stepping any gameplay. Each test builds its piece on the shared
 * fixture's graphics device and content. Where no public member shows the result, the test reads a
 * private field by reflection. Draw calls are checked only for not throwing.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using LibSecond;
using Xunit;

/// <summary>
/// The drawing, animation, sound and maths pieces the game's objects rest on, on the game's own
/// graphics device and content.
/// </summary>
[Collection("Game")]
public class EngineTests
{
    readonly GameFixture fixture;

    public EngineTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>
    /// GetField returns null for a name the type lacks, so a renamed field fails here with a
    /// NullReferenceException instead of a clear message.
    /// </summary>
    static object Field(object owner, string name)
    {
        return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    SpriteSheet NewSheet()
    {
        // A fresh, blank 64 by 64 texture on the fixture's device is enough for the cell maths and
        // the draw calls.
        return new SpriteSheet(new Texture2D(fixture.Game.GraphicsDevice, 64, 64));
    }

    [Fact]
    public void AnimationFramesWrapRowsAndOffsetsAndReportOnlyCrossingsThatHappen()
    {
        // 20 px cells 1 px apart on a 2 by 2 grid: the fifth frame wraps to the top row.
        var wrapped = new SpriteAnimShared(0, true, NewSheet(), 20, 20, 1, 2, 2, new Point(0, 1), 3, 0.1f);
        // Cells step 20 + 1 = 21 px and start at column 0, row 1, so frames 0 and 1 sit at Y 21
        // and frame 2 wraps back to row 0.
        Assert.Equal(new[] { 21, 21, 0 }, Enumerable.Range(0, 3).Select(f => wrapped.SrcRect(f).Y));

        var anim = new SpriteAnim(null, 0, true, NewSheet(), 8, 8, 0, 1, 8, Point.Zero, 8, 0.1f);
        anim.PlayAnim(-1);
        anim.Update(0.01f);
        Assert.False(anim.JustPastFrame(2), "reverse play on frame 7 has not passed frame 2");
        // Together with the first step, 0.01 + 0.1 s crosses one 0.1 s frame boundary, so reverse
        // play moves from frame 7 to frame 6.
        anim.Update(0.1f);
        Assert.Equal(6, anim.CurrentFrame);
        Assert.True(anim.JustPastFrame(6));

        // Frame 6 drawn two behind the first frame.
        anim.PlayAnim(1);
        var batch = new SpriteBatch(fixture.Game.GraphicsDevice);
        batch.Begin();
        anim.DrawOfs(batch, Vector2.Zero, 0, Vector2.Zero, Vector2.One, Color.White, -2);
        batch.End();
    }

    [Fact]
    public void TilePulseReachesTheLastColumnAndRow()
    {
        var grid = new TileGrid(8, 8, 2, 2, Vector2.Zero, NewSheet(), fixture.Game.graphics);
        // An empty grid drawn once has its visible range set.
        var batch = new SpriteBatch(fixture.Game.GraphicsDevice);
        batch.Begin();
        grid.Draw(batch, Color.White);
        batch.End();
        for (int x = 0; x < 2; x++)
        {
            for (int y = 0; y < 2; y++)
            {
                grid.SetTile(x, y, 1);
            }
        }
        grid.ModScale(0, 0);
        float[][] scales = (float[][])Field(grid, "randScale");
        // Cell [1][1] is the last column and row of the 2 by 2 grid, so the expected value there
        // shows that the pulse covered the whole grid.
        Assert.Equal(0.5f, scales[1][1]);
    }

    [Fact]
    public void DebugArcsEndOnTheirEndAngleAndWorldRectsFollowTheCamera()
    {
        var draw = new DebugDraw();
        draw.InitPoints(fixture.Game.graphics, fixture.Game.Content);
        draw.DrawArc(Vector2.Zero, 0, Math.PI / 2, 10, Vector3.One);
        var points = (VertexPositionColorTexture[])Field(draw, "points");
        int count = (int)Field(draw, "currentPoints");
        // The closing radial line runs from the centre to the end of the arc.
        Assert.Equal(0, points[count - 1].Position.X, 3);
        Assert.Equal(10, points[count - 1].Position.Y, 3);

        draw.ResetDraw();
        draw.DrawRect(Vector2.Zero, Vector2.One, Vector3.One);
        Assert.All(((int[])Field(draw, "screenSpace")).Take(8), space => Assert.Equal(3, space));
    }

    [Fact]
    public void TexturedQuadDraws()
    {
        var quad = new BEffect();
        quad.InitGraphics(fixture.Game.graphics, fixture.Game.Content, "white_rect1", Matrix.Identity, Matrix.Identity, Matrix.Identity);
        quad.Draw(fixture.Game.graphics, Vector2.Zero, 1);
    }

    [Fact]
    public void LoopingCuesStopEveryCueTheyStarted()
    {
        var loops = new LoopingCues(2, "Porkerpillar_track_menu");
        loops.NewSound(Baby.babyList[0]);
        loops.NewSound(Baby.babyList[0]);
        Cue[] cues = (Cue[])Field(loops, "cues");
        // Two starts followed by two stops: each cue that was started must report that it is no
        // longer playing.
        Assert.All(cues, cue => Assert.True(cue.IsPlaying));
        loops.DeleteSound();
        loops.DeleteSound();
        Assert.All(cues, cue => Assert.False(cue.IsPlaying));
    }

    [Fact]
    public void AngleBetweenDirectionsAcrossTheNegativeXAxisIsSmall()
    {
        // The two directions lie 0.2 rad apart on either side of the negative x axis; about 6.08
        // rad (2π − 0.2) would be the long way round.
        Assert.Equal(0.2f, MathHelp.VectorAngDiff(MathHelp.AngToVector(MathHelper.Pi - 0.1f), MathHelp.AngToVector(MathHelper.Pi + 0.1f)), 3);
    }
}
