using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[Collection("Game")]
public class CaterpillarTests
{
    readonly GameFixture fixture;

    public CaterpillarTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    // Nothing public shows a leg's state or animation, and FloorChunk1 is internal to the game.
    static readonly FieldInfo legState = typeof(CaterFrontLeg).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly FieldInfo currentAnim = typeof(GameObj).GetField("currentAnim", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly Type floorChunk1 = typeof(PorkGame).Assembly.GetType("FloorChunk1", true);

    /// <summary>State, leg-sheet row (139 px cells, 1 px apart) and frame count of the leg's animation.</summary>
    static string Leg(CaterFrontLeg leg)
    {
        SpriteAnim anim = (SpriteAnim)currentAnim.GetValue(leg);
        return legState.GetValue(leg) + " row " + anim.SharedData.SrcRect(0).Y / 140 + " frames " + anim.NumFrames;
    }

    static int StripWidth
    {
        get { return (int)floorChunk1.GetField("cellWidthStatic").GetValue(null); }
    }

    static Dictionary<GameObj, float> LiveStrips()
    {
        return ((Array)floorChunk1.GetField("enemyList").GetValue(null)).Cast<GameObj>()
            .Where(s => !s.Deleted && !s.IsDead()).ToDictionary(s => s, s => s.Pos.X);
    }

    /// <summary>
    /// Runs frames with keys held until done, checking on every frame that the live strips cover
    /// the screen and that, while the level scrolls, each moved left or wrapped round to the right.
    /// </summary>
    bool Run(Func<bool> done, int maxFrames, params Keys[] held)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Dictionary<GameObj, float> before = LiveStrips();
            bool scrolling = LevelController.scrollSpeed > 0;
            fixture.Frame(held);
            Dictionary<GameObj, float> after = LiveStrips();
            Assert.Equal(before.Keys.OrderBy(s => s.id), after.Keys.OrderBy(s => s.id));
            foreach (GameObj strip in after.Keys)
            {
                bool movedLeft = scrolling ? after[strip] < before[strip] : after[strip] <= before[strip];
                Assert.True(movedLeft || after[strip] > before[strip] + 640, "a strip did not move left: " + before[strip] + " to " + after[strip]);
            }
            float[] xs = after.Values.OrderBy(x => x).ToArray();
            Assert.True(xs.First() - StripWidth / 2f <= 0 && xs.Last() + StripWidth / 2f >= 640, "the strips leave an edge of the screen bare");
            Assert.True(xs.Zip(xs.Skip(1), (a, b) => b - a).All(gap => gap <= StripWidth + 0.01f), "gap between strips: " + string.Join(", ", xs));
        }
        return done();
    }

    [Fact]
    public void NumberKeysLiftTheirSegmentOnWalkingLegsOverTheScrollingFloorStrips()
    {
        fixture.StartGame();
        try
        {
            // Fifteen parts, three to a group, numbered along the body.
            Assert.Equal(Enumerable.Range(0, 15), CaterMiddle.partList.Select(p => p.PartIndex).OrderBy(i => i));

            // The level lays the nearest strip side by side, one strip width apart, across the screen.
            float[] start = LiveStrips().Values.OrderBy(x => x).ToArray();
            Assert.Equal(183, StripWidth);
            Assert.All(start.Zip(start.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, StripWidth - 0.01f, StripWidth + 0.01f));
            Assert.True(start.First() - StripWidth / 2f <= 0 && start.Last() + StripWidth / 2f >= 640, string.Join(", ", start));

            // A let-go segment drops to the low walk only while the level scrolls (it idles when still).
            Assert.True(Run(() => LevelController.scrollSpeedTarget > 0 && LevelController.scrollSpeed == LevelController.scrollSpeedTarget, 900), "the level never came up to speed");

            float rest = fixture.Level.CaterpillarAccess.bodyDefaultPosY;
            Keys[] keys = { Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5 };
            for (int k = 0; k < keys.Length; k++)
            {
                CaterMiddle segment = CaterMiddle.partList[1 + k * Caterpillar.partCountInGroup];
                CaterFrontLeg front = CaterFrontLeg.partList[k];
                CaterBackLeg back = CaterBackLeg.partList[k];
                Assert.True(segment.hasLegs);

                Assert.True(Run(() => segment.Pos.Y == rest - 80 && Leg(front).StartsWith("WALKING_MID") && Leg(back).StartsWith("WALKING_MID"), 120, keys[k]),
                    keys[k] + ": segment at " + segment.Pos.Y + ", legs " + Leg(front) + " / " + Leg(back));
                // Front legs walk on rows 0 and 2 of the leg sheet, back legs on rows 1 and 3.
                Assert.Equal("WALKING_MID row 2 frames 5", Leg(front));
                Assert.Equal("WALKING_MID row 3 frames 5", Leg(back));
                // No other segment's legs grow.
                for (int other = 0; other < keys.Length; other++)
                {
                    if (other != k)
                    {
                        Assert.DoesNotContain(legState.GetValue(CaterFrontLeg.partList[other]).ToString(), new[] { "WALKING_MID", "CHANGE_SIZE_UP" });
                        Assert.DoesNotContain(legState.GetValue(CaterBackLeg.partList[other]).ToString(), new[] { "WALKING_MID", "CHANGE_SIZE_UP" });
                    }
                }

                Assert.True(Run(() => segment.Pos.Y == rest && Leg(front).StartsWith("WALKING_LOW") && Leg(back).StartsWith("WALKING_LOW"), 120),
                    keys[k] + " let go: segment at " + segment.Pos.Y + ", legs " + Leg(front) + " / " + Leg(back));
                Assert.Equal("WALKING_LOW row 0 frames 5", Leg(front));
                Assert.Equal("WALKING_LOW row 1 frames 5", Leg(back));
            }
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }
    [Fact]
    public void ASegmentLeftRaisedByTheLastGameStartsTheNextAtRest()
    {
        CaterMiddle segment = CaterMiddle.partList[1];
        fixture.StartGame();
        float rest = fixture.Level.CaterpillarAccess.bodyDefaultPosY;
        try
        {
            Assert.True(fixture.WaitFor(() => fixture.LandedBaby != null, 900), "the stork's baby never landed");
            Assert.True(fixture.WaitFor(() => segment.Pos.Y == rest - 80, 120, Keys.D1), "1 did not lift its segment");
            fixture.Level.SetGameOverExit();
        }
        finally
        {
            fixture.ReturnToTitle();
        }

        fixture.StartGame();
        try
        {
            // With no key held the woken body walks at its launch height.
            for (int i = 0; i < 900 && fixture.LandedBaby == null; i++)
            {
                fixture.Frame();
                Assert.Equal(rest, segment.Pos.Y);
            }
            Assert.True(fixture.LandedBaby != null, "the stork's baby never landed");
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void ABabySitsOnTheSlopeOfTheSegmentUnderIt()
    {
        fixture.StartGame();
        try
        {
            // A segment rising 20 to the right, with the baby sunk into it halfway along.
            Vector2[] points = Caterpillar.verletPoints;
            Vector2[] saved = (Vector2[])points.Clone();
            int k = points.Length / 2;
            Vector2 start = points[k - 1];
            points[k].Y = start.Y - 20;
            Baby baby = Baby.babyList[0];
            baby.Pos = new Vector2((start.X + points[k].X) / 2, start.Y);
            baby.CaterpillarCollision(1 / 60f);
            saved.CopyTo(points, 0);

            int surfaceAbove = (int)typeof(Baby).GetField("collSizeYCater", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(start.Y - 10 - surfaceAbove, baby.Pos.Y, 3);
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void AFlowerLaunchedPastTheRightEdgeWaitsToScrollIn()
    {
        fixture.StartGame();
        try
        {
            Type flowerType = typeof(PorkGame).Assembly.GetType("AnimFlower1", true);
            GameObj[] flowers = ((Array)flowerType.GetField("enemyList").GetValue(null)).Cast<GameObj>().ToArray();
            // A free slot, as a flower that scrolled off leaves one.
            flowers[0].Deleted = true;
            fixture.Frame();
            flowerType.GetMethod("Launch").Invoke(null, new object[] { fixture.Level, new Vector2(2000, 360), -Vector2.UnitX });
            GameObj flower = flowers.Single(f => !f.Deleted && f.Pos.X > 2000);
            for (int i = 0; i < 5; i++)
            {
                fixture.Frame();
            }
            Assert.False(flower.Deleted);
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }
}
