using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

[Collection("Game")]
public class HazardTests
{
    readonly GameFixture fixture;

    public HazardTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>
    /// The game's own first area with its chain list and chain index in view. Its level stepping
    /// is LevelArea's own.
    /// </summary>
    class ChainWalkArea : Level1Area
    {
        public ChainWalkArea(PorkGame game, LevelController controller) : base(game, controller) { }
        public ChainController[] Chains { get { return chainControllers; } }
        public int ChainIndex { get { return chainIndex; } }
    }

    // WaterMine and Bumblebee are internal to the game; their pools and Launch are public.
    static Type GameType(string name)
    {
        return typeof(PorkGame).Assembly.GetType(name);
    }

    static GameObj[] Pool(string name)
    {
        return (GameObj[])GameType(name).GetField("enemyList").GetValue(null);
    }

    static int Live(GameObj[] pool)
    {
        return pool.Count(o => !o.IsDead() && !o.Deleted);
    }

    // Nothing public shows a chain's lanes, so its pattern codes are read from its launchers.
    static int[] Codes(ChainController chain)
    {
        var lanes = (EnemyChainGroup[])typeof(ChainController).GetField("launchers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chain);
        return lanes.SelectMany(lane => lane.emitPattern).ToArray();
    }

    [Fact]
    public void TheLevelRunsEveryChainToItsEndLaunchingWhatItsPatternHolds()
    {
        fixture.StartGame();
        try
        {
            Assert.True(fixture.WaitFor(() => fixture.Level.PlayingActive() && LevelController.scrollSpeed >= 130, 900), "play never reached full scroll speed");

            // A second area of the same level, stepped the way the level steps its area, but with
            // many short updates and no frames drawn, so 21 chains take moments instead of minutes.
            var area = new ChainWalkArea(fixture.Game, fixture.Level);
            area.LoadContent(fixture.Game.Content, fixture.Game.graphics);
            area.PrepForCombat();
            var frameTime = new FrameTime { elapsedSeconds = 1f / 60 };

            GameObj[][] pools = { ScoreObj.scoreList, Pool("WaterMine"), WarningIcon.fxList, Pool("Bumblebee") };
            // Nothing here moves the launched objects off screen, so each chain starts on empty
            // pools, as the scroll would leave them.
            Action clearPools = () => { foreach (GameObj o in pools.SelectMany(p => p)) o.Deleted = true; };
            clearPools();

            var walked = new List<Type>();
            while (area.CurrentState == LevelArea.STATES.PLAYING)
            {
                int index = area.ChainIndex;
                ChainController chain = area.Chains[index];
                string name = index + ":" + chain.GetType().Name;
                for (int steps = 0; area.ChainIndex == index && area.CurrentState == LevelArea.STATES.PLAYING; steps++)
                {
                    Assert.True(steps < 1200, name + " never finished");
                    area.ActiveLevelUpdate(frameTime);
                }

                int[] codes = Codes(chain);
                var expected = (name,
                    treats: codes.Count(c => c >= (int)EnemyChainGroup.EMIT_CLASS.DONUT && c <= (int)EnemyChainGroup.EMIT_CLASS.HOT_DOG),
                    mines: codes.Count(c => c == (int)EnemyChainGroup.EMIT_CLASS.MINE),
                    warnings: codes.Count(c => c == (int)EnemyChainGroup.EMIT_CLASS.WARNING),
                    bees: codes.Count(c => c == (int)EnemyChainGroup.EMIT_CLASS.BUMBLEBEE));
                Assert.Equal(expected, (name, Live(pools[0]), Live(pools[1]), Live(pools[2]), Live(pools[3])));
                clearPools();
                walked.Add(chain.GetType());
            }

            // The first empty slot after the 21 chains ends the list.
            Assert.Equal(LevelArea.STATES.KILL_FOR_LOOP, area.CurrentState);
            Assert.Equal(21, walked.Count);
            Assert.Equal(3, walked.Count(t => t == typeof(EChain1C)));
            Assert.Equal(3, walked.Count(t => t == typeof(EChain1D)));
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void AMineMakesTheLastBabyCryAndFallAndTheGameEnds()
    {
        fixture.StartGame();
        try
        {
            Baby baby = null;
            Assert.True(fixture.WaitFor(() => fixture.Level.PlayingActive()
                && (baby = fixture.LandedBaby) != null, 900),
                "the stork's baby never landed");

            // As EnemyChainGroup launches a mine, but at the baby.
            GameType("WaterMine").GetMethod("Launch").Invoke(null, new object[] { fixture.Level, baby.Pos, 0f, -Vector2.UnitX });

            // A crying baby counts as dead but stays in play until it falls off the screen.
            Assert.True(fixture.WaitFor(() => baby.IsDead(), 30), "the mine did not hurt the baby");
            Assert.False(baby.Deleted);

            Assert.True(fixture.WaitFor(() => fixture.Level.GameOverDead(), 600), "no game over with no baby left");
            Assert.True(baby.Deleted);
            Assert.True(fixture.WaitFor(() => !fixture.Game.ActiveGameplay() && !fixture.Game.ScoreMenuAccess.Inactive(), 30), "the high-score table did not open");
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    /// <summary>
    /// A level launches more mines than the pool holds, so a mine that has drifted off the left
    /// edge must give its slot back.
    /// </summary>
    [Fact]
    public void AMineThatDriftsOffTheLeftEdgeFreesItsSlot()
    {
        fixture.StartGame();
        try
        {
            Assert.True(fixture.WaitFor(() => fixture.Level.PlayingActive() && LevelController.scrollSpeed >= 130, 900), "play never reached full scroll speed");
            GameObj[] mines = Pool("WaterMine");
            var liveBefore = mines.Where(m => !m.IsDead() && !m.Deleted).ToList();
            // High lane, at the left edge, clear of the baby.
            GameType("WaterMine").GetMethod("Launch").Invoke(null, new object[] { fixture.Level, new Vector2(0, 0.25f * fixture.Game.GetEmitterScreenBottom()), 0f, -Vector2.UnitX });
            GameObj mine = mines.Single(m => !m.IsDead() && !m.Deleted && !liveBefore.Contains(m));

            fixture.Frame();
            Assert.False(mine.IsDead());
            Assert.True(fixture.WaitFor(() => mine.IsDead(), 120), "the mine stayed alive off screen");
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    /// <summary>
    /// A bee left of a baby hovers, rises and dives straight down; a dive past the bottom edge must
    /// give its slot back. The explosions a bee leaves turn about their cell's centre at any scale.
    /// </summary>
    [Fact]
    public void ABeeThatDivesPastTheBottomFreesItsSlot()
    {
        fixture.StartGame();
        try
        {
            Assert.True(fixture.WaitFor(() => fixture.LandedBaby != null, 900), "the stork's baby never landed");
            GameObj[] bees = Pool("Bumblebee");
            var liveBefore = bees.Where(b => !b.IsDead() && !b.Deleted).ToList();
            GameType("Bumblebee").GetMethod("Launch").Invoke(null, new object[] { fixture.Level, new Vector2(20, 50), 0f, Vector2.Zero });
            GameObj bee = bees.Single(b => !b.IsDead() && !b.Deleted && !liveBefore.Contains(b));
            Assert.True(fixture.WaitFor(() => bee.Deleted, 900), "the diving bee kept its slot at " + bee.Pos);

            SmallExplosion explosion = SmallExplosion.fxList.First(f => f.IsDead() || f.Deleted);
            explosion.Scale = new Vector2(2);
            SmallExplosion.Launch(fixture.Level, new Vector2(320, 200), 0, Vector2.Zero);
            Assert.Equal(new Vector2(31.5f), explosion.Origin);
        }
        finally
        {
            fixture.ReturnToTitle();
        }
    }

    [Fact]
    public void GunDoesNotFireAgainBeforeItsRefireTime()
    {
        var gun = new Gun(0.5f, Vector2.Zero, 0, 0);
        gun.CanFire = false;
        gun.Update(0.2f, true);
        gun.Update(0.2f, true);
        Assert.False(gun.CanFire);
        gun.Update(0.2f, true);
        Assert.True(gun.CanFire);
    }
}
