/*
 * Checks that the shared game comes up on the title screen with its sound bank and live title art,
 * and that holding Alt+Enter toggles full screen once, then toggles back so later tests in the
 * collection start in the same window mode.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

[Collection("Game")]
public class StartTests
{
    readonly GameFixture fixture;

    public StartTests(GameFixture fixture)
    {
        this.fixture = fixture;
    }

    [Fact]
    public void LogoAndLoadingLeadToTheTitleScreen()
    {
        Assert.True(fixture.TitleShown);
        Assert.NotNull(fixture.Game.soundBank);
        Assert.NotNull(fixture.Level.TitleNameAccess);
        Assert.False(fixture.Level.TitleNameAccess.IsDead());
    }
    [Fact]
    public void AltEnterHeldSwitchesFullScreenOnce()
    {
        bool windowed = !fixture.Game.graphics.IsFullScreen;
        // Three held frames: a toggle on each frame would leave the mode switched, not back where
        // it began.
        for (int i = 0; i < 3; i++)
        {
            fixture.Frame(Keys.LeftAlt, Keys.Enter);
        }
        fixture.Frame();
        bool switched = fixture.Game.graphics.IsFullScreen == windowed;
        // Restores the mode only after one toggle.
        if (switched)
        {
            fixture.Frame(Keys.LeftAlt, Keys.Enter);
            fixture.Frame();
        }
        Assert.True(switched, "held Alt+Enter switched full screen more than once");
        Assert.Equal(windowed, !fixture.Game.graphics.IsFullScreen);
        Assert.True(fixture.TitleShown);
    }
}
