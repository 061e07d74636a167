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
}
